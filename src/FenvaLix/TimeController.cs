/*
 * In the editor only, pressing toggleButton switches between normal speed and slowmotionTimeScale.
 * While MenuManager_ma.isPaused is false, the scale is written every frame, so other timeScale
 * changes are overwritten.
 */
using UnityEngine;

namespace FenvaLix
{
	public class TimeController : MonoBehaviour {

	    public bool slowmotion = false;
	    public KeyCode toggleButton = KeyCode.Space;
	    public float slowmotionTimeScale = .25f;

		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {

	        if (!Application.isEditor)
	        {
	            return;
	        }

	        if (Input.GetKeyDown(toggleButton))
	        {
	            slowmotion = !slowmotion;
	        }

	        if (!MenuManager_ma.isPaused)
	        {
	            Time.timeScale = slowmotion ? slowmotionTimeScale : 1;
	        }
		}
	}
}
