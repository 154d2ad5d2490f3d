using System.Collections.Generic;
using UnityEngine;

namespace Neighbor
{
	// Plays a character's gestures, each its main clip once, in its Animation, blending each gesture's
	// weight in while it plays and out after.
	public class CharacterGestures : MonoBehaviour
	{
		public Gesture[] gestures = new Gesture[0];

		protected Dictionary<string, Gesture> byName;
		protected Animation anim;

		public Dictionary<string, Gesture> gesturesByName
		{
			get
			{
				if (byName == null)
				{
					byName = new Dictionary<string, Gesture>();
					foreach (Gesture g in gestures)
					{
						byName[g.name] = g;
					}
				}
				return byName;
			}
		}

		void Awake()
		{
			anim = GetComponent<Animation>();
		}

		// Starts the gesture in its main clip at full weight.
		public void Snap(string name)
		{
			Gesture g = gesturesByName[name];
			g.state = GestureState.MainClipOnce;
			g.time = 0;
			g.weight = 1;
		}

		void Update()
		{
			foreach (Gesture g in gestures)
			{
				if (g.state == GestureState.Inactive && g.weight == 0)
				{
					continue;
				}
				AnimationState s = anim != null && !string.IsNullOrEmpty(g.mainClip) ? anim[g.mainClip] : null;
				g.time += Time.deltaTime;
				if (g.state == GestureState.MainClipOnce && g.time >= (s != null ? s.length : 0))
				{
					g.state = GestureState.Inactive;
				}

				g.weight = Mathf.MoveTowards(g.weight, g.state == GestureState.Inactive ? 0 : 1, Time.deltaTime / g.blendTime);
				if (s != null)
				{
					s.enabled = g.state != GestureState.Inactive;
					s.weight = s.enabled ? g.weight : 0;
					s.time = g.time;
				}
			}
		}
	}
}
