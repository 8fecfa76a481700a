using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeskNotes.Properties;
using Microsoft.Win32;
using Xunit;

namespace DeskNotes.Tests {
	public class MoreJobTests {
		static Program Start() {
			Settings.Default.ShowInitialDeskNote = false;
			return Desk.Start(Desk.NewDir());
		}

		static Note New(Program p, string text, int x) {
			return p.Data().CreateNewNote(text, new Rectangle(x, 100, 200, 150));
		}

		/// <summary>
		/// Settings of version 1.5 in the registry and none of this version: the start offers to
		/// copy the old files; Copy uses the copies, Cancel and then Yes keeps using the old files.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void OldVersionsFilesAreCopiedOrKept(bool copy) {
			string old = Desk.NewDir(), dir = Desk.NewDir();
			Settings.Default.ShowInitialDeskNote = false;
			Program p = Desk.Start(old);
			New(p, "old note", 100);
			p.Stop();
			new DeskNotesData().CreateArchiveFile(Path.Combine(old, "archive.xml"));

			Settings s = Settings.Default;
			s.DataFile = s.ArchiveFile = "";
			s.SearchableArchiveUrl = Path.Combine(dir, "index.xml");
			s.Save();
			string key = MainResource.GetString("REGISTRY_KEY"), created = key;
			// The keys above it that the test creates go too, so that no later start finds them
			while (created.Contains("\\") && Registry.CurrentUser.OpenSubKey(created.Remove(created.LastIndexOf('\\'))) == null)
				created = created.Remove(created.LastIndexOf('\\'));
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key)) {
				k.SetValue("DataFile", Path.Combine(old, "notes.xml"));
				k.SetValue("ArchiveFile", Path.Combine(old, "archive.xml"));
			}
			string data = Path.Combine(dir, "copy.xml"), archive = Path.Combine(dir, "copyarchive.xml");
			Desk.OnDialog<UpgradeDataStorageDlg>(d => {
				d.storageControl.DataFileName = data;
				d.storageControl.ArchiveFileName = archive;
				d.DialogResult = copy ? DialogResult.OK : DialogResult.Cancel;
			});
			// Mono's MessageBox is a form of its own
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate {
				Form m = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
				if (m != null) {
					t.Dispose();
					m.DialogResult = DialogResult.Yes;
				}
			};
			if (!copy)
				t.Start();
			try {
				p = new Program();
			} finally {
				t.Dispose();
				Registry.CurrentUser.DeleteSubKeyTree(created);
			}
			try {
				Assert.Equal(copy ? data : Path.Combine(old, "notes.xml"), s.DataFile);
				Assert.Equal(copy ? archive : Path.Combine(old, "archive.xml"), s.ArchiveFile);
				Assert.Equal(copy, File.Exists(data) && File.Exists(archive));
				Assert.Contains("old note", p.Data()._DeskNote.Rows.Cast<DeskNoteDB.DeskNoteRow>().Single().text);
			} finally {
				p.Stop();
			}
		}

		/// <summary>A new note from the tray menu and from a double-click on the tray icon.</summary>
		[Fact]
		public void NewNoteFromTrayMenuAndIconDoubleClick() {
			Program p = Start();
			try {
				MainForm m = p.Main();
				Desk.Get<ToolStripMenuItem>(m, "newStripMenuItem").PerformClick();
				Assert.Equal(1, p.Data().Count);
				Desk.Call(m.ni, "OnDoubleClick", EventArgs.Empty);
				Assert.Equal(2, p.Data().Count);
				foreach (DeskNoteDB.DeskNoteRow row in p.Data()._DeskNote.Rows)
					Assert.Contains(MainResource.GetString("FIRST_NOTE"), row.text);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Tray menu → Print all: every note reaches the printer.</summary>
		[Fact]
		public void PrintAllReachesThePrinter() {
			string token = "All" + new Random().Next();
			Program p = Start();
			try {
				New(p, "First " + token, 100);
				New(p, "Second " + token, 320);
				string printed = PrintTests.Printed(token, delegate {
					Desk.Get<ToolStripMenuItem>(p.Main(), "printAllStripMenuItem").PerformClick();
				});
				Assert.Contains("First " + token, printed);
				Assert.Contains("Second " + token, printed);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Help opens DeskNotes.html beside the program in the help viewer; About shows and Close hides the window.</summary>
		[Fact]
		public void HelpAndAbout() {
			string dir = Desk.NewDir(), viewer = Path.Combine(dir, "viewer.sh"), got = Path.Combine(dir, "got.txt");
			File.WriteAllText(viewer, "#!/bin/sh\necho \"$PWD\" \"$1\" > " + got + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
			Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
			Program p = Start();
			try {
				MainForm m = p.Main();
				Desk.Get<ToolStripMenuItem>(m, "menuHelp").PerformClick();
				for (int i = 0; i < 100 && !File.Exists(got); i++)
					System.Threading.Thread.Sleep(20);
				string[] pwdAndFile = File.ReadAllText(got).Trim().Split(' ');
				string help = Path.Combine(pwdAndFile[0], pwdAndFile[1]);
				Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "DeskNotes.html"), help);
				Assert.True(File.Exists(help));

				Assert.False(m.Visible);
				Desk.Get<ToolStripMenuItem>(m, "aboutStripMenuItem").PerformClick();
				Assert.True(m.Visible && m.ShowInTaskbar);
				Assert.NotEmpty(Desk.Get<Label>(m, "lblVersion").Text);
				Desk.Get<Button>(m, "btnClose").PerformClick();
				Assert.False(m.Visible || m.ShowInTaskbar);
			} finally {
				Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
				p.Stop();
			}
		}

		/// <summary>Note menu → Remove reminder clears the alarm, stops its timer and hides the reminder panel.</summary>
		[Fact]
		public void RemoveReminder() {
			Program p = Start();
			try {
				Note n = New(p, "remind me", 100);
				n.Alarm = DateTime.Now.AddHours(1);
				n.MyForm.SetTimer();
				n.MyForm.SetAlarmToolbar();
				Assert.True(Desk.Get<Panel>(n.MyForm, "panel").Visible);
				Desk.Get<ToolStripMenuItem>(n.MyForm, "removeReminderStripMenuItem").PerformClick();
				Assert.False(n.HasAlarm);
				Assert.False(Desk.Get<System.Timers.Timer>(n.MyForm, "timer1").Enabled);
				Assert.False(Desk.Get<Panel>(n.MyForm, "panel").Visible);
			} finally {
				p.Stop();
			}
		}
	}
}
