using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace DeskNotes.Tests {
	public class StartTests {
		/// <summary>
		/// A later start shows the notes of the data file that the settings name; a hidden note
		/// stays hidden.
		/// </summary>
		[Fact]
		public void SecondStartShowsTheSavedNotes() {
			string dir = Desk.NewDir();
			Program p = Desk.Start(dir);
			p.Data().CreateNewNote("first note", new Rectangle(40, 50, 200, 150));
			p.Data().CreateNewNote("second note", new Rectangle(300, 50, 200, 150));
			Desk.Click(p.Data().CreateNewNote("hidden note", Note.DefaultPosition).MyForm, "menuHide_Click");
			p.Stop();

			p = Desk.Start(dir);
			try {
				List<string> shown = new List<string>();
				int count = 0;
				for (IEnumerator e = p.Data().GetEnumerator(); e.MoveNext(); count++)
					if (((Note)e.Current).MyForm.Visible)
						shown.Add(((Note)e.Current).MyForm.TextEx);
				shown.Sort();
				Assert.Equal(new[] { "first note", "second note" }, shown);
				Assert.Equal(new Point(40, 50), FindForm(p, "first note").Location);
				Assert.Equal(3, count);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Note menu → E-mail opens a mailto: address with the subject and the note's whole text.</summary>
		[Fact]
		public void EmailPutsTheNoteIntoAMailtoAddress() {
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note n = p.Data().CreateNewNote("Buy milk & eggs\nand 100% bread", Note.DefaultPosition);
				string said = Stderr(delegate { Desk.Click(n.MyForm, "menuEmail_Click"); });
				Assert.Contains("ShellExecute: open mailto:?Subject=DeskNote&Body=", said);
				// as a mail program reads it: the fields split at '&', then decoded
				string url = said.Substring(said.IndexOf("mailto:")).Split('\n')[0];
				string body = Array.Find(url.Split('&'), f => f.StartsWith("Body=")).Substring(5);
				Assert.Equal("Buy milk & eggs\r\nand 100% bread", Uri.UnescapeDataString(body));
			} finally {
				p.Stop();
			}
		}

		/// <summary>
		/// The command line: an unknown argument prints the usage and ends; /logfile writes the
		/// log under the application data folder, creating the folder.
		/// </summary>
		[Fact]
		public void CommandLine() {
			string home = Desk.NewDir();
			string output = Run(home, "/what");
			Assert.Contains("DeskNotes accepts following arguments", output);
			Assert.Contains("/logfile", output);

			Assert.Equal("", Run(home, "/logfile", "/what"));
			string log = File.ReadAllText(Path.Combine(home, ".config/MB/DeskNotes/DeskNotes_Log.txt"));
			Assert.Contains("LOG OPENED", log);
			Assert.Contains("DeskNotes accepts following arguments", log);
		}

		/// <summary>The window of the note with this text, once the display has placed it.</summary>
		static NoteForm FindForm(Program p, string text) {
			for (int i = 0; i < 20; i++) {
				Desk.Pump();
				System.Threading.Thread.Sleep(20);
			}
			for (IEnumerator e = p.Data().GetEnumerator(); e.MoveNext(); )
				if (((Note)e.Current).MyForm.TextEx == text)
					return ((Note)e.Current).MyForm;
			return null;
		}

		/// <summary>Runs DeskNotes.exe as the start command does, with its own home folder; gives its output.</summary>
		static string Run(string home, params string[] args) {
			ProcessStartInfo si = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" " + string.Join(" ", args));
			si.UseShellExecute = false;
			si.RedirectStandardOutput = true;
			si.EnvironmentVariables["HOME"] = home;
			si.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
			si.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process proc = Process.Start(si)) {
				string output = proc.StandardOutput.ReadToEnd();
				proc.WaitForExit();
				Assert.Equal(0, proc.ExitCode);
				return output;
			}
		}

		[DllImport("libc")] static extern int dup(int fd);
		[DllImport("libc")] static extern int dup2(int fd, int fd2);
		[DllImport("libc")] static extern int creat(string path, int mode);
		[DllImport("libc")] static extern int close(int fd);

		/// <summary>What the native code writes on standard error while <paramref name="act"/> runs.</summary>
		static string Stderr(Action act) {
			string file = Path.Combine(Desk.NewDir(), "stderr.txt");
			int saved = dup(2), fd = creat(file, 420);
			dup2(fd, 2);
			close(fd);
			try {
				act();
			} finally {
				dup2(saved, 2);
				close(saved);
			}
			return File.ReadAllText(file);
		}
	}
}
