// Stands in for UnityScript.Lang.Extensions, UnityScript's extension members on built-in arrays.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(this System.Array array)
		{
			return array.Length;
		}
	}
}
