/*
 * Destroys the game object of the ThingInTheWorld passed to Do, so tw must be non-null.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class DestroyThing : Effect {
		public DestroyThing(XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			GameObject.Destroy(tw.gameObject);
		}
	}
}
