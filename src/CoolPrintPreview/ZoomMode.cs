/*
 * Enumerates five zoom modes, from ActualSize through to Custom.
 */
namespace CoolPrintPreview
{
	internal enum ZoomMode
	{
		ActualSize,
		FullPage,
		PageWidth,
		TwoPages,
		Custom
	}
}
