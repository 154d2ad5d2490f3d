using System;
using System.Linq;
using UnityEngine;

namespace Neighbor
{
	// Plays a footstep sound from the current collection on each footstep event of the character's
	// animation while its state weighs enough (a walk faded out by standing still sounds none); footstep
	// zones switch the collection by name.
	public class CharacterFootsteps : MonoBehaviour
	{
		[Serializable]
		public class FootstepCollection
		{
			public string name;
			public AudioClip[] clips;
		}

		public FootstepCollection[] collections = new FootstepCollection[0];
		public AudioSource source;
		public float volume = 1;
		public float minAnimationWeightToTrigger = 0.3f;

		protected FootstepCollection current;

		void Awake()
		{
			current = collections.FirstOrDefault();
		}

		public void SetFootstepCollectionByName(string name)
		{
			current = collections.FirstOrDefault(c => c.name == name) ?? current;
		}

		void OnFootstep(AnimationEvent e)
		{
			if (enabled && e.animationState.weight >= minAnimationWeightToTrigger && current != null && current.clips.Length > 0)
			{
				source.PlayOneShot(current.clips[UnityEngine.Random.Range(0, current.clips.Length)], volume);
			}
		}
	}
}
