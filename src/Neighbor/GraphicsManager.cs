/*
 * Holds the graphics settings. Each setting lives in a serialized field behind a property whose
 * setter stores the value and then fires that setting's event, so listeners reading the getter see
 * the new value.
 */
using UnityEngine;

namespace Neighbor
{
	// The graphics settings. Changing one fires its "<setting>-changed" event for the parts that apply it.
	public class GraphicsManager : MonoBehaviour
	{
		public enum Shadows { None, Coarse8, Medium8, Fine8, Coarse16, Medium16, Fine16 }
		public enum Clutter { None, Rare, Sparse, Dense }
		public enum Footprints { None, Few, Many }

		/// <summary>
		/// Set in Awake, so it is null until then, and if there are several managers the last one
		/// to wake wins.
		/// </summary>
		public static GraphicsManager main;

		/// <summary>
		/// Values changed here in the inspector, or at load, fire no event; only the properties
		/// below do.
		/// </summary>
		[SerializeField] Shadows shadowSetting = Shadows.Medium8;
		[SerializeField] Clutter clutterSetting = Clutter.Sparse;
		[SerializeField] Footprints footprintSetting = Footprints.Few;
		[SerializeField] bool projectorSetting = true;
		[SerializeField] bool reflectionSetting = true;

		/// <summary>
		/// The setter fires the event even when the new value equals the old one, so listeners must
		/// tolerate repeats.
		/// </summary>
		public Shadows shadows { get { return shadowSetting; } set { shadowSetting = value; EventManager.TriggerEvent("shadows-changed"); } }
		public Clutter clutter { get { return clutterSetting; } set { clutterSetting = value; EventManager.TriggerEvent("clutter-changed"); } }
		public Footprints footprints { get { return footprintSetting; } set { footprintSetting = value; EventManager.TriggerEvent("footprints-changed"); } }
		public bool projectors { get { return projectorSetting; } set { projectorSetting = value; EventManager.TriggerEvent("projectors-changed"); } }
		public bool reflections { get { return reflectionSetting; } set { reflectionSetting = value; EventManager.TriggerEvent("reflections-changed"); } }

		void Awake()
		{
			main = this;
		}
	}
}
