// Stands in for NRtfTree, the RTF parsing library (namespace Net.Sgoliver.NRtfTree.Core), which is not
// served by the package registry. Only what DeskNotes calls: RtfTree.LoadRtfText and RtfTree.Text, the
// plain text of the document.
using System.Collections.Generic;
using System.Text;

namespace Net.Sgoliver.NRtfTree.Core
{
	/// <summary>
	/// Parses an RTF document and gives its plain text: \par and \line give a new line, \tab a tab,
	/// \'hh a character of the document's code page, \uN a Unicode character (its \ucN fallback
	/// characters are dropped); the font table, colour table and other destinations are skipped.
	/// </summary>
	public class RtfTree
	{
		static readonly string[] destinations = { "fonttbl", "colortbl", "stylesheet", "info", "pict",
			"object", "header", "headerl", "headerr", "headerf", "footer", "footerl", "footerr", "footerf",
			"footnote", "listtable", "listoverridetable", "rsidtbl", "generator", "fldinst", "pntext", "listtext" };

		string text = "";

		/// <summary>Parses the RTF document; returns 0.</summary>
		public int LoadRtfText(string rtf)
		{
			StringBuilder result = new StringBuilder();
			List<byte> bytes = new List<byte>();
			Stack<int[]> groups = new Stack<int[]>();
			bool skip = false;
			int uc = 1, fallback = 0, codePage = 1252;
			int i = 0;
			while (i < rtf.Length)
			{
				char c = rtf[i++];
				if (c != '\\' || i >= rtf.Length || rtf[i] != '\'')
					Flush(bytes, codePage, result);
				if (c == '{')
				{
					groups.Push(new int[] { skip ? 1 : 0, uc });
					fallback = 0;
				}
				else if (c == '}')
				{
					if (groups.Count > 0)
					{
						int[] state = groups.Pop();
						skip = state[0] == 1;
						uc = state[1];
					}
					fallback = 0;
				}
				else if (c == '\r' || c == '\n')
				{
				}
				else if (c != '\\')
					Append(c.ToString(), skip, ref fallback, result);
				else if (i < rtf.Length && char.IsLetter(rtf[i]))
				{
					int start = i;
					while (i < rtf.Length && char.IsLetter(rtf[i]))
						i++;
					string word = rtf.Substring(start, i - start);
					int param = 0, paramStart = i;
					if (i < rtf.Length && (rtf[i] == '-' || char.IsDigit(rtf[i])))
					{
						i++;
						while (i < rtf.Length && char.IsDigit(rtf[i]))
							i++;
						param = int.Parse(rtf.Substring(paramStart, i - paramStart));
					}
					if (i < rtf.Length && rtf[i] == ' ')
						i++;

					if (System.Array.IndexOf(destinations, word) >= 0)
						skip = true;
					else if (word == "ansicpg")
						codePage = param;
					else if (word == "uc")
						uc = param;
					else if (word == "u")
					{
						fallback = 0;
						Append(((char)(param < 0 ? param + 65536 : param)).ToString(), skip, ref fallback, result);
						fallback = skip ? 0 : uc;
					}
					else if (word == "par" || word == "line")
						Append("\r\n", skip, ref fallback, result);
					else if (word == "tab")
						Append("\t", skip, ref fallback, result);
					else if (fallback > 0)
						fallback--;
				}
				else if (i < rtf.Length)
				{
					char symbol = rtf[i++];
					if (symbol == '*')
						skip = true;
					else if (symbol == '\'')
					{
						byte b = byte.Parse(rtf.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
						i += 2;
						if (fallback > 0)
							fallback--;
						else if (!skip)
							bytes.Add(b);
					}
					else if (symbol == '\\' || symbol == '{' || symbol == '}')
						Append(symbol.ToString(), skip, ref fallback, result);
					else if (symbol == '~')
						Append("\u00a0", skip, ref fallback, result);
					else if (symbol == '\r' || symbol == '\n')
						Append("\r\n", skip, ref fallback, result);
				}
			}
			Flush(bytes, codePage, result);
			text = result.ToString();
			return 0;
		}

		/// <summary>The plain text of the document that was loaded.</summary>
		public string Text
		{
			get { return text; }
		}

		static void Append(string s, bool skip, ref int fallback, StringBuilder result)
		{
			if (skip)
				return;
			if (fallback > 0)
				fallback--;
			else
				result.Append(s);
		}

		static void Flush(List<byte> bytes, int codePage, StringBuilder result)
		{
			if (bytes.Count > 0)
			{
				result.Append(Encoding.GetEncoding(codePage).GetString(bytes.ToArray()));
				bytes.Clear();
			}
		}
	}
}
