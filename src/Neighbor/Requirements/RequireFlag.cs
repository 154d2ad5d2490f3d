/*
 * Passes when a named global flag equals the expected value. That value defaults to true and is
 * true only for the exact text "true".
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Requirements {
	public class RequireFlag : Requirement {
		
		private string name;
		private bool value;
		
		public RequireFlag(XmlNode node) : base() {
			this.name = node.Attributes["name"].Value;
			if(node.Attributes["value"] != null) {
				this.value = (node.Attributes["value"].Value == "true");
			} else {
				this.value = true;
			}
		}
		
		public override bool Pass(ThingInTheWorld tw = null) {
			return AllTheThings.main.flags[name] == value;
		}
	}
}
