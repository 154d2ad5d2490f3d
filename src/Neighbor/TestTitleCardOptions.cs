/*
 * Manual scene test for the title card. On Start it locks player interaction, queues an options
 * card with twelve identical entries, and frees interaction when the overlay hides. TestShowText
 * and TestExamine are not called from Start and are kept for switching the test by hand. Each test
 * locks interaction before queuing cards and listens for hide-title-card, which fires only once
 * the whole queue has drained.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Neighbor
{
	public class TestTitleCardOptions : MonoBehaviour
	{
		// Use this for initialization
		void Start()
		{
			TestDirectOptionEntries();
		}

		void TestShowText()
		{
			LockInteraction();
			MagicTitleCard.main.ShowText("Hi");
			EventManager.AddEventListener("hide-title-card", () => Marker.main.Unlock());
		}

		void TestDirectOptionEntries()
		{
			LockInteraction();

			// Twelve entries is more than the default optionsPerPage of 5.
			List<OptionEntry> options = new List<OptionEntry> {
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} },
				new OptionEntry{text = "colored pencils", action = () => {LogUtils.WithTime("ok");} }
			};

			MagicTitleCard.main.Show(new Cards.ShowOptions(options));
			// Registered after Show, which is fine because the overlay hides only after at least
			// one gap in a later frame.
			EventManager.AddEventListener("hide-title-card", FreeInteraction, true);
		}

		void TestExamine()
		{
			LockInteraction();
			// Spawns the thing at the world origin and examines it, which queues its description
			// and verb options.
			ThingInTheWorld chair = AllTheThings.main.SpawnThing("sam", Vector3.zero);
			MagicTitleCard.main.ExamineThing(chair);
			EventManager.AddEventListener("hide-title-card", FreeInteraction, true);
		}

		/// <summary>
		/// Paired with FreeInteraction: the interact flag and the Marker lock are set and released
		/// together.
		/// </summary>
		void LockInteraction()
		{
			GameStateManager.main.interact = false;
			Marker.main.Lock();
		}

		void FreeInteraction()
		{
			GameStateManager.main.interact = true;
			Marker.main.Unlock(false);
		}
	}
}
