using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DeskNotes.Properties;

namespace DeskNotes.Tests {
	/// <summary>
	/// Starts the program as Program.Main does, on files in a folder of the test's own, and
	/// reaches the handlers that the program wires to its menus.
	/// </summary>
	internal static class Desk {
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>A new empty folder for one test's files.</summary>
		internal static string NewDir() {
			string dir = Path.Combine(Path.GetTempPath(), "desknotes-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Starts the program (new Program(), as Main does) with its data and archive files in
		/// <paramref name="dir"/>; files that exist there are read, as on a later start.
		/// </summary>
		internal static Program Start(string dir) {
			Settings s = Settings.Default;
			s.DataFile = Path.Combine(dir, "notes.xml");
			s.ArchiveFile = Path.Combine(dir, "archive.xml");
			s.SearchableArchiveUrl = Path.Combine(dir, "index.xml");
			if (!File.Exists(s.DataFile))
				new DeskNotesData().CreateNewDataSet(s.DataFile);
			return new Program();
		}

		internal static DeskNotesData Data(this Program p) { return Get<DeskNotesData>(p, "deskNotes"); }
		internal static MainForm Main(this Program p) { return Get<MainForm>(p, "mainForm"); }

		/// <summary>Ends a program started by Start, as the tray menu's Exit does, without Application.Exit.</summary>
		internal static void Stop(this Program p) {
			// What the program hooks up for its whole life is unhooked, so that it can't reach
			// the programs that later tests start.
			Application.ApplicationExit -= p.Main().ApplicationExitEventHandler;
			Settings.Default.PropertyChanged -= p.Data().settings_PropertyChanged;
			System.Timers.Timer autosave = Get<System.Timers.Timer>(p.Data(), "saveTimer");
			if (autosave != null)
				autosave.Stop();
			Call(p, "OnApplicationExit", null, EventArgs.Empty);
			foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				f.Dispose();
		}

		internal static T Get<T>(object o, string name) {
			Type t = o as Type ?? o.GetType();
			object target = o is Type ? null : o;
			for (; t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, All);
				if (f != null) return (T)f.GetValue(target);
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null) return (T)p.GetValue(target, null);
			}
			throw new MissingMemberException(o.ToString(), name);
		}

		/// <summary>Calls a method (a menu handler, say) by name.</summary>
		internal static object Call(object o, string name, params object[] args) {
			Type t = o as Type ?? o.GetType();
			object target = o is Type ? null : o;
			for (; t != null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args.Length)
						return m.Invoke(target, args);
			}
			throw new MissingMethodException(o.ToString(), name);
		}

		/// <summary>Calls a menu or button handler with no sender.</summary>
		internal static void Click(object o, string handler) {
			Call(o, handler, null, EventArgs.Empty);
		}

		/// <summary>
		/// Runs <paramref name="act"/> on the first open form of type T once it is shown, for a
		/// dialog that the code under test opens with ShowDialog; act closes it.
		/// </summary>
		internal static void OnDialog<T>(Action<T> act) where T : Form {
			OnForm(f => f is T, f => act((T)f));
		}

		/// <summary>As OnDialog, for the dialog that a CommonDialog (font, print, page setup) shows.</summary>
		internal static void OnCommonDialog(Action<Form> act) {
			OnForm(f => f.GetType().DeclaringType == typeof(CommonDialog), act);
		}

		static void OnForm(Func<Form, bool> match, Action<Form> act) {
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate {
				foreach (Form f in Application.OpenForms) {
					if (f.Visible && match(f)) {
						t.Stop();
						t.Dispose();
						act(f);
						return;
					}
				}
			};
			t.Start();
		}

		/// <summary>Processes the window messages that are waiting.</summary>
		internal static void Pump() {
			Application.DoEvents();
		}
	}
}
