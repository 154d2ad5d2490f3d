/*
 * Base type for response conditions. FromXmlNode maps an element name to a Requirements subclass
 * and returns null for unknown names; Pass reports whether the condition holds.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor {
	public class Requirement {
		public static Requirement FromXmlNode(XmlNode node) {
			switch(node.Name) {
				case "requireDwellerThing":
				return new Requirements.RequireDwellerThing(node);
				
				case "requireCounter":
				return new Requirements.RequireCounter(node);
				
				case "requireLocalCounter":
	            return new Requirements.RequireLocalCounter(node);
				
				case "requireFlag":
				return new Requirements.RequireFlag(node);
				
				case "requireLocalFlag":
				return new Requirements.RequireLocalFlag(node);
				
				default:
				return null;
			}
		}
        
		/// <summary>
		/// A requirement that does not override Pass never passes.
		/// </summary>
		public virtual bool Pass(ThingInTheWorld tw = null) { return false; }
	}
}
