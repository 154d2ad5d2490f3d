/*
 * Runs the opening title sequence. Unless skipIntroTitle is set, Start freezes the dweller, turns
 * off interaction, locks the marker and shows the translated title for three seconds. When that
 * card finishes, OnFinishTitle reverses each of those steps and starts the music and the crystal
 * sound, which the skip path starts at once. introRunning is true only between those two points.
 */
using UnityEngine;
using Neighbor.Cards;

namespace Neighbor {
	public class IntroTitle : MonoBehaviour {
		
		public static IntroTitle main;
		public bool skipIntroTitle = false;
		public bool introRunning = false;
		
		void Awake() {
			// Set in Awake, which Unity runs before any Start, so other scripts can use main in
			// their Start.
			main = this;
		}
		
		/// <summary>
		/// Cached only on the non-skip path; OnFinishTitle depends on it having been set.
		/// </summary>
		CharacterFollower dwellerFollower;
		
		// Use this for initialization
		void Start () {
			if(skipIntroTitle) {
				TwentyFourHourDJ.main.Begin();
				CrystalSound.main.src.Play();
				introRunning = false;
			} else {
				introRunning = true;
				
				//Disable dweller movement
				dwellerFollower = GameObject.FindWithTag("Player").GetComponent<CharacterFollower>();
				dwellerFollower.enabled = false;
				
				//Disable level GUI
				GameStateManager.main.interact = false;
				
				//Lock cursor
				Marker.main.Lock();
				
				//Start title card
				MagicTitleCard.main.Show(new ShowTextForDuration(Patois.main.Translate("Neighbor"), 3.0f));
				MagicTitleCard.main.AddAfterCardCallback(OnFinishTitle);
				
				//Noninteractive
				EventManager.TriggerEvent("disable-cursor");
			}
		}
		
		void OnFinishTitle() {
			introRunning = false;
			
			//Enable interaction
			EventManager.TriggerEvent("enable-cursor");
			
			GameStateManager.main.interact = true;
			dwellerFollower.enabled = true;
			Marker.main.Unlock(false);
			
			TwentyFourHourDJ.main.Begin();
			CrystalSound.main.src.Play();
		}
		
		void ShowEndTitle() {
			MagicTitleCard.main.Show(new ShowTextForever(Patois.main.Translate("Neighbor")));
		}
	}
}
