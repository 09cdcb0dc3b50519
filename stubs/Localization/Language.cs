// Stand-in for the localization library: texts by sheet and key from Resources/strings.tsv.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Language {
	const string LANGUAGE_KEY = "language";
	static string[] languages;
	static Dictionary<string, string[]> texts;

	public static string Get(string key, string sheet) {
		if (texts == null)
			load();
		if (!texts.TryGetValue(sheet + "\t" + key, out string[] row)) {
			Debug.LogWarning("Language: no text for " + key + " in sheet " + sheet);
			return key;
		}
		int i = Array.IndexOf(languages, CurrentLanguage());
		return i > 0 && row[i] != "" ? row[i] : row[0];
	}

	public static string CurrentLanguage() {
		return PlayerPrefs.GetString(LANGUAGE_KEY, "EN");
	}

	public static void SwitchLanguage(string lang) {
		PlayerPrefs.SetString(LANGUAGE_KEY, lang);
	}

	// Columns: sheet, key, then one per language, EN first.
	static void load() {
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "strings.tsv"));
		languages = lines[0].Split('\t')[2..];
		texts = new Dictionary<string, string[]>();
		foreach (string line in lines[1..]) {
			string[] cells = line.Split('\t');
			if (cells.Length < 3)
				continue;
			string[] row = new string[languages.Length];
			for (int i = 0; i < row.Length; i++)
				row[i] = i + 2 < cells.Length ? cells[i + 2] : "";
			texts[cells[0] + "\t" + cells[1]] = row;
		}
	}
}
