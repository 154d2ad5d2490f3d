/*
 * Works like the global flag effect but writes to the flags of the ThingInTheWorld passed to Do,
 * so tw must be non-null.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class SetLocalFlag : Effect {
		private string name;
		private bool value;
		
		public SetLocalFlag( XmlNode node) : base() {
			name = node.Attributes["name"].Value;
			value = node.Attributes["value"].Value == "true";
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			tw.flags[name] = value;
		}
	}
}
