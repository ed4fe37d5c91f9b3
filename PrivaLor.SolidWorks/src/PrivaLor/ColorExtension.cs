/*
 * Converts colours to and from a packed integer with red in the lowest byte, and to per-channel
 * fractions from 0 to 1.
 */
using System;
using System.Drawing;

namespace PrivaLor
{
	public static class ColorExtension
	{
		public static int ToColorRef(this Color colour)
		{
			// E.g. R=1, G=2, B=3 gives 1 + 512 + 196608 = 197121; alpha is dropped.
			return colour.R + colour.G * 256 + colour.B * 256 * 256;
		}

		public static Color FromColorRef(this int colourRef)
		{
			if (colourRef < 0 || colourRef > 16777215) //16,777,215
			{
				throw new ArgumentOutOfRangeException(nameof(colourRef), $"value should be between 0 and 16,777,215 (inclusive)");
			}

			var red = colourRef % 256;
			var green = colourRef / 256 % 256;
			var blue = colourRef / 65536 % 256;
			return Color.FromArgb(red, green, blue);
		}

		public static double[] AsPercentages(this Color colour)
		{
			var max = (double)byte.MaxValue;
			return new[] { colour.R / max, colour.G / max, colour.B / max };
		}
	}
}
