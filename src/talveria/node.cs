using UnityEngine;
using talveria;

namespace talveria
{
	public class node : MonoBehaviour 
	{
		
		//each node script is set to an ID, making this terribly unefficient
		public int ID;
		public Texture2D tex;
		public AudioClip sound;
		//if I'm at node X and I swipe to the left to go, I will end up at node X.left
		public int left = 1000;
		public int right = 1000;
		public int forward = 1000;
		public int backward = 1000;

	}
}
