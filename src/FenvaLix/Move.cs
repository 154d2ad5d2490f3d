/*
 * Moves the object at a constant world velocity in units per second, scaled by Time.deltaTime.
 * Re-enabling it after Start has run returns it to its starting position, so a toggled object
 * restarts its path.
 */
using UnityEngine;

namespace FenvaLix
{
	public class Move : MonoBehaviour {

	    public Vector3 speed;
	    Vector3 startPos;
	    bool wasStarted;

		void OnEnable () {
	        if (wasStarted)
	        {
	            transform.position = startPos;
	        }
		}

	    void Start()
	    {
	        startPos = transform.position;
	        wasStarted = true;
	    }
		
		// Update is called once per frame
		void Update () {
	        transform.position = transform.position + Time.deltaTime * speed;
		}
	}
}
