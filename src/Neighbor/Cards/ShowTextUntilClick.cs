/*
 * Sets the title card text on Start, moves to the next card when Update sees a pointer click, and
 * clears the text on End.
 */
namespace Neighbor.Cards
{
	// Shows its text until the pointer is clicked.
	public class ShowTextUntilClick : IMagicCard
	{
		string text;

		public ShowTextUntilClick(string text)
		{
			this.text = text;
		}

		public void Start()
		{
			MagicTitleCard.main.SetText(text);
		}

		public void Update()
		{
			if (InputManager.main.PointerButtonJustClicked)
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
