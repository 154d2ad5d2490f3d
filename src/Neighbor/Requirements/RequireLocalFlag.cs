/*
 * Passes when the named flag on the ThingInTheWorld given to Pass equals the expected value, which
 * defaults to true.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Requirements {
	public class RequireLocalFlag : Requirement {
		
		private string name;
		private bool value;
		
		public RequireLocalFlag(XmlNode node) : base() {
			this.name = node.Attributes["name"].Value;
			if(node.Attributes["value"] != null) {
				this.value = (node.Attributes["value"].Value == "true");
			} else {
				this.value = true;
			}
		}
		
		public override bool Pass(ThingInTheWorld tw = null) {
			return tw.flags[name] == value;
		}
	}
}
