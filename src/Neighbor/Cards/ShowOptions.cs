/*
 * Builds one page of options from the full list: that page's slice, a "more" entry when options
 * remain after it, and an optional "never mind". Start sizes the text by wrapped line count,
 * centres the block of buttons vertically around 0.5, and instantiates the buttons and dividers,
 * keeping them in shown. End destroys them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Neighbor.Cards
{
	// A page of option buttons stacked down the middle of the screen, with dividers between them: up to
	// optionsPerPage options, then "more" (the next page) and "never mind" (no action). Clicking a button runs
	// its action and ends the card (MagicTitleCardOption).
	public class ShowOptions : IMagicCard
	{
		List<OptionEntry> options;
		bool addNeverMind;
		int page;
		List<GameObject> shown = new List<GameObject>();

		public ShowOptions(List<OptionEntry> options, bool addNeverMind = true, int page = 0)
		{
			this.options = options;
			this.addNeverMind = addNeverMind;
			this.page = page;
		}

		public void Start()
		{
			MagicTitleCard card = MagicTitleCard.main;
			// Example: with optionsPerPage 4 and 10 options, page 1 takes options 4 to 7 and adds
			// "more", since 10 > 8. Page 2 takes options 8 and 9, with no "more".
			List<OptionEntry> entries = options.Skip(page * card.optionsPerPage).Take(card.optionsPerPage).ToList();
			if (options.Count > (page + 1) * card.optionsPerPage)
			{
				// The "more" action shows a new card for the next page, keeping the same list and
				// never-mind setting.
				entries.Add(new OptionEntry { text = "more", action = () => card.Show(new ShowOptions(options, addNeverMind, page + 1)) });
			}
			if (addNeverMind)
			{
				entries.Add(new OptionEntry { text = "never mind" });
			}

			int[] lines = entries.Select(e => TextUtils.WordWrap(Patois.main.Translate(e.text), card.longOptionCharCount).Split('\n').Length).ToArray();
			float fontScale = lines.Sum() > card.tooManyLines ? card.tooManyLinesFontSizeFactor : 1;
			float lineHeight = 1.2f * card.FontSize * fontScale / NeighborCamera.main.pixelHeight;
			float gap = card.linesBetweenButtons * lineHeight;
			// Positions are fractions of the screen height, centred on 0.5. Example: three
			// one-line entries with lineHeight 0.03 and gap 0.015 give a total height of 0.12 and
			// a top of 0.56.
			float top = 0.5f + (lines.Sum() * lineHeight + gap * (entries.Count - 1)) / 2;

			for (int i = 0; i < entries.Count; i++)
			{
				if (i > 0)
				{
					if (card.buttonDividerPrefab != null)
					{
						shown.Add(Object.Instantiate(card.buttonDividerPrefab, new Vector3(0.5f, top - gap / 2, 0), Quaternion.identity));
					}
					top -= gap;
				}
				GameObject button = Object.Instantiate(card.optionButtonPrefab, new Vector3(0.5f, top - lines[i] * lineHeight / 2, 0), Quaternion.identity);
				// The button's height scales with its wrapped line count.
				button.transform.localScale = new Vector3(1, lines[i], 1);
				MagicTitleCardOption option = button.GetComponent<MagicTitleCardOption>();
				option.textColor = card.GetTextColor();
				option.SetData(entries[i]);
				float longFactor = entries[i].text.Length > card.longOptionCharCount ? card.longOptionFontSizeFactor : 1;
				option.gt.fontSize = Mathf.FloorToInt(card.FontSize * fontScale * longFactor);
				shown.Add(button);
				top -= lines[i] * lineHeight;
			}
		}

		public void Update()
		{ }

		public void End()
		{
			foreach (GameObject go in shown)
			{
				Object.Destroy(go);
			}
			shown.Clear();
		}
	}
}
