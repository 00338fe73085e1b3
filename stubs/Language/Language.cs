using System.Collections.Generic;
using System.IO;

/// <summary>
/// Stand-in for the outside localisation package, written for the game. Get reads a sheet from
/// Languages/&lt;sheet&gt;.txt in the game's folder: one KEY=value a line, where \n in a value is
/// a line break; lines without '=' are ignored. A key the sheet lacks is reported and returned.
/// </summary>
public static class Language
{
	private static Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static string Get(string key, string sheet)
	{
		Dictionary<string, string> entries;
		if(!sheets.TryGetValue(sheet, out entries))
		{
			entries = new Dictionary<string, string>();
			string path = Path.Combine(System.AppContext.BaseDirectory, "Languages", sheet + ".txt");
			if(File.Exists(path))
			{
				foreach(string line in File.ReadAllLines(path))
				{
					int i = line.IndexOf('=');
					if(i > 0)
						entries[line.Substring(0, i).Trim()] = line.Substring(i + 1).Replace("\\n", "\n");
				}
			}
			sheets[sheet] = entries;
		}

		string value;
		if(entries.TryGetValue(key, out value))
			return value;
		UnityEngine.Debug.LogWarning("Language: key " + key + " not found in sheet " + sheet);
		return key;
	}
}
