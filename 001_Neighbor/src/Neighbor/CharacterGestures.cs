using System.Collections.Generic;
using UnityEngine;

namespace Neighbor
{
	// Plays a character's gestures through their phases (in-clip, main clip once or looped, out-clip) in its
	// Animation, blending each gesture's weight in while it plays and out after.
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
			g.state = g.loop ? GestureState.MainClipLoop : GestureState.MainClipOnce;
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
				g.time += Time.deltaTime;
				if (g.state == GestureState.InClip && g.time >= Length(g.inClip))
				{
					g.state = g.loop ? GestureState.MainClipLoop : GestureState.MainClipOnce;
					g.time = 0;
				}
				else if (g.state == GestureState.MainClipOnce && g.time >= Length(g.mainClip))
				{
					g.state = GestureState.OutClip;
					g.time = 0;
				}
				else if (g.state == GestureState.OutClip && g.time >= Length(g.outClip))
				{
					g.state = GestureState.Inactive;
				}

				float target = g.state == GestureState.Inactive || g.state == GestureState.OutClip ? 0 : 1;
				if (g.blendMode == GestureBlendMode.Off)
				{
					g.weight = target;
				}
				else if (g.blendMode != GestureBlendMode.BlendManual)
				{
					g.weight = Mathf.MoveTowards(g.weight, target, Time.deltaTime / g.blendTime);
				}
				Apply(g);
			}
		}

		float Length(string clip)
		{
			AnimationState s = anim != null && !string.IsNullOrEmpty(clip) ? anim[clip] : null;
			return s != null ? s.length : 0;
		}

		void Apply(Gesture g)
		{
			if (anim == null)
			{
				return;
			}
			string current = g.state == GestureState.InClip ? g.inClip : g.state == GestureState.OutClip ? g.outClip : g.mainClip;
			foreach (string clip in new[] { g.inClip, g.mainClip, g.outClip })
			{
				AnimationState s = string.IsNullOrEmpty(clip) ? null : anim[clip];
				if (s != null)
				{
					s.enabled = clip == current && g.state != GestureState.Inactive;
					s.weight = s.enabled ? g.weight : 0;
					s.time = g.time;
				}
			}
		}
	}
}
