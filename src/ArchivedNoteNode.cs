/*
 * Represents one archived note as a node in the archive tree. It keeps the note's full text, font,
 * colours and times, and shows a shortened plain-text label derived through RtfConverter.Text
 * whenever the text is set. The icon switches between the normal and changed images when Edited
 * flips. Through IPrintableNote it supplies a header with its tree path and archive time, and a
 * body built from the stored text.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DeskNotes.Utils;
namespace DeskNotes
{
	public class ArchivedNoteNode: DeskNotesTreeNode, IPrintableNote
	{
		private string noteText;
		private Font font;
		/// <summary>
		/// Defaults to the moment the node is created; the Note constructor leaves it that way.
		/// </summary>
		private DateTime archiveTime = DateTime.Now;
        private DateTime lastModificationTime = DateTime.MinValue;
		private Color textColor = Color.Black;
		private Color backColor = Color.White;
		
        /// <summary>
        /// Shared by all nodes and read once when the type is initialised, so later culture changes
        /// do not reach the time text properties.
        /// </summary>
        static System.Globalization.DateTimeFormatInfo myDTFI = Application.CurrentCulture.DateTimeFormat;
        
		public ArchivedNoteNode() :
			base()
		{
			type = NOTE;
		}
		public ArchivedNoteNode(string text, long id) :
			base()
		{
			this.id=id;
			Text = RtfConverter.Text(text);
			noteText = text;
			ImageIndex = ArchiveForm.NOTE_IMAGE;
			SelectedImageIndex = ArchiveForm.NOTE_IMAGE;
			type = NOTE;
		}

		/// <summary>
		/// Limits the tree label to 25 characters: a 30-character text keeps its first 22 and gets
		/// "..." appended, while one of exactly 25 stays whole. Newlines then become spaces.
		/// </summary>
		internal new string Text{
			get{return base.Text;}
			set{
				string t = value;
				if(t.Length > 25)
					t = t.Substring(0,22) + "...";
				base.Text = t.Replace("\n"," ");
			}
		}
		
		public ArchivedNoteNode(Note note) :
			base()
		{
			Text = RtfConverter.Text(note.Text);
			noteText = note.Text;
            this.LastModificationTime = note.LastModificationTime;
			Font = note.ExtraFont;
			backColor = note.BackgroundColor;
			textColor = note.TextColor;
			ImageIndex = ArchiveForm.NOTE_IMAGE;
			SelectedImageIndex = ArchiveForm.NOTE_IMAGE;
		}
	
		internal override void ResetEdited()
		{
			Edited = false;
		}
		
		/// <summary>
		/// The icon is swapped only when the value actually changes.
		/// </summary>
		new internal bool Edited{
			get{return edited;}
			set{
				if(edited != value){
					if(value){
						ImageIndex = ArchiveForm.NOTE_CHANGED_IMAGE;
						SelectedImageIndex = ArchiveForm.NOTE_CHANGED_IMAGE;
					
					} else{
						ImageIndex = ArchiveForm.NOTE_IMAGE;
						SelectedImageIndex = ArchiveForm.NOTE_IMAGE;
					}		
				}
				edited = value;
			}
		}
		/// <summary>
		/// Setting this also refreshes the shortened label, so the label and the stored text stay
		/// in step.
		/// </summary>
		internal string NoteText{
			get{return noteText;}
			set{noteText = value;
				Text = RtfConverter.Text(value);}
		}
		internal Font Font{
			get{return font;}
			set{font = value;}
		}
		internal Color PanelBackColor{
			get{return backColor;}
			set{backColor = value;}
		}
		internal Color PanelTextColor{
			get{return textColor;}
			set{textColor = value;}
		}
		internal DateTime ArchivedTime{
			get{return archiveTime;}
			set{archiveTime = value;}
		}
		internal DateTime LastModificationTime{
			get{return lastModificationTime;}
			set{lastModificationTime = value;}
		}
		/// <summary>
		/// Joins date and time with a space, using the short patterns of the captured culture.
		/// </summary>
		internal string LastModificationTimeText{
			get{return lastModificationTime.ToString(myDTFI.ShortDatePattern) + 
				" " + lastModificationTime.ToString(myDTFI.ShortTimePattern);}
		}
		internal string ArchivedTimeText{
			get{return archiveTime.ToString(myDTFI.ShortDatePattern) + 
				" " + archiveTime.ToString(myDTFI.ShortTimePattern);}
		}

        public string HeaderText
        {
            get
            {
                StringBuilder h = new StringBuilder(150);
                h.Append("   ");
                // A child node prints its parent's path as the heading, and a node without a
                // parent uses its own path.
                if (Parent != null)
                    h.Append(Parent.FullPath);
                else
                    h.Append(FullPath);
                h.Append("\n     ");
                // ARCHIVED_ON is a resource format string that receives the archived time text as
                // its first argument.
                h.Append(string.Format(MainResource.GetString("ARCHIVED_ON"), ArchivedTimeText));
                return h.ToString();
            }
        }
		
        public bool HasHeader
        {
            get
            {
                return true;
            }
        }

        public StringAlignment HeaderAlign
        {
            get
            {
                return StringAlignment.Near;
            }
        }

        public Font GetOwnFont
        {
            get
            {
                return font;
            }
        }
        public string BodyText
        {
            get
            {
                // The stored text goes through RtfConverter.Rtf before it is printed.
                return RtfConverter.Rtf(noteText);
            }
        }
    }
}
