/*
 * Converts note text between RTF and plain text. Text and Rtf work through a RichTextBox, which
 * must be assigned to TheBox before they are called. TextForBackground instead parses the RTF with
 * an RtfTree. Input that does not start with the RTF header is treated as plain text.
 */
using System;
using System.Windows.Forms;
using Net.Sgoliver.NRtfTree.Core;

namespace DeskNotes.Utils
{
    public static class RtfConverter
    {
        private static RichTextBox box;
        internal static RichTextBox TheBox
        {
            set { box = value; }
            get { return box; }
        }

        internal static string RTF_TAG = @"{\rtf1\";

        internal static string TextForBackground(string rtf)
        {
            if (rtf.StartsWith(RTF_TAG))
            {
                RtfTree t = new RtfTree();
                t.LoadRtfText(rtf);

                return t.Text;
            }
            else
                return rtf;
        }
        internal static string Text(string rtf)
        {
            if (!rtf.StartsWith(RTF_TAG))
                return rtf;

            // This replaces the shared box's current content before its plain text is read back.
            box.Rtf = rtf;
            return box.Text;
        }
        public static string Rtf(string text)
        {
            if (text.StartsWith(RTF_TAG))
                return text;

            box.Text = text;
            return box.Rtf;
        }
    }
}
