// Stands in for UnityScript.Lang.UnityBuiltins, UnityScript's global functions.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// Text that is no number gives 0.
		public static int parseInt(string text)
		{
			int value;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public static float parseFloat(string text)
		{
			float value;
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}
	}
}
