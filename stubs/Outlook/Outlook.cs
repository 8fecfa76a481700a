// SKELETON: replaced by the stand-ins issue.
using System;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Outlook {
	public enum OlItemType { olNoteItem = 5 }
	public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderNotes = 12 }
	[ComImport, Guid("00063001-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
	public interface Application {
		object CreateItem(OlItemType type);
		NameSpace GetNamespace(string type);
	}
	public class ApplicationClass : Application {
		public object CreateItem(OlItemType type) { return null; }
		public NameSpace GetNamespace(string type) { return null; }
	}
	public interface NameSpace {
		MAPIFolder GetDefaultFolder(OlDefaultFolders folder);
		object GetItemFromID(string entryID, object storeID);
	}
	public interface MAPIFolder { string StoreID { get; } }
	public interface NoteItem {
		void Delete();
		void Save();
		string Body { get; set; }
		string Categories { get; set; }
		string EntryID { get; }
		DateTime LastModificationTime { get; }
	}
}
