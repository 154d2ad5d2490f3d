/*
 * Fires a named response on the triggering object's thing, passing the object along, but only when
 * that thing reports it can respond.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class TriggerResponse : Effect {
		private string responseName;
		
		public TriggerResponse(XmlNode node) {
			this.responseName = node.Attributes["name"].Value;
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			if(tw.thing.CanRespond(responseName, tw)) {
				tw.thing.Respond(responseName, tw);
			}
		}
	}
}
