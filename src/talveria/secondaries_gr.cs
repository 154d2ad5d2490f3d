using UnityEngine;
using talveria;

namespace talveria
{
	public class secondaries_gr : MonoBehaviour 
	{
		//this is used to setup the start ID, keep this at 0 if you want to start at the ID 0
		//ID 0 represents the ordering of node scripts on the camera
		public static int secondaryID = 0;

		public Texture2D[] pics;
		public AudioClip[] clips;

		private swapImage_second swapScript;
		
		private coreItems coreitems;
		ambientAudio ambientSec;

		void Start ()
		{
			secondaryID = 0;
			coreitems = FindObjectOfType<coreItems>();

			swapScript = FindObjectOfType<swapImage_second>();
			swapScript.GetComponent<Projector>().material.SetTexture("_ShadowTex", pics[0]);
			ambientSec = GameObject.Find("ambient audio secondary").GetComponent<ambientAudio>();
		}
		
		public void swapNext()
		{
			
			secondaryID = (secondaryID+1) % pics.Length;
			swapScript.swap(pics[secondaryID]);
			ambientSec.switchMusic(clips[secondaryID]);
			coreitems.checkCorres();
		}

		public void swapPrev()
		{
			
			secondaryID -= 1;
			if (secondaryID < 0)
			{
				secondaryID += pics.Length;
			}
			swapScript.swap(pics[secondaryID]);
			ambientSec.switchMusic(clips[secondaryID]);
			coreitems.checkCorres();
		}
		

	}
}
