using System.Text;

public static class StringExtension
{
	public static string PascalToSnakeCase(this string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return value;
		}
		StringBuilder builder = new StringBuilder(value.Length + 8);
		for (int i = 0; i < value.Length; i++)
		{
			char current = value[i];
			if (char.IsUpper(current) && i > 0 && value[i - 1] != '_')
			{
				bool previousIsLower = char.IsLower(value[i - 1]) || char.IsDigit(value[i - 1]);
				bool nextIsLower = i + 1 < value.Length && char.IsLower(value[i + 1]);
				if (previousIsLower || (char.IsUpper(value[i - 1]) && nextIsLower))
				{
					builder.Append('_');
				}
			}
			builder.Append(char.ToLowerInvariant(current));
		}
		return builder.ToString();
	}
}
