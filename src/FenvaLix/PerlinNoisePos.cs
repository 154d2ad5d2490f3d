/*
 * Moves the local x and y around the parent's origin with Perlin noise, and each axis advances at
 * its own speed. The random offsets set in Start make separate instances move differently. The
 * noise value, roughly 0 to 1, is centred by subtracting 0.5, so each axis stays within about
 * ±amplitude/2.
 */
using UnityEngine;

namespace FenvaLix
{
	public class PerlinNoisePos : MonoBehaviour {

	    public Vector2 speed = Vector2.one;
	    public Vector2 amplitude = Vector2.one;
	    Vector2 offset;
	    Vector2 time;

		void Start()
	    {
	        offset.x = UnityEngine.Random.value * 100;
	        offset.y = UnityEngine.Random.value * 100;
	    }
		
		// Update is called once per frame
		void Update () {
	        time += speed * Time.deltaTime;

	        transform.localPosition = new Vector3((Mathf.PerlinNoise(time.x + offset.x, 0) - .5f) * amplitude.x,
	            (Mathf.PerlinNoise(time.y + offset.y, 0) - .5f) * amplitude.y, transform.localPosition.z);
		}
	}
}
