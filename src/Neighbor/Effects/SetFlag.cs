/*
 * Sets a named global flag when run. The value is true only when the attribute is exactly "true";
 * any other text means false.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class SetFlag : Effect {
		private string name;
		private bool value;
		
		public SetFlag( XmlNode node) : base() {
			name = node.Attributes["name"].Value;
			value = node.Attributes["value"].Value == "true";
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			AllTheThings.main.flags[name] = value;
		}
	}
}
