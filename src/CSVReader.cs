using System.Collections.Generic;
using System.Text;

public static class CSVReader
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		List<List<string>> rows = ParseRows(csvText ?? string.Empty);
		int width = 0;
		for (int i = 0; i < rows.Count; i++)
		{
			if (rows[i].Count > width)
			{
				width = rows[i].Count;
			}
		}
		string[,] grid = new string[width + 1, rows.Count + 1];
		for (int y = 0; y < rows.Count; y++)
		{
			for (int x = 0; x < rows[y].Count; x++)
			{
				grid[x, y] = rows[y][x];
			}
		}
		return grid;
	}

	private static List<List<string>> ParseRows(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool inQuotes = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (inQuotes)
			{
				if (c != '"')
				{
					field.Append(c);
				}
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else
				{
					inQuotes = false;
				}
			}
			else if (c == '"')
			{
				inQuotes = true;
			}
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else
			{
				field.Append(c);
			}
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
