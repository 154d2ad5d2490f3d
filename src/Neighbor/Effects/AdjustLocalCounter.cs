/*
 * Makes the same adjustment as the global counter effect, but to the counters of the
 * ThingInTheWorld passed to Do, so tw must be non-null.
 */
using UnityEngine;
using System;
using System.Xml;

namespace Neighbor.Effects {
	public class AdjustLocalCounter : Effect {
		private string name;
		private int counterAdjustment;
		
		public AdjustLocalCounter(XmlNode node) : base() {
			this.name = node.Attributes["name"].Value;
			this.counterAdjustment = Convert.ToInt32(node.Attributes["value"].Value);
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			tw.counters[name] += counterAdjustment;
		}
	}
}
