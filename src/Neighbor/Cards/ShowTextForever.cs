/*
 * Sets the title card text on Start and clears it on End; it never moves on to the next card by
 * itself.
 */
namespace Neighbor.Cards
{
	// Shows its text and stays.
	public class ShowTextForever : IMagicCard
	{
		string text;

		public ShowTextForever(string text)
		{
			this.text = text;
		}

		public void Start()
		{
			MagicTitleCard.main.SetText(text);
		}

		public void Update()
		{ }

		public void End()
		{
			MagicTitleCard.main.SetText(string.Empty);
		}
	}
}
