using System;

namespace Neighbor
{
	// A gesture of a character: an optional in-clip, a main clip played once or looped, an optional
	// out-clip (clip names in its Animation), and how its weight blends in and out.
	[Serializable]
	public class Gesture
	{
		public string name;
		public string inClip;
		public string mainClip;
		public string outClip;
		public bool loop;
		public GestureBlendMode blendMode = GestureBlendMode.Auto;
		public float blendTime = 0.3f;

		[NonSerialized]
		public GestureState state;
		[NonSerialized]
		public float weight;
		[NonSerialized]
		public float time;
	}
}
