/*
 * Animates the main projector's picture change after a swipe: it tilts by angleOffset, flashes a
 * vignette with a camera sound, shows the target texture and tilts back in from the opposite side.
 * A null target runs the cancel variant, which flashes a black vignette, keeps the current texture
 * and returns from the same side. canSwap is false while swapPic or reset runs, which blocks new
 * swaps and the hold tilt from adaptRotDuringHold.
 */
using UnityEngine;
using System.Collections;
using talveria;

namespace talveria
{
	public class swapImage : MonoBehaviour 
	{

		public float angleOffset = 5f;
		public float timeSwap = 0.4f;
		
		Quaternion baseRot;
		Material projmat;
		public Texture2D vignette;
		public Texture2D vignetteBlack;
		public Texture2D firstTexture;
		
		public bool canSwap = true;
		public float preswipeDistance = 1f;

		AudioSource camAudio;
		public AudioClip flash;
		public AudioClip cancelFlash;

		ambientAudio ambientMain;
		map_gr map;
        

		void Start () 
		{
			baseRot = transform.localRotation;
			projmat = GetComponent<Projector>().material;
			projmat.SetTexture("_ShadowTex", firstTexture);

			ambientMain = GameObject.Find("ambient audio").GetComponent<ambientAudio>();
			map = FindObjectOfType<map_gr>();

			camAudio = GameObject.Find("talveRia Camera").GetComponent<AudioSource>();
		}

		public void swap(Vector3 dir, Texture2D targetTex)
		{
			if (canSwap)
			{
               
				//we're going east
				if (dir == Vector3.up )
				{
					// The swipe direction becomes a rotation axis: up and down tilt about left and
					// right, and left and right tilt about down and up.
					StartCoroutine(swapPic(Vector3.left, targetTex));
				}
				//we're going west
				else if (dir == Vector3.down)
				{
					StartCoroutine(swapPic(Vector3.right, targetTex));
				}
				//we're going north
				else if (dir == Vector3.left)
				{
					StartCoroutine(swapPic(Vector3.down, targetTex));
				}
				//we're going south
				else if (dir == Vector3.right )
				{
					StartCoroutine(swapPic(Vector3.up, targetTex));
				}

				
				// newSound reads map_gr's current node, so the clip is for whatever currentID
				// holds at this call; the music switches even when the target is null.
				ambientMain.switchMusic(map.newSound());
			}
		}

		public void adaptRotDuringHold(Vector3 dir)
		{
			if (canSwap)
			{
				//we're going east
				if (dir.normalized == Vector3.up )
				{
					// The normalized vector is compared exactly, so only pure axis drags tilt; a
					// drag of magnitude 20 with preswipeDistance 1 tilts 20 degrees.
					transform.localEulerAngles = baseRot.eulerAngles + new Vector3(dir.magnitude*preswipeDistance,0,0);
				}
				//we're going west
				else if (dir.normalized == Vector3.down)
				{
					transform.localEulerAngles = baseRot.eulerAngles + new Vector3(-dir.magnitude*preswipeDistance,0,0);
				}
				//we're going north
				else if (dir.normalized == Vector3.left)
				{
					transform.localEulerAngles = baseRot.eulerAngles + new Vector3(0, dir.magnitude*preswipeDistance,0);
				}
				//we're going south
				else if (dir.normalized == Vector3.right )
				{
					transform.localEulerAngles = baseRot.eulerAngles + new Vector3(0, -dir.magnitude*preswipeDistance,0);

				}
			}
		}

		public void resetRot()
		{
			StartCoroutine(reset());
		}

		IEnumerator reset()
		{
			
			canSwap = false;
			// Takes a third of timeSwap, about 0.13 s with the default 0.4.
			float timeSubSwap = timeSwap / 3f;

			Quaternion curRot = transform.localRotation;
			
			float temp = Time.time;
			while (Time.time - temp < timeSubSwap)
			{
				transform.localRotation = Quaternion.Lerp(curRot, baseRot, (Time.time -temp)/timeSubSwap);
				yield return null;
			}
			transform.localRotation = baseRot;
			
			canSwap = true;
		}

		IEnumerator swapPic(Vector3 dirRot, Texture2D targetTex)
		{
			canSwap = false;
			// Three phases, each timeSubSwap long: tilt out, hold the vignette, then tilt back.
			float timeSubSwap = timeSwap / 3f;

			Quaternion tempRot = transform.localRotation;
			
			float temp = Time.time;
			while (Time.time - temp < timeSubSwap)
			{
				// Resetting to the start before each Rotate makes the tilt follow elapsed time
				// instead of piling up.
				transform.localRotation = tempRot;
				transform.Rotate(dirRot * angleOffset*((Time.time - temp)/timeSubSwap));
				yield return null;
			}
        
            
			if (targetTex != null)//targetTex is the already used texture if cancellation
			{
				camAudio.pitch = Random.Range(0.98f,1f);
				camAudio.PlayOneShot(flash);
				projmat.SetTexture("_ShadowTex", vignette);
				transform.localRotation = baseRot;
				yield return new WaitForSeconds(timeSubSwap);
				projmat.SetTexture("_ShadowTex", targetTex);

				temp = Time.time;
				while (Time.time - temp < timeSubSwap)
				{
					transform.localRotation = baseRot;
					// Starts at -angleOffset, the opposite side, and moves to zero, so the new
					// picture comes in from the other side of the tilt.
					transform.Rotate(dirRot * (-angleOffset+angleOffset*((Time.time - temp)/timeSubSwap)));
					yield return null;
				}
			}
			else
			{
				camAudio.pitch = Random.Range(0.98f,1f);
				camAudio.PlayOneShot(cancelFlash);
				// Saves the shown texture before the black vignette replaces it, so it can be put
				// back.
				targetTex = projmat.GetTexture("_ShadowTex") as Texture2D;
				projmat.SetTexture("_ShadowTex", vignetteBlack);
				transform.localRotation = baseRot;
				yield return new WaitForSeconds(timeSubSwap);
				projmat.SetTexture("_ShadowTex", targetTex);
				
				temp = Time.time;
				while (Time.time - temp < timeSubSwap)
				{
					transform.localRotation = baseRot;
					transform.Rotate(dirRot * (angleOffset-angleOffset*((Time.time - temp)/timeSubSwap)));
					yield return null;
				}
			}
			transform.localRotation = baseRot;
			canSwap = true;
		}
	}
}
