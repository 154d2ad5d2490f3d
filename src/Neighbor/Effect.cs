/*
 * Base type for scripted effects. FromXmlNode maps an XML element name to the matching Effects
 * subclass, and that subclass reads its own attributes in its constructor; Do later carries the
 * effect out, optionally against a ThingInTheWorld. An unknown element name yields null rather
 * than an error, and Response.FromXmlNode relies on that to try the node as a Requirement instead.
 * Response.Happen assigns host just before each Do call.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor {
	public class Effect {
		/// <summary>
		/// Holds the thing currently responding, as passed to Response.Happen; it may be null.
		/// </summary>
		public Thing host;
		
		public static Effect FromXmlNode(XmlNode node) {
			switch(node.Name) {
				case "dwellerTake":
				return new Effects.DwellerTakeThing(node);
				
				case "destroyThing":
				return new Effects.DestroyThing(node);
				
				case "createThing":
				return new Effects.CreateThing(node);
				
				case "dwellerLoseThing":
				return new Effects.DwellerLoseThing(node);
				
				case "text":
				return new Effects.ShowText(node);
				
				case "randomText":
				return new Effects.ShowRandomText(node);
				
				case "setFlag":
				return new Effects.SetFlag(node);
				
				case "adjustCounter":
				return new Effects.AdjustCounter(node);
				
				case "setLocalFlag":
				return new Effects.SetLocalFlag(node);
				
				case "adjustLocalCounter":
				return new Effects.AdjustLocalCounter(node);
				
				case "showRandomResponseOptions":
				return new Effects.ShowRandomResponseOptions(node);
				
				case "showContainerOptions":
				return new Effects.ShowContainerOptions(node);
				
				case "gameOver":
				return new Effects.GameOver(node);
				
				case "digForTreasure":
				return new Effects.DigForTreasure(node);
				
				case "meditate":
				return new Effects.Meditate(node);
				
				case "showOfferingOptions":
				return new Effects.ShowOfferingOptions(node);
				
				case "showTrunkOptions":
				return new Effects.ShowTrunkOptions(node);

				case "blocking":
				return new Effects.DoBlocking(node);

				case "sound":
				return new Effects.PlaySound(node);

				case "harvest":
				return new Effects.Harvest(node);

				case "showVerbs":
				return new Effects.ShowVerbs(node);
				
				case "showSamSomething":
				return new Effects.ShowSamSomething(node);
				
				case "triggerResponse":
				return new Effects.TriggerResponse(node);
				
				case "samGivesGift":
				return new Effects.SamGivesGift(node);
				
				case "createBurialMarker":
				return new Effects.CreateBurialMarker(node);
				
				default:
				return null;
			}
		}
		
		/// <summary>
		/// The base does nothing. tw is null when the effect runs without a world object, and
		/// subclasses differ on whether they accept that.
		/// </summary>
		public virtual void Do(ThingInTheWorld tw = null) { }
	}
}
