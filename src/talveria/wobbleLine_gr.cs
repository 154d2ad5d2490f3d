/*
 * Moves child transforms up and down in a wave each frame while intensity is positive, and reset
 * flattens them and stops the motion.
 */
using UnityEngine;

namespace talveria
{
public class wobbleLine_gr : MonoBehaviour
{
	Transform[] kiddos;
	int nb;
	public float signal;

	public float wobbleSpeed = 2f;
	public float wobbleAmp = 0.2f;
	public float wobbleWav = 0.7f;
	public float intensity = 1f;

	void Start()
	{
		kiddos = new Transform[transform.childCount];
		// Only children present at Start are animated.
		nb = transform.childCount;
		for( int i=0; i<nb; i++ )
		{
			kiddos[i] = transform.GetChild(i);
		}
	}

	public void reset()
	{
		for( int i=0; i<nb; i++ )
		{
			kiddos[i].localPosition = new Vector3( kiddos[i].localPosition.x, 0f, kiddos[i].localPosition.z );
		}
		intensity = 0f;
	}

	void Update()
	{
		if( intensity>0f )
		{
			float temp;
			for( int i=0; i<nb; i++ )
			{
				// When signal is 0 the height is pure Perlin noise, and when it is 1 it is a sine
				// from 0 to 1 shifted by wobbleWav per child. Intensity only gates the motion and
				// does not scale it.
				temp = Mathf.Lerp( Mathf.PerlinNoise( Time.time*7f, i*3.24f ), 0.5f+0.5f*Mathf.Sin( Time.time*wobbleSpeed+i*wobbleWav ), signal );
				kiddos[i].localPosition = new Vector3( kiddos[i].localPosition.x, wobbleAmp*temp, kiddos[i].localPosition.z );
			}
		}
	}
}

}
