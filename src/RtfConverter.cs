using System;
using System.Windows.Forms;

namespace DeskNotes
{
    /// <summary>
    /// Supports conversions between RTF and plain text strings.
    /// </summary>
    public static class RtfConverter
    {
        /// <summary>
        /// Shared control used by Text and Rtf; it must be assigned through TheBox before either is
        /// called, and calls share its state.
        /// </summary>
        static RichTextBox box;
        internal static RichTextBox TheBox
        {
            get { return box; }
            set { box = value; }
        }
        /// <summary>
        /// Parses RTF with NRtfTree instead of the shared control, so it needs no editor and leaves
        /// TheBox untouched.
        /// </summary>
        internal static string TextForBackground(string rtf)
        {
            string result;
            if (rtf.StartsWith(RTF_TAG))
            {
                Net.Sgoliver.NRtfTree.Core.RtfTree tree = new Net.Sgoliver.NRtfTree.Core.RtfTree();
                tree.LoadRtfText(rtf);
                result = tree.Text;
            }
            else
                result = rtf;
            
            return result;
        }
        /// <summary>
        /// Only strings starting with this prefix are treated as RTF; anything else counts as plain
        /// text.
        /// </summary>
        internal static string RTF_TAG = @"{\rtf1\";

        internal static string Text(string rtf)
        {
            string result;
            if (rtf.StartsWith(RTF_TAG))
            {
                box.Rtf = rtf;
                result = box.Text;
            }
            else
                result = rtf;
            return result;
        }
        /// <summary>
        /// According to specified text, returns Rtf string (no change if string already Rtf).
        /// </summary>
        /// <param name="text">This may be either straight ASCII or RTF.</param>
        /// <returns>The RTF string corresponding to the text.</returns>
        public static string Rtf(string text)
        {
            string result;
            if (text.StartsWith(RTF_TAG))
                result = text;
            else
            {
                // Setting Text on the control makes it generate the matching Rtf markup.
                box.Text = text;
                result = box.Rtf;
            }
            return result;
        }
    }
}
