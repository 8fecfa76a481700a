/*
 * Reads and sets list numbering on a RichTextBox's paragraphs by sending PARAFORMAT2 messages to
 * its handle; GetListTypeAfterMessage gives the next bullet type, and SelectionNumbered separates
 * numbered lists from plain bullets.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DeskNotes.Utils
{
	internal static class RtfFormats
	{
		internal static short GetListType(RichTextBox rtb)
		{
			PARAFORMAT2 pf = new PARAFORMAT2();
			pf.dwMask = WinImports.PFM_NUMBERING;			
			WinImports.SendMessage(new HandleRef(rtb, rtb.Handle),WinImports.EM_GETPARAFORMAT, 0, pf);
			return pf.wNumbering;
		}

		internal static short GetListTypeAfterMessage(short listType)
		{
			WinImports.AdvRichTextBulletType rtbListType = ((WinImports.AdvRichTextBulletType)listType);
			bool found = false;
			// Enum.GetValues yields members in ascending value order, so this returns the member
			// after the match; a match on the last member, or no match, returns 0.
			foreach (WinImports.AdvRichTextBulletType type in Enum.GetValues(typeof(WinImports.AdvRichTextBulletType))) 
			{
				if (found) return (short)type;
				if (rtbListType == type) found = true;
			}	
			return 0;
		}

		internal static short NumberedBulletList(RichTextBox rtb, bool TurnOn, short listType)
		{
			PARAFORMAT2 pf = new PARAFORMAT2();
			pf.dwMask = WinImports.PFM_NUMBERING | WinImports.PFM_OFFSET | WinImports.PFM_NUMBERINGSTYLE | WinImports.PFM_NUMBERINGSTART | WinImports.PFM_NUMBERINGTAB;
			if(!TurnOn) 
			{
				pf.wNumbering = 0;
				pf.dxOffset = 0;
			}
			else
			{
				pf.wNumbering = listType; 
				// BulletIndent is in pixels, converted here to twips.
				pf.dxOffset = rtb.BulletIndent*MainForm.TwipsPerPixel;
				pf.wNumberingStyle = WinImports.PFNS_NEWNUMBER;
				pf.wNumberingStart = 1;				
			}
			WinImports.SendMessage(new HandleRef(rtb, rtb.Handle), WinImports.EM_SETPARAFORMAT, 0, pf);
			return pf.wNumbering;
		} 

		internal static bool SelectionNumbered(short listType)
		{
			const short BulletList = 1;

			// Only values above 1 count as numbered; 0 and 1 do not.
			if(listType > BulletList) return true;
			return false;
		}
	}
}
