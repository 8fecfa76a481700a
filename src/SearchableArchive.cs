using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace DeskNotes
{
	/// <summary>
	/// The search index of the archive: the plain text of every archived note by its ID, kept in an
	/// XML file.
	/// </summary>
	internal class SearchableArchive
	{
		private string filename;
		private SearchableArchiveDB db = new SearchableArchiveDB();

		internal string Filename
		{
			set { filename = value; }
		}

		/// <summary>
		/// Builds the index of the archive file in the background and writes it to the file.
		/// </summary>
		internal void FillData(string archiveFile, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed)
		{
			BackgroundWorker worker = new BackgroundWorker();
			worker.WorkerReportsProgress = true;
			worker.DoWork += new DoWorkEventHandler(worker_DoWork);
			worker.ProgressChanged += progress;
			worker.RunWorkerCompleted += completed;
			worker.RunWorkerAsync(archiveFile);
		}

		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			ArchivedNotes archive = new ArchivedNotes();
			archive.ReadXml((string)e.Argument);
			int count = archive.ArchivedNote.Rows.Count;
			int done = 0;
			foreach (ArchivedNotes.ArchivedNoteRow row in archive.ArchivedNote.Rows)
			{
				db.Notes.AddNotesRow(row.ID, RtfConverter.TextForBackground(row.text));
				done++;
				((BackgroundWorker)sender).ReportProgress(done * 100 / count);
			}
			Save();
		}

		internal void Open()
		{
			// There is no file while the archive has never been indexed.
			if (File.Exists(filename))
				db.ReadXml(filename);
		}

		internal void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(filename));
			db.WriteXml(filename);
		}

		internal void Dispose()
		{
			db.Dispose();
		}

		/// <summary>Stores the plain text of a note (text may be RTF).</summary>
		internal void Add(string text, long id)
		{
			db.Notes.AddNotesRow(id, RtfConverter.TextForBackground(text));
		}

		internal void Update(string text, long id)
		{
			SearchableArchiveDB.NotesRow row = db.Notes.FindByID(id);
			if (row == null)
				Add(text, id);
			else
				row.text = RtfConverter.TextForBackground(text);
		}

		internal void Remove(long id)
		{
			SearchableArchiveDB.NotesRow row = db.Notes.FindByID(id);
			if (row != null)
				db.Notes.RemoveNotesRow(row);
		}

		/// <summary>
		/// Adds one SearchedText for each word of text to found and returns the notes that hold every
		/// word, ignoring case.
		/// </summary>
		internal SearchableArchiveDB.NotesRow[] Search(string text, ref List<SearchedText> found)
		{
			string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			foreach (string word in words)
			{
				found.Add(new SearchedText(word));
			}
			List<SearchableArchiveDB.NotesRow> results = new List<SearchableArchiveDB.NotesRow>();
			foreach (SearchableArchiveDB.NotesRow row in db.Notes.Rows)
			{
				bool all = true;
				foreach (string word in words)
				{
					if (row.text.IndexOf(word, StringComparison.CurrentCultureIgnoreCase) < 0)
					{
						all = false;
						break;
					}
				}
				if (all)
					results.Add(row);
			}
			return results.ToArray();
		}
	}
}
