/*
 * Queues the node's inner text as a blocking script. When a triggering object is passed, its game
 * object name is first substituted for the GAMEOBJECT macro.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

namespace Neighbor.Effects {
	public class DoBlocking : Effect {
		private string blocking;
		
		public DoBlocking(XmlNode node) : base() {
			blocking = node.InnerText;
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			var macros = new Dictionary<string, string>();
			if(tw != null) {
				macros.Add("GAMEOBJECT", tw.gameObject.name);
			}
			BlockingManager.main.QueueScript(BlockingManager.ApplyMacros(blocking, macros));
		}
	}
}
