/*
 * One clickable option line on the title card: SetData fills in translated, wrapped text and the
 * action, hovering swaps fonts, and a click runs the action and then advances the card.
 */
using System;
using UnityEngine;

namespace Neighbor
{
	public class MagicTitleCardOption : MonoBehaviour
	{
		[NonSerialized]
		public Color textColor;
		public Action action;

		public Font hoverFont;
		private Font normalFont;

		[NonSerialized]
		public GUIText gt;

		void Awake()
		{
			gt = GetComponent<GUIText>();
			normalFont = gt.font;
		}

		public void SetData(OptionEntry op)
		{
			gt.text = TextUtils.WordWrap(Patois.main.Translate(op.text), MagicTitleCard.main.longOptionCharCount);
			OnCursorExit();
			action = op.action;
			// textColor has to be assigned before SetData, because it is applied here.
			gt.color = textColor;
		}

		void OnCursorUp()
		{
			InputManager.main.ClearPointerButton();
			TwentyFourHourDJ.main.PlaySoundCue("click");
			if (action != null)
			{
				action();
			}
			// The action runs first, so any cards it queues are already waiting when the gap ends.
			MagicTitleCard.main.NextCard();
		}

		void OnCursorEnter()
		{
			gt.font = hoverFont;
		}

		void OnCursorExit()
		{
			gt.font = normalFont;
		}
	}
}
