/*
 * Holds fixed palettes of packed 32-bit ARGB colours, looked up by an integer set number. The
 * first call to ColorSet builds a static dictionary that every later call reuses. Each palette is
 * a list of ten colours made by Color2Uint. Sets 1 to 5 hold distinct tints. Set 0 and the
 * fallback set -1 are all opaque black.
 */
using System.Collections.Generic;

namespace WD.Model {
	public class ColorDictionary {
		/// <summary>
		/// Stays null until the first ColorSet call fills it, so the palettes are built only once.
		/// </summary>
		private static Dictionary<int, List<uint>> colorSetList;
		/// <summary>
		/// Returns the shared list itself, so a caller that edits it changes that palette for every
		/// later caller.
		/// </summary>
		public static List<uint> ColorSet(int index) {
			if (colorSetList == null) {
				colorSetList = new Dictionary<int, List<uint>>();
				// Set 0 repeats opaque black ten times, the same as the fallback set.
				colorSetList.Add(0, new List<uint>() {
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0),
					Color2Uint(0,0,0)
				});

				colorSetList.Add(1, new List<uint>() {
					Color2Uint(90,99,199),
					Color2Uint(98,16,85),
					Color2Uint(136,159,216),
					Color2Uint(134,47,145),
					Color2Uint(102,102,153),
					Color2Uint(162,166,216),
					Color2Uint(178,123,188),
					Color2Uint(92,65,204),
					Color2Uint(172,31,190),
					Color2Uint(56,37,155)
				});

				colorSetList.Add(2, new List<uint>() {
					Color2Uint(70,199,244),
					Color2Uint(28,54,100),
					Color2Uint(96,144,181),
					Color2Uint(64,83,161),
					Color2Uint(81,195,222),
					Color2Uint(53,99,226),
					Color2Uint(113,174,190),
					Color2Uint(88,119,181),
					Color2Uint(175,208,223),
					Color2Uint(19,78,178)
				});

				colorSetList.Add(3, new List<uint>() {
					Color2Uint(140,184,58),
					Color2Uint(13,153,72),
					Color2Uint(71,181,160),
					Color2Uint(99,174,154),
					Color2Uint(0,152,152),
					Color2Uint(53,116,118),
					Color2Uint(102,153,152),
					Color2Uint(103,181,82),
					Color2Uint(91,136,82),
					Color2Uint(166,193,146)
				});

				colorSetList.Add(4, new List<uint>() {
					Color2Uint(96,76,0),
					Color2Uint(184,138,46),
					Color2Uint(204,149,92),
					Color2Uint(203,104,40),
					Color2Uint(150,70,35),
					Color2Uint(214,161,102),
					Color2Uint(235,146,32),
					Color2Uint(180,119,59),
					Color2Uint(201,160,98),
					Color2Uint(154,87,50)
				});

				colorSetList.Add(5, new List<uint>() {
					Color2Uint(181,42,101),
					Color2Uint(202,53,147),
					Color2Uint(229,67,151),
					Color2Uint(221,131,180),
					Color2Uint(245,150,173),
					Color2Uint(230,97,142),
					Color2Uint(207,130,166),
					Color2Uint(217,170,195),
					Color2Uint(255,126,191),
					Color2Uint(196,102,125)
				});

				// default
				colorSetList.Add(-1, new List<uint>() {
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0),
					Color2Uint(0, 0, 0)
				});
			}

			// Any index not added above, such as 6 or -5, falls through to the all-black set -1
			// rather than throwing.
			if (colorSetList.ContainsKey(index)) {
				return colorSetList[index];
			}
			return colorSetList[-1];
		}


		/// <summary>
		/// Packs the colour as alpha, red, green, blue from the high byte to the low byte. For
		/// example, (90,99,199) with the default alpha 255 gives 0xFF5A63C7. No component is
		/// masked, so each one must stay within 0 to 255 or it will spill into the next byte.
		/// </summary>
		private static uint Color2Uint(int red, int green, int blue, int alpha = 255) {
			return (uint)((alpha << 24) | (red << 16) | (green << 8) | blue);
		}
	}
}
