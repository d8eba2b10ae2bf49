using UnityEngine;

namespace ZalvaTor.Core
{
	public static class ColorExtensions
	{
		/// <summary>
		/// The colour as "#RRGGBBAA", as rich text takes it.
		/// </summary>
		public static string ToHex(this Color color)
		{
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
		}

		/// <summary>
		/// The colour moved towards white by amount (0 keeps it, 1 gives white); alpha is kept.
		/// </summary>
		public static Color Brighten(this Color color, float amount)
		{
			return new Color(color.r + (1.0f - color.r) * amount, color.g + (1.0f - color.g) * amount, color.b + (1.0f - color.b) * amount, color.a);
		}

		private static int ToByte(float value)
		{
			return (int)System.Math.Round(Mathf.Clamp(value, 0.0f, 1.0f) * 255.0f);
		}
	}
}
