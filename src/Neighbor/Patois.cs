/*
 * Translates display text from American to Italian using a table parsed from translationData in
 * Awake. Each non-empty line must split into exactly three fields. The first field is the
 * lower-cased key and the second the Italian text. Translate rechecks the language preference on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Neighbor
{
	public class Patois : MonoBehaviour
	{
		public TextAsset translationData;
		public static Patois main;
		public bool debugOverrideLanguagePrefs;
		public Language language;
		private Dictionary<string, string> italianData;

		public enum Language
		{
			American,
			Italian
		}

		void Awake()
		{
			main = this;
			ParseTranslationData();
			CheckLanguage();
		}

		void CheckLanguage()
		{
			if (debugOverrideLanguagePrefs)
			{
				return;
			}

			// Italian is used only when the saved value equals SystemLanguage.Italian. A missing
			// key or any other value gives American.
			if (PlayerPrefs.HasKey("CurrentLanguage_ma") && PlayerPrefs.GetInt("CurrentLanguage_ma") == (int)SystemLanguage.Italian)
			{
				language = Language.Italian;
			}
			else
			{
				language = Language.American;
			}
		}

		void ParseTranslationData()
		{
			italianData = new Dictionary<string, string>();
			// Counts blank lines too, so the error message gives the 0-based line position in the
			// file.
			int index = 0;

			foreach (string _line in translationData.text.Split(new char[] { '\n'}))
			{
				string line = _line.Trim();

				if (String.IsNullOrEmpty(line))
				{
					index++;
					continue;
				}

				var matches = new Regex(@"((?<="")[^""]*(?=""(,|$)+)|(?<=,|^)[^,""]*(?=,|$))").Matches(line);
				if (matches.Count != 3)
				{
					throw new Exception("failed parsing translation data on line " + index + ": '" + _line + "'");
				}
				string american = matches[0].Value.ToLower();
				string italian = matches[1].Value.ToLower();
				// A duplicate key overwrites the earlier entry.
				italianData[american] = italian;
				index++;
			}
		}

		/// <summary>
		/// Input is lower-cased and trimmed, so the result is lower case even in American. An
		/// unknown key logs a warning and returns the normalised input. An empty Italian entry
		/// falls back to the American text.
		/// </summary>
		public string Translate(string american)
		{
			CheckLanguage();
			american = american.ToLower().Trim();

			if (!italianData.ContainsKey(american))
			{
				Debug.LogWarning("No translation entry for '" + american + "'");
				return american;
			}

			if (language == Language.American)
			{
				return american;
			}
			else if (!String.IsNullOrEmpty(italianData[american]))
			{
				return italianData[american];
			}
			else
			{
				// non-translated item
				return american;
			}
		}
	}
}
