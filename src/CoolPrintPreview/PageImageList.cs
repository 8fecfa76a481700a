/*
 * Gives a list of System.Drawing images its own type, adding no members.
 */
using System.Collections.Generic;

namespace CoolPrintPreview
{
	internal class PageImageList: System.Collections.Generic.List<System.Drawing.Image>
	{
	}
}
