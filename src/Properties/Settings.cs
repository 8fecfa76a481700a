// SKELETON: replaced by the settings issue.
namespace DeskNotes.Properties {
	using System;
	using System.Configuration;
	using System.Drawing;
	using System.Drawing.Printing;

	internal sealed class Settings : ApplicationSettingsBase {
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());
		public static Settings Default { get { return defaultInstance; } }
		public event EventHandler DynamicCaptionPropChangedEvent;
		public string Culture { get; set; }
		public string DataFile { get; set; }
		public string SearchableArchiveUrl { get; set; }
		public Margins PrintMargins { get; set; }
		public Color BackgroundColor { get; set; }
		public Color TextColor { get; set; }
		public string ArchiveFile { get; set; }
		public bool ShowInitialDeskNote { get; set; }
		public string SoundFile { get; set; }
		public double Opacity { get; set; }
		public Font Font { get; set; }
		public long SelectedNodeId { get; set; }
		public byte SelectedNodeType { get; set; }
		public bool InsertOnlyDate { get; set; }
		public bool DragDropToArchive { get; set; }
		public bool OrphansRemoved { get; set; }
		public bool NewSwitchable { get; set; }
		public bool RemoveInOutlook { get; set; }
		public bool DynamicCaption { get; set; }
		public Rectangle ArchivePosition { get; set; }
		public int ArchiveSplitter { get; set; }
	}
}
