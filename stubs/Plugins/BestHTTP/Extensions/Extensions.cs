// Stands in for BestHTTP's Extensions: the string helpers the game uses.
using System.Globalization;

namespace BestHTTP.Extensions
{
	public static class Extensions
	{
		public static int ToInt32(this string str, int defaultValue = default(int))
		{
			int result;
			return int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}
	}
}
