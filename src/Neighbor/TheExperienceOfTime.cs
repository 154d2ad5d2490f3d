/*
 * Holds run-wide time state. On Awake it reads the total hours carried over in PlayerPrefs and,
 * when enabled, seeds Unity's random generator from them, so each run's random choices depend on
 * the hours already played. It also queues the meditation and game-over blocking scripts and can
 * show the hour on screen.
 */
using UnityEngine;

namespace Neighbor {
	public class TheExperienceOfTime : MonoBehaviour
	{
		public static TheExperienceOfTime main;
		
		public bool showStatsOnScreen = false;
		
		public TextAsset meditationBlocking;
		public TextAsset gameOverBlocking;
		
		[System.NonSerialized]
		public int beginningTotalHoursElapsed;
        public bool useTotalHoursAsSeed = true;
        
        void Awake()
		{
			main = this;
			
			beginningTotalHoursElapsed = PlayerPrefs.GetInt("TotalHours_NN", 0);
		    // A stored total of 5 hours gives seed 1005, and a total of 0 gives 1000.
		    if(useTotalHoursAsSeed) Random.seed = 1000+beginningTotalHoursElapsed;
		}
		
		void OnGUI() {
			if(showStatsOnScreen) {
				GUILayout.BeginArea(new Rect(10, Screen.height - 60, 150, 60));
				
				GUILayout.BeginVertical();
				GUILayout.Label("Hour: " + CraterEnvironment.main.hoursElapsed);
				GUILayout.Label(string.Format("Time: {0:0.00}", CraterEnvironment.main.normalizedTime));
				GUILayout.EndVertical();
				
				GUILayout.EndArea();
			}
		}
		
		public void Meditate() {
			BlockingManager.main.QueueScript(meditationBlocking.text);
		}
		
		public void DoGameOverBlocking() {
			BlockingManager.main.QueueScript("@GameOver");
		}
		
		public void UpdateTotalHours() {
			// Stores the current hour count plus the starting total, so the next run begins
			// counting where this one stopped.
			PlayerPrefs.SetInt("TotalHours_NN", CraterEnvironment.main.hoursElapsed + beginningTotalHoursElapsed);
		}
	}
}
