// Stand-in for the Unity engine (Unity is not here): ints and strings kept in a plain text file,
// path from the PLAYERPREFS environment variable, else playerprefs.txt in the working directory.
// Written by Save() and at exit. One entry a line: key, tab, i or s, tab, value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Reads the whole file into one dictionary on first use and hooks a save to process exit at
	/// that point. Gets, sets and deletes change only that dictionary until Save rewrites the file.
	/// Malformed lines are skipped, and an int that fails to parse loads as 0.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
				return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 3)
							{
								string key = Unescape(parts[0]);
								if (parts[1] == "i")
								{
									int value;
									int.TryParse(parts[2], out value);
									s_Values[key] = value;
								}
								else
								{
									s_Values[key] = Unescape(parts[2]);
								}
							}
						}
					}
					AppDomain.CurrentDomain.ProcessExit += (sender, args) => Save();
				}
				return s_Values;
			}
		}

		public static int GetInt(string key)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int i ? i : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string s ? s : "";
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void Save()
		{
			if (s_Values == null)
			{
				return;
			}
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				text.Append(Escape(pair.Key)).Append('\t');
				text.Append(pair.Value is int ? "i\t" + pair.Value : "s\t" + Escape((string)pair.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}
	}
}
