/*
 * Makes the same comparisons as the global counter requirement, but reads from the counters of the
 * ThingInTheWorld passed to Pass, so a non-null tw is needed.
 */
using UnityEngine;
using System;
using System.Xml;

namespace Neighbor.Requirements {
	public class RequireLocalCounter : Requirement {
		private enum Comparison {
			Exactly,
			GreaterThan,
			LessThan
		};
		
		private string name;
		private int value;
		
		private Comparison comparison;
		
		public RequireLocalCounter(XmlNode node) : base() {
			this.name = node.Attributes["name"].Value;
			
			// Precedence is exactly, then greaterThan, then lessThan; a node with none of them
			// tests for equality with 0.
			if(node.Attributes["exactly"] != null) {
				this.comparison = Comparison.Exactly;
				this.value = Convert.ToInt32(node.Attributes["exactly"].Value);
			} else if(node.Attributes["greaterThan"] != null) {
				this.comparison = Comparison.GreaterThan;
				this.value = Convert.ToInt32(node.Attributes["greaterThan"].Value);
			} else if(node.Attributes["lessThan"] != null) {
				this.comparison = Comparison.LessThan;
				this.value = Convert.ToInt32(node.Attributes["lessThan"].Value);
			}
		}
		
		public override bool Pass(ThingInTheWorld tw = null) {
			switch(comparison) {
				case Comparison.Exactly:
				return tw.counters[name] == value;
				
				case Comparison.GreaterThan:
				return tw.counters[name] > value;
				
				case Comparison.LessThan:
				// lessThan="2" passes for 1 and below, but not for 2.
				return tw.counters[name] < value;
				
				default:
				return false;
			}
		}
	}
}
