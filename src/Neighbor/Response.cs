/*
 * A named response holds the effects and requirements parsed from one XML node's children. It can
 * happen when every requirement passes, which is always the case when there are none, and
 * happening runs the effects in document order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace Neighbor {
	public class Response {
		public string name;
		public List<Effect> effects = new List<Effect>();
		public List<Requirement> requirements = new List<Requirement>();
		
		public static Response FromXmlNode(XmlNode node) {
			var r = new Response {
				name = node.Attributes["name"].Value
			};

			foreach(XmlNode n in node.ChildNodes) {
				Effect effect = Effect.FromXmlNode(n);
				if(effect != null) {
					r.effects.Add(effect);
				} else {
					// A child is tried as a requirement only when it is not an effect; a node that
					// matches neither is dropped without notice.
					Requirement req = Requirement.FromXmlNode(n);
					if(req != null) {
						r.requirements.Add(req);
					}
				}
			}
			
			return r;
		}
		
		public bool CanHappen(ThingInTheWorld tw = null) {
			return requirements.All(r => r.Pass(tw));
		}
		
		public void Happen(ThingInTheWorld tw = null, Thing respondingThing = null) {
			foreach(var e in effects) {
				e.host = respondingThing;
				
				e.Do(tw);
			}
		}
	}
}
