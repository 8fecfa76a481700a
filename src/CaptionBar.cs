using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DeskNotes
{
	/// <summary>
	/// Animated caption bar shown at the top of a note window.
	/// </summary>
	public class CaptionBar : UserControl
	{
		#region Event declarations
		
		/// <summary>
		/// This event is fired when this caption bar is clicked down.
		/// </summary>
		public event EventHandler<MouseEventArgs> CaptionBarMouseDownEvent;
		
		/// <summary>
		/// This event is fired when the mouse up on this caption bar.
		/// </summary>
		public event EventHandler<MouseEventArgs> CaptionBarMouseUpEvent;
		
		/// <summary>
		/// This event is fired when the mouse is moved over this caption bar.
		/// </summary>
		public event EventHandler<MouseEventArgs> CaptionBarMouseMoveEvent;
		
		/// <summary>
		/// This event is fired when the mouse leaves the caption bar.
		/// </summary>
		public event EventHandler CaptionBarMouseLeaveEvent;
		
		#endregion
		
		#region Fields
		
		enum Modes
		{
			Show,
			Hide
		}
	
		private Modes mode = Modes.Hide;
		private NoteForm noteFormParent;
		/// <summary>
		/// Static, so every caption bar shares one height, and setting MaxHeight on one bar changes
		/// them all.
		/// </summary>
		public static int maxHeight = 24;
		private bool cancelOperation = false;
		private static Image texture = DeskNotes.Properties.Resources.CaptionBar_brush;
		
		private IContainer components;
		private System.Windows.Forms.Timer timerShowHide;
		private PictureBox pictureBox1;
		
		#endregion
		
		#region Life cycle
		
		/// <summary>
		/// Class constructor
		/// </summary>
		static CaptionBar()
		{
			// The bar grows to the system caption height rather than the default of 24.
			maxHeight = WinImports.GetSystemMetrics(WinImports.SM_CYCAPTION);
			Logger.WriteLine("CaptionBar maxHeight set to: {0} pixels.", maxHeight);
		}
		
		/// <summary>
		/// Default class constructor.
		/// </summary>
		public CaptionBar()
		{
			InitializeComponent();
			Height = 1;			
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CaptionBar"/> class.
		/// </summary>
		/// <param name="parent">The parent NoteForm</param>
		public CaptionBar(NoteForm parent) : this()
		{
			noteFormParent = parent;
		}
		
		/// <summary>
		/// Releases the components used by this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.components = new Container();
			this.timerShowHide = new System.Windows.Forms.Timer(this.components);
			this.pictureBox1 = new PictureBox();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// timerShowHide
			// 
			this.timerShowHide.Interval = 30;
			this.timerShowHide.Tick += new EventHandler(this.timerShowHide_Tick);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = DockStyle.Fill;
			this.pictureBox1.Image = DeskNotes.Properties.Resources.CaptionBar_brush;
			this.pictureBox1.Location = new Point(0, 0);
			this.pictureBox1.Margin = new Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(100, 24);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.MouseDown += new MouseEventHandler(this.CaptionBar_MouseDown);
			this.pictureBox1.MouseLeave += new EventHandler(this.CaptionBar_MouseLeave);
			this.pictureBox1.MouseMove += new MouseEventHandler(this.CaptionBar_MouseMove);
			this.pictureBox1.MouseUp += new MouseEventHandler(this.CaptionBar_MouseUp);
			// 
			// CaptionBar
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.pictureBox1);
			this.Margin = new Padding(0);
			this.Name = "CaptionBar";
			this.Size = new Size(100, 24);
			this.MouseDown += new MouseEventHandler(this.CaptionBar_MouseDown);
			this.MouseLeave += new EventHandler(this.CaptionBar_MouseLeave);
			this.MouseMove += new MouseEventHandler(this.CaptionBar_MouseMove);
			this.MouseUp += new MouseEventHandler(this.CaptionBar_MouseUp);
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
		
		#endregion
		
		#region Events
		
		/// <summary>
		/// These handlers serve both the bar and its docked picture box, so the sender may be
		/// either one. Both start at 0,0, so the mouse coordinates are the same.
		/// </summary>
		private void CaptionBar_MouseDown(object sender, MouseEventArgs e)
		{
			if(CaptionBarMouseDownEvent != null) 
			{
				CaptionBarMouseDownEvent(sender, e);
			}
		}
		
		private void CaptionBar_MouseUp(object sender, MouseEventArgs e)
		{
			if(CaptionBarMouseUpEvent != null) 
			{
				CaptionBarMouseUpEvent(sender, e);
			}			
		}
		
		private void CaptionBar_MouseMove(object sender, MouseEventArgs e)
		{
			if(CaptionBarMouseMoveEvent != null) 
			{
				CaptionBarMouseMoveEvent(sender, e);
			}			
		}
		
		private void CaptionBar_MouseLeave(object sender, EventArgs e)
		{
			if(CaptionBarMouseLeaveEvent != null) 
			{
				CaptionBarMouseLeaveEvent(sender, e);
			}			
		}
		
		#endregion
		
		#region Display Control
		
		/// <summary>
		/// Hide the caption bar by shrinking it until it disappears.
		/// </summary>
		public new void Hide()
		{
			cancelOperation = false;
			mode = Modes.Hide;
			timerShowHide.Enabled = true;
		}
		
		/// <summary>
		/// Show the caption bar.
		/// </summary>
		public new void Show()
		{
			// make the caption bar visible and put it on the top of the 
			// z-order
			this.Height = 1;
			this.Visible = true;
			this.BringToFront();
			
			// start the timer to have it show
			cancelOperation = false;
			mode = Modes.Show;
			timerShowHide.Enabled = true;
		}
		
		/// <summary>
		/// Controls the growing and shrinking of the caption bar when
		/// it is shown or hidden.
		/// </summary>
		private void timerShowHide_Tick(object sender, EventArgs e)
		{
			// A cancel that is still set when a tick arrives becomes a hide: the timer stops, then
			// Hide() clears the flag and restarts the timer to shrink the bar.
			if(cancelOperation) 
			{
				timerShowHide.Enabled = false;
				Hide();
				return;
			}
			
			switch(mode)
			{
				case Modes.Show:
					// The bar grows one pixel per 30 ms tick, so from height 1 to a height of 24
					// takes 23 ticks, about 0.7 seconds.
					if(Height < maxHeight) 
					{
						Height = Height+1;
					}
					else
					{
						timerShowHide.Enabled = false;
					}
					break;
				case Modes.Hide:
					// The bar shrinks to 0 before it is made invisible and sent behind the note's
					// other controls.
					if(Height > 0) 
					{
						Height = Height-1;
					}
					else 
					{
						timerShowHide.Enabled = false;
						this.Visible = false;
						this.SendToBack();
					}
					break;			
			}
		}
		
		/// <summary>
		/// Cancel the showing or hiding of the caption bar.  Setting it
		/// stops the running animation.
		/// </summary>
		public bool CancelOperation
		{
			get { return cancelOperation; }
			set 
			{ 
				cancelOperation = value;
				if(cancelOperation)
				{
					timerShowHide.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets the MaxHeight of the caption bar.
		/// </summary>
		public int MaxHeight
		{
			get { return maxHeight; }
			set { maxHeight = value; }
		}
		
		#endregion
		
		#region Drawing
		
		private void pictureBox1_Paint(object sender, PaintEventArgs e)
		{
            base.OnPaint(e);

            Graphics g = e.Graphics;
                        
            // The texture tiles over the stretched picture box image. A new brush is made on each
            // paint and disposed after the fill.
            TextureBrush brush = new TextureBrush(CaptionBar.texture);
            g.FillRectangle(brush, 0, 0, Width, Height);
            brush.Dispose();
		}
		
		#endregion
	}
}
