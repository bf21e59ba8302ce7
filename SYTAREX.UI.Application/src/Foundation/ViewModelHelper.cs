/*
 * Holds shared 32-bit ARGB color constants with alpha in the top byte, so Transparent has zero
 * alpha and the other colors are opaque.
 */
namespace SYTAREX.UI.Application.Foundation
{
	public class ViewModelHelper
	{
		public ViewModelHelper()
		{
		}
		public class Colors
		{
			public Colors()
			{
			}

			public static uint Yellow = 0xfffcce00, 
					  LightYellow = 0xfff9eba3,
					  Orange = 0xffffcc99,
					  Blue = 0xff00b4ff,
					  Red = 0xffde1616,
					  Gray = 0xffcccccc,
					  Black = 0xff000000,
					  White = 0xffffffff,
					  Transparent = 0x00ffffff,
					  DarkGray = 0xFF404040;
		}
	}
}
