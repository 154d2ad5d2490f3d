/*
 * Sets the title card text on Start, counts down by frame time in Update and moves to the next
 * card at zero, then clears the text on End.
 */
using UnityEngine;

namespace Neighbor.Cards
{
	// Shows its text for a number of seconds.
	public class ShowTextForDuration : IMagicCard
	{
		string text;
		float remaining;

		public ShowTextForDuration(string text, float seconds)
		{
			this.text = text;
			remaining = seconds;
		}

		public void Start()
		{
			MagicTitleCard.main.SetText(text);
		}

		public void Update()
		{
			// MoveTowards stops exactly at 0, so the equality test below is reached.
			remaining = Mathf.MoveTowards(remaining, 0, Time.deltaTime);
			if (remaining == 0)
			{
				MagicTitleCard.main.NextCard();
			}
		}

		public void End()
		{
			MagicTitleCard.main.SetText(string.Empty);
		}
	}
}
