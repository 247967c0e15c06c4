using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Reads the .u8csv tables: cells split by commas, a quoted cell may hold commas, doubled quotes
/// and line breaks. A line break inside a cell is kept as CRLF (STM.Table_FindRow matches that).
/// Empty lines are skipped.
/// </summary>
public class CsvParser
{
	public string[][] Parse(TextReader _reader)
	{
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;

		string text = _reader.ReadToEnd().TrimStart('\uFEFF');
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '\r') { }
				else if (c == '\n') cell.Append("\r\n");
				else cell.Append(c);
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Length = 0; }
			else if (c == '\r') { }
			else if (c == '\n') { EndRow(rows, row, cell); row = new List<string>(); }
			else cell.Append(c);
		}
		EndRow(rows, row, cell);

		return rows.ToArray();
	}

	void EndRow(List<string[]> _rows, List<string> _row, StringBuilder _cell)
	{
		_row.Add(_cell.ToString());
		_cell.Length = 0;
		if (_row.Count == 1 && _row[0].Length == 0)
			return;
		_rows.Add(_row.ToArray());
	}
}

/// <summary>
/// Columns of the "lang" table by language code (matched with Net_ST.m_LANG). Column 0 holds the
/// Korean source text that STM.Trans looks up.
/// </summary>
public enum TABLE_LANG_X
{
	KO = 1,
	EN = 2,
}
