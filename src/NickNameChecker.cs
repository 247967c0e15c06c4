using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Refuses nicknames that contain a forbidden word. The words are the cells of
/// StreamingAssets/table/badword.u8csv, read once and compared without case.
/// </summary>
public static class NickNameChecker
{
	static List<string> m_badWords;

	public static bool badNameCheck(string _nick)
	{
		if (m_badWords == null)
		{
			m_badWords = new List<string>();
			string path = Path.Combine(Application.streamingAssetsPath, "table/badword.u8csv");
			if (File.Exists(path))
			{
				using (StreamReader reader = new StreamReader(path))
				{
					foreach (string[] row in new CsvParser().Parse(reader))
					{
						foreach (string word in row)
						{
							if (word.Trim().Length > 0)
								m_badWords.Add(word.Trim().ToLower());
						}
					}
				}
			}
		}

		string nick = _nick.ToLower();
		foreach (string word in m_badWords)
		{
			if (nick.Contains(word))
				return true;
		}
		return false;
	}
}
