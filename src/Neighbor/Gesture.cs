using System;

namespace Neighbor
{
	// A gesture of a character: a main clip (a clip name in its Animation) played once, and how long its
	// weight takes to blend in and out.
	[Serializable]
	public class Gesture
	{
		public string name;
		public string mainClip;
		public float blendTime = 0.3f;

		[NonSerialized]
		public GestureState state;
		[NonSerialized]
		public float weight;
		[NonSerialized]
		public float time;
	}
}
