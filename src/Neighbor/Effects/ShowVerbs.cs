/*
 * Parses each child node into a Verb at load time and, when run, shows those verbs as title-card
 * options bound to the triggering object.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class ShowVerbs : Effect {
		private System.Collections.Generic.List<Verb> verbs = new System.Collections.Generic.List<Verb>();
		
		public ShowVerbs(System.Xml.XmlNode node) : base() {
			foreach(XmlNode containedNode in node.ChildNodes) {
				verbs.Add(Verb.FromXmlNode(containedNode));
			}
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			MagicTitleCard.main.ShowOptions(Verb.VerbsToOptions(verbs, tw, true), true, 0);
		}
	}
}
