/*
 * Builds Unity colors from 0–255 channel values: FixColor divides each channel by 255, so 126
 * becomes about 0.494, and the default alpha of 255 becomes 1.
 */
using SYSALIN;
using UnityEngine;

namespace RENNOTIA
{
	public class NColor0
	{
		public static Color Ashing = NewColor(254, 0, 0);
		public static Color AshingText = NewColor(126, 122, 122);
		public static Color NewColor(float r, float g, float b, float a=255.0f)
		{
			var _c = new Color(r, g, b, a);
			FixColor(ref _c);
			return _c;
		}

		public static void FixColor(ref Color c)
		{
			c.r /= 255;
			c.g /= 255;
			c.b /= 255;
			if (c.a > 0.0f) {
				c.a /= 255;
			}
		}

	}
}
