/*
 * A data holder for one node: its ID, textures, sound and four neighbour IDs that default to 1000.
 */
using UnityEngine;

namespace talveria {
	public class altNode : MonoBehaviour {
	
		public int ID;
		public Texture2D tex;
		public Texture2D quote;
		public AudioClip sound;
		
		public int left = 1000;
		public int right = 1000;
		public int forward = 1000;
		public int backward = 1000;
		public string accessFrom = "forward";
	}
}
