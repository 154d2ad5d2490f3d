/*
 * When run, adds a fixed integer to a named global counter; the integer is parsed from the value
 * attribute at load time, so a negative value lowers the counter.
 */
using UnityEngine;
using System;
using System.Xml;

namespace Neighbor.Effects {
	public class AdjustCounter : Effect {
		private string name;
		private int counterAdjustment;
		
		public AdjustCounter(XmlNode node) : base() {
			this.name = node.Attributes["name"].Value;
			this.counterAdjustment = Convert.ToInt32(node.Attributes["value"].Value);
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			AllTheThings.main.counters[name] += counterAdjustment;
		}
	}
}
