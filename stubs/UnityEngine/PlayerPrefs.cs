// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in a text file, the path in the environment
// variable PLAYER_PREFS, else playerprefs.txt in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string Path
		{
			get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt"; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(Path))
					{
						foreach (string line in File.ReadAllLines(Path))
						{
							string[] parts = line.Split(new[] { '\t' }, 3);
							if (parts.Length == 3)
								values[parts[0]] = parts[1] == "int" ? (object)int.Parse(parts[2]) : parts[2];
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		/// <summary>
		/// Only this writes the file: values set but never saved are lost when the process ends,
		/// whereas Unity also writes PlayerPrefs when the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(Path, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "string") + "\t" + p.Value));
		}
	}
}
