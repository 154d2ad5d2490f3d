/*
 * Drives a full-screen text overlay that plays a queue of cards one after another. Show enqueues a
 * card and, if the overlay is hidden, blacks out the screen and starts a gap. Update counts the
 * gap down, then dequeues and starts the next card, or hides the overlay when the queue is empty.
 * While a card is showing, Update passes each frame to it, and NextCard ends it and begins another
 * gap. The ShowText and Examine helpers translate text before wrapping it in cards, and Disappear
 * runs and clears the after-card callbacks once the queue has drained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Neighbor.Cards;
using UnityEngine;

namespace Neighbor
{
	public class MagicTitleCard : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake; other classes reach the overlay through this single instance.
		/// </summary>
		public static MagicTitleCard main;

		public Gradient textColor;
		public Gradient backgroundColor;

		public GameObject optionButtonPrefab;
		public GameObject buttonDividerPrefab;

		[NonSerialized]
		public int optionsPerPage = 5;
		/// <summary>
		/// Font size as a fraction of the screen width in landscape (x) or of the screen height
		/// otherwise (y).
		/// </summary>
		public Vector2 viewportFontFactor = new Vector2(0.1f, 0.1f);
		public float linesBetweenButtons = 1;
		/// <summary>
		/// Width in characters used to word-wrap wrapped text and option labels.
		/// </summary>
		public int longOptionCharCount = 13;
		public float longOptionFontSizeFactor = 0.85f;
		public int tooManyLines = 8;
		public float tooManyLinesFontSizeFactor = 0.70f;
		/// <summary>
		/// Seconds spent in the Gap state between cards, and also before the first card.
		/// </summary>
		public float gapDuration = 0.5f;

		float gapTimer;

		private GUIText textDisplay;
		[NonSerialized]
		public TitleCardState state;
		IMagicCard currentCard;

		public bool showingText { get { return state != TitleCardState.Hidden; } }

		/// <summary>
		/// Example: a landscape camera 1920 px wide with factor 0.1 gives FloorToInt(192.0) = 192.
		/// It is read only in Appear, so the size stays fixed for a whole run of cards.
		/// </summary>
		public int FontSize
		{
			get
			{
				if (NeighborCamera.screenFormat == NeighborCamera.ScreenFormat.Landscape)
				{
					return Mathf.FloorToInt(NeighborCamera.main.pixelWidth * viewportFontFactor.x);
				}
				else
				{
					return Mathf.FloorToInt(NeighborCamera.main.pixelHeight * viewportFontFactor.y);
				}
			}
		}

		/// <summary>
		/// Run once when the queue drains and the overlay hides, then cleared.
		/// </summary>
		List<Action> afterCardCallbacks = new List<Action>();

		/// <summary>
		/// Pending cards, dequeued only when a gap elapses.
		/// </summary>
		Queue<IMagicCard> cards = new Queue<IMagicCard>();

		void Awake()
		{
			main = this;
			textDisplay = GetComponent<GUIText>();
		}

		void Update()
		{
			if (state == TitleCardState.ShowingCard)
			{
				currentCard.Update();
			}
			else if (state == TitleCardState.Gap)
			{
				// MoveTowards stops exactly at 0, so the equality test below is reached instead of
				// the timer going negative.
				gapTimer = Mathf.MoveTowards(gapTimer, 0, Time.deltaTime);
				if (gapTimer == 0)
				{
					// gap has elapsed so get the next card if available
					InputManager.main.ClearPointerButton();
					if (cards.Count == 0)
					{
						Disappear();
					}
					else
					{
						currentCard = cards.Dequeue();
						currentCard.Start();
						state = TitleCardState.ShowingCard;
					}
				}
			}
		}

		/// <summary>
		/// Cards shown while the overlay is up wait in the queue. Only a Show from the Hidden state
		/// calls Appear and starts the first gap.
		/// </summary>
		public void Show(IMagicCard card)
		{
			cards.Enqueue(card);

			if (state == TitleCardState.Hidden)
			{
				Appear();
				// currentCard is already null here, so this only starts a gap, and the first card
				// appears after gapDuration.
				NextCard();
			}
		}

		/// <summary>
		/// Called when a card is finished. The next card, or the hiding of the overlay, follows in
		/// Update after gapDuration.
		/// </summary>
		public void NextCard()
		{
			if (currentCard != null)
			{
				currentCard.End();
			}
			currentCard = null;
			state = TitleCardState.Gap;
			gapTimer = gapDuration;
		}

		public Color GetTextColor()
		{
			// The colour follows CraterEnvironment's normalizedTime along the gradient.
			return textColor.Evaluate(CraterEnvironment.main.normalizedTime);
		}

		public Color GetBackgroundColor()
		{
			return backgroundColor.Evaluate(CraterEnvironment.main.normalizedTime);
		}

		public void SetText(string text)
		{
			textDisplay.text = text;
		}

		/// <summary>
		/// Null or empty text queues nothing. Otherwise the text is translated, then passed through
		/// TextUtils.Vertical.
		/// </summary>
		public void ShowText(string text) 
		{
			if (String.IsNullOrEmpty(text))
			{
				return;
			}

			text = TextUtils.Vertical(Patois.main.Translate(text));
			Show(new ShowTextUntilClick(text));
		}

		/// <summary>
		/// Like ShowText, but the text is word-wrapped at longOptionCharCount instead of passed
		/// through Vertical.
		/// </summary>
		public void ShowTextWrapped(string text) 
		{
			if (String.IsNullOrEmpty(text))
			{
				return;
			}

			Show(new ShowTextUntilClick(TextUtils.WordWrap(Patois.main.Translate(text), longOptionCharCount)));
		}

		/// <summary>
		/// Queues one card per non-empty page, in list order.
		/// </summary>
		public void ShowText(List<string> pages)
		{
			foreach (string page in pages)
			{
				if (String.IsNullOrEmpty(page))
				{
					continue;
				}

				string vert = TextUtils.Vertical(Patois.main.Translate(page));
				Show(new ShowTextUntilClick(vert));
			}
		}

		public void ShowOptions(List<OptionEntry> options, bool addNeverMind = true, int page = 0) 
		{
			Show(new ShowOptions(options, addNeverMind, page));
		}

		/// <summary>
		/// The text card is queued first, so the options appear after it is dismissed. If the text
		/// is empty, only the options are queued.
		/// </summary>
		public void ShowOptions(string text, List<OptionEntry> options)
		{
			ShowText(text);
			Show(new ShowOptions(options));
		}

		void OnDisappear()
		{
			if (state != MagicTitleCard.TitleCardState.Hidden)
			{
			}
		}

		/// <summary>
		/// With verbs, the description card is followed by the options. Without verbs,
		/// Respond("examine") runs at once, while the description card is still queued.
		/// </summary>
		public void ExamineThing(Thing thing, ThingInTheWorld tw = null, bool shuffle = true)
		{
			EventManager.TriggerEvent("duck-audio");

			List<OptionEntry> options = Verb.VerbsToOptions(thing.verbs, tw, shuffle);

			if (options.Count > 0)
			{
				if (!String.IsNullOrEmpty(thing.description))
				{
					ShowText(thing.description);
				}
				Show(new ShowOptions(options));
			}
			else
			{
				if (!String.IsNullOrEmpty(thing.description))
				{
					ShowText(thing.description);
				}

				thing.Respond("examine", tw);
			}
		}

		public void ExamineThing(string thingName, bool shuffle = true)
		{
			Thing thing = AllTheThings.main.GetThing(thingName);
			ExamineThing(thing, null, shuffle);
		}

		public void ExamineThing(ThingInTheWorld tw, bool shuffle = true)
		{
			ExamineThing(tw.thing, tw, shuffle);
		}

		public void ExamineDweller()
		{
			EventManager.TriggerEvent("duck-audio");
			BlockingManager.main.QueueScript(AllTheThings.main.examineDwellerBlockingScript.text);
		}

		/// <summary>
		/// Font size and colours are set once here for the whole run of cards.
		/// </summary>
		void Appear()
		{
			textDisplay.fontSize = FontSize;
			EventManager.TriggerEvent("show-title-card");
			InputManager.main.ClearPointerButton();
			textDisplay.color = GetTextColor();
			ScreenLayer.main.Blackout(GetBackgroundColor());
		}

		/// <summary>
		/// Callbacks run after the state is Hidden and the hide event has been raised. Clearing the
		/// list afterwards means each callback fires only once.
		/// </summary>
		void Disappear()
		{
			InputManager.main.ClearPointerButton();
			state = TitleCardState.Hidden;
			textDisplay.text = String.Empty;
			EventManager.TriggerEvent("restore-audio");
			EventManager.TriggerEvent("hide-title-card");
			foreach (Action callback in afterCardCallbacks)
			{
				callback();
			}
			afterCardCallbacks.Clear();
			ScreenLayer.main.EndBlackout();
		}

		public void AddAfterCardCallback(Action callback)
		{
			afterCardCallbacks.Add(callback);
		}

		/// <summary>
		/// Cycle: Hidden → Gap → ShowingCard → Gap … → Hidden.
		/// </summary>
		public enum TitleCardState
		{
			Hidden,
			ShowingCard,
			Gap
		}
	}
}
