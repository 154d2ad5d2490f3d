/*
 * Cycles the renderer's colour: each channel follows the absolute sine of time at its own rate,
 * picked once between 2 and 10 radians per second.
 */
using UnityEngine;

namespace Neighbor
{
	public class ThingThrob : MonoBehaviour
	{
		Renderer r;
		Vector3 rate;
	
		void Awake ()
		{
			r = GetComponent<Renderer> ();
			rate = new Vector3 (Random.Range (2.0f, 10.0f), Random.Range (2.0f, 10.0f), Random.Range (2.0f, 10.0f));
		}

		void Update ()
		{		
			Color c = new Color (
							Mathf.Abs (Mathf.Sin (Time.time * rate.x)), 
							Mathf.Abs (Mathf.Sin (Time.time * rate.y)), 
							Mathf.Abs (Mathf.Sin (Time.time * rate.z)));
			// Setting material gives this renderer its own material instance, so other renderers
			// sharing the original are untouched.
			r.material.color = c;
		}
	}
}
