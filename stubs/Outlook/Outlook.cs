// Stands in for Microsoft.Office.Interop.Outlook, the interop assembly of Outlook, a host program that
// cannot run here. Only the types and members DeskNotes calls. The items are kept as text files in one
// folder, named by the environment variable DESKNOTES_OUTLOOK_DIR (by default "Outlook" under the user's
// application data folder): <EntryID>.txt holds a "Folder:" and a "Categories:" line, an empty line and
// then the body. LastModificationTime is the file's last write time, so a body edited in the file is
// seen as a change made in Outlook.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType { olNoteItem = 5 }

	public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderNotes = 12 }

	/// <summary>Outlook itself; <c>new Application()</c> creates an <see cref="ApplicationClass"/>.</summary>
	[ComImport, Guid("00063001-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
	public interface Application
	{
		object CreateItem(OlItemType ItemType);
		NameSpace GetNamespace(string Type);
	}

	public class ApplicationClass : Application
	{
		public object CreateItem(OlItemType ItemType)
		{
			return new Item(Store.Folder, Item.Notes);
		}

		public NameSpace GetNamespace(string Type)
		{
			return new Store();
		}
	}

	public interface NameSpace
	{
		MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
		/// <summary>The item of that entry id in the store; a COMException when there is none.</summary>
		object GetItemFromID(string EntryIDItem, object EntryIDStore);
	}

	public interface MAPIFolder
	{
		string StoreID { get; }
	}

	public interface NoteItem
	{
		string Body { get; set; }
		string Categories { get; set; }
		string EntryID { get; }
		DateTime LastModificationTime { get; }
		/// <summary>Writes the item; the first save gives it its EntryID.</summary>
		void Save();
		/// <summary>Moves the item to Deleted Items, or removes it when it is there.</summary>
		void Delete();
	}

	/// <summary>The store: the folder of item files. Its path is the StoreID of its folders.</summary>
	class Store : NameSpace, MAPIFolder
	{
		internal static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("DESKNOTES_OUTLOOK_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Outlook");
				return dir;
			}
		}

		public string StoreID
		{
			get { return Folder; }
		}

		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			return this;
		}

		public object GetItemFromID(string EntryIDItem, object EntryIDStore)
		{
			string file = Path.Combine((string)EntryIDStore, EntryIDItem + ".txt");
			if (!File.Exists(file))
				throw new COMException("The item could not be found.", unchecked((int)0x8004010F));
			Item item = new Item((string)EntryIDStore, null);
			item.Read(EntryIDItem);
			return item;
		}
	}

	class Item : NoteItem
	{
		internal const string Notes = "Notes";
		const string DeletedItems = "Deleted Items";

		string dir;
		string folder;
		string body = "";
		string categories = "";
		string entryID;
		DateTime modified;

		internal Item(string dir, string folder)
		{
			this.dir = dir;
			this.folder = folder;
		}

		public string Body
		{
			get { return body; }
			set { body = value; }
		}

		public string Categories
		{
			get { return categories; }
			set { categories = value; }
		}

		public string EntryID
		{
			get { return entryID; }
		}

		public DateTime LastModificationTime
		{
			get { return modified; }
		}

		string FileName
		{
			get { return Path.Combine(dir, entryID + ".txt"); }
		}

		internal void Read(string id)
		{
			entryID = id;
			using (StreamReader reader = new StreamReader(FileName, Encoding.UTF8))
			{
				string line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine()))
				{
					if (line.StartsWith("Folder: "))
						folder = line.Substring(8);
					else if (line.StartsWith("Categories: "))
						categories = line.Substring(12);
				}
				body = reader.ReadToEnd();
			}
			modified = File.GetLastWriteTime(FileName);
		}

		public void Save()
		{
			if (entryID == null)
				entryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
			Directory.CreateDirectory(dir);
			File.WriteAllText(FileName, "Folder: " + folder + "\r\nCategories: " + categories + "\r\n\r\n" + body, Encoding.UTF8);
			modified = DateTime.Now;
			File.SetLastWriteTime(FileName, modified);
		}

		public void Delete()
		{
			// An item never saved is not stored anywhere.
			if (entryID == null)
				return;
			if (folder == DeletedItems)
				File.Delete(FileName);
			else
			{
				folder = DeletedItems;
				Save();
			}
		}
	}
}
