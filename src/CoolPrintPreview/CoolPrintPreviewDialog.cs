using System;
using System.Drawing;
using System.Windows.Forms;
using DeskNotes;

namespace CoolPrintPreview
{
	/// <summary>
	/// Print preview of notes: their pages rendered with the program's page settings, a zoom,
	/// moving between pages, and printing them.
	/// </summary>
	internal class CoolPrintPreviewDialog : Form
	{
		private DeskNotesData data;
		private IPrintableNote[] notes;

		private ToolStrip toolStrip;
		private ToolStripButton btnPrint;
		private ToolStripComboBox comboZoom;
		private ToolStripButton btnPrevious;
		private ToolStripLabel lblPage;
		private ToolStripButton btnNext;
		private CoolPrintPreviewControl preview;

		internal CoolPrintPreviewDialog(DeskNotesData data, IPrintableNote[] notes)
		{
			this.data = data;
			this.notes = notes;
			InitializeComponent();

			using (NotePrintDocument document = new NotePrintDocument(data.PageSettings, notes))
				preview.Render(document);
			comboZoom.SelectedIndex = (int)ZoomMode.FullPage;
			ShowPageNumber();
		}

		private void InitializeComponent()
		{
			this.toolStrip = new ToolStrip();
			this.btnPrint = new ToolStripButton();
			this.comboZoom = new ToolStripComboBox();
			this.btnPrevious = new ToolStripButton();
			this.lblPage = new ToolStripLabel();
			this.btnNext = new ToolStripButton();
			this.preview = new CoolPrintPreviewControl();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();

			this.btnPrint.Text = "Print...";
			this.btnPrint.Click += new EventHandler(this.btnPrint_Click);

			// The items follow the order of ZoomMode; the last ones are Custom scales.
			this.comboZoom.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboZoom.Items.AddRange(new object[] { "Actual size", "Full page", "Page width", "Two pages", "50%", "200%" });
			this.comboZoom.SelectedIndexChanged += new EventHandler(this.comboZoom_SelectedIndexChanged);

			this.btnPrevious.Text = "<";
			this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
			this.btnNext.Text = ">";
			this.btnNext.Click += new EventHandler(this.btnNext_Click);

			this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnPrint, new ToolStripSeparator(), this.comboZoom,
				new ToolStripSeparator(), this.btnPrevious, this.lblPage, this.btnNext });

			this.preview.Dock = DockStyle.Fill;

			this.ClientSize = new Size(560, 700);
			this.Controls.Add(this.preview);
			this.Controls.Add(this.toolStrip);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Print preview";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void ShowPageNumber()
		{
			lblPage.Text = string.Format("Page {0} of {1}", preview.StartPage + 1, preview.Pages.Count);
		}

		private void comboZoom_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboZoom.SelectedIndex == 4)
				preview.Zoom = 0.5;
			else if (comboZoom.SelectedIndex == 5)
				preview.Zoom = 2;
			else
				preview.ZoomMode = (ZoomMode)comboZoom.SelectedIndex;
		}

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			preview.StartPage -= preview.ZoomMode == ZoomMode.TwoPages ? 2 : 1;
			ShowPageNumber();
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			preview.StartPage += preview.ZoomMode == ZoomMode.TwoPages ? 2 : 1;
			ShowPageNumber();
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			data.PrintNotes(notes, null);
		}
	}
}
