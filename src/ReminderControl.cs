using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeskNotes
{
	/// <summary>
	/// The reminder panel's content in a note: a clock picture and the alarm time.
	/// </summary>
	internal class ReminderControl : UserControl
	{
		internal enum CenterStyle
		{
			Horizontally
		}

		#region Fields

		private PictureBox picture;
		private Label labelTime;

		#endregion

		#region Life cycle

		public ReminderControl()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.picture = new PictureBox();
			this.labelTime = new Label();
			((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
			this.SuspendLayout();
			// 
			// picture
			// 
			this.picture.Location = new Point(0, 4);
			this.picture.Name = "picture";
			this.picture.Size = new Size(16, 16);
			this.picture.SizeMode = PictureBoxSizeMode.StretchImage;
			this.picture.TabStop = false;
			this.picture.Click += new EventHandler(this.part_Click);
			this.picture.DoubleClick += new EventHandler(this.part_DoubleClick);
			this.picture.MouseHover += new EventHandler(this.part_MouseHover);
			// 
			// labelTime
			// 
			this.labelTime.AutoSize = true;
			this.labelTime.Location = new Point(18, 5);
			this.labelTime.Name = "labelTime";
			this.labelTime.Click += new EventHandler(this.part_Click);
			this.labelTime.DoubleClick += new EventHandler(this.part_DoubleClick);
			this.labelTime.MouseHover += new EventHandler(this.part_MouseHover);
			// 
			// ReminderControl
			// 
			this.Controls.Add(this.picture);
			this.Controls.Add(this.labelTime);
			this.Name = "ReminderControl";
			this.Size = new Size(150, 24);
			((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Properties

		internal PictureBox Picture
		{
			get { return picture; }
		}

		internal Label LabelTime
		{
			get { return labelTime; }
		}

		/// <summary>
		/// The alarm time shown beside the picture.
		/// </summary>
		internal string Label
		{
			get { return labelTime.Text; }
			set { labelTime.Text = value; }
		}

		/// <summary>
		/// Strikes the time through (an alarm that is past) or shows it plain.
		/// </summary>
		internal bool StrikeoutFont
		{
			set
			{
				labelTime.Font = new Font(this.Font, value ? FontStyle.Strikeout : FontStyle.Regular);
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// Places the picture and the time side by side in the middle of the control.
		/// </summary>
		internal void Center(CenterStyle style)
		{
			int left = (Width - picture.Width - 2 - labelTime.Width) / 2;
			picture.Left = left;
			labelTime.Left = left + picture.Width + 2;
		}

		#endregion

		#region Events

		// The picture and the time cover the control, so their mouse events and menu are the
		// control's.
		private void part_Click(object sender, EventArgs e)
		{
			OnClick(e);
		}

		private void part_DoubleClick(object sender, EventArgs e)
		{
			OnDoubleClick(e);
		}

		private void part_MouseHover(object sender, EventArgs e)
		{
			OnMouseHover(e);
		}

		// Mono does not pass a right click on a child up to its parent's menu.
		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			picture.ContextMenuStrip = ContextMenuStrip;
			labelTime.ContextMenuStrip = ContextMenuStrip;
			base.OnContextMenuStripChanged(e);
		}

		#endregion
	}
}
