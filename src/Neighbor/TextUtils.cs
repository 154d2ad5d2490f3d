using System;
using System.Collections.Generic;

namespace Neighbor
{
	public static class TextUtils
	{
		// One word a line, for the tall narrow card.
		public static string Vertical(string text)
		{
			return String.Join("\n", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		}

		// Lines of at most maxChars characters, broken between words; a longer word has a line of its own.
		public static string WordWrap(string text, int maxChars)
		{
			List<string> lines = new List<string>();
			string line = String.Empty;
			foreach (string word in text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
			{
				if (line.Length > 0 && line.Length + 1 + word.Length > maxChars)
				{
					lines.Add(line);
					line = String.Empty;
				}
				line = line.Length > 0 ? line + " " + word : word;
			}
			if (line.Length > 0)
			{
				lines.Add(line);
			}
			return String.Join("\n", lines);
		}
	}
}
