/*
 * Calls Harvest on the CraterPlant component of the triggering object, so tw must carry that
 * component.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class Harvest : Effect {
		
		public Harvest(XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			tw.GetComponent<CraterPlant>().Harvest();
		}
	}
}
