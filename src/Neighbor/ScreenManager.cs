/*
 * Keeps the registry of ScreenElements and ScreenTriggers and hands out cached arrays of the
 * active ones. Each array is rebuilt only after its dirty flag is set by registration, removal, or
 * a component's enable or disable. Active triggers are sorted by ascending z, so Raycast returns
 * the lowest-z trigger that contains the point. Awake claims the static main if it is free and
 * makes sure the scene has a ScreenLayer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Neighbor
{
	/// <summary>
	/// Result of Raycast; on a miss, trigger stays null.
	/// </summary>
	public class ScreenHit
	{
		public Vector3 position;

		public ScreenTrigger trigger;
	}

    public class ScreenManager : MonoBehaviour
    {
		public static ScreenManager main;

        public void Awake()
        {
            // The first instance keeps main; later ones still build their own lists, but elements
            // and triggers register only through main.
            if (!main)
            {
                main = this;
            }

            markUpdateElements = true;
            markUpdateTriggers = true;

            elements = new List<ScreenElement>();

            triggers = new List<ScreenTrigger>();

            elementsActive = new ScreenElement[0];
            triggersActive = new ScreenTrigger[0];

            InstallDefaultScreenLayer();
        }

        public ScreenElement[] GetActiveElements()
        {
            // The cached array is returned as is until something marks it dirty, so enable and
            // disable hooks must set the flag for changes to show.
            if (markUpdateElements)
            {
                List<ScreenElement> elements = new List<ScreenElement>();

                foreach (ScreenElement el in this.elements)
                {
                    if (el.gameObject.activeInHierarchy && el.enabled)
                    {
                        elements.Add(el);
                    }
                }

                elementsActive = elements.ToArray();

                markUpdateElements = false;

                // Counts rebuilds for the ScreenDebug readout.
                debugElementUpdates++;
            }

            return elementsActive;
        }

        public ScreenTrigger[] GetActiveTriggers()
        {
            if (markUpdateTriggers)
            {
                List<ScreenTrigger> triggers = new List<ScreenTrigger>();

                foreach (ScreenTrigger trigger in this.triggers)
                {
                    if (trigger.gameObject.activeInHierarchy && trigger.enabled)
                    {
                        triggers.Add(trigger);
                    }
                }

                // Uses ScreenTrigger.CompareTo, which sorts by ascending world z.
                triggers.Sort();

                triggersActive = triggers.ToArray();

                markUpdateTriggers = false;

                debugTriggerUpdates++;
            }

            return triggersActive;
        }

        public void RegisterElement(ScreenElement el)
        {
            // Registering twice adds the element twice, and one Unregister removes only one copy.
            elements.Add(el);

            markUpdateElements = true;
        }

        public void UnregisterElement(ScreenElement el)
        {
            elements.Remove(el);

            markUpdateElements = true;
        }

        public void RegisterTrigger(ScreenTrigger trig)
        {
            triggers.Add(trig);

            markUpdateTriggers = true;
        }

        public void UnregisterTrigger(ScreenTrigger trig)
        {
            triggers.Remove(trig);

            markUpdateTriggers = true;
        }

        public void InstallDefaultScreenLayer()
        {
            ScreenLayer screenLayer = (ScreenLayer)FindObjectOfType(typeof(ScreenLayer));
            // Installs a layer only when none exists anywhere in the scene, adding it to the main
            // camera after removing that camera's GUILayer.
            if (screenLayer == null)
            {
                GameObject installOn = NeighborCamera.main.gameObject;

                GUILayer gui = installOn.GetComponent<GUILayer>();
                if (gui != null)
                {
                    Destroy(gui);
                }

                installOn.AddComponent<ScreenLayer>();
            }
        }

        /// <summary>
        /// Checks main's triggers rather than this instance's and stops at the first hit in sorted
        /// order; hit is never null, even on a miss.
        /// </summary>
        public bool Raycast(Vector2 position, out ScreenHit hit)
		{
			hit = new ScreenHit();

			foreach (ScreenTrigger trigger in main.GetActiveTriggers())
			{
                if (trigger.Intersects(position))
				{
					hit.position = position;

					hit.trigger = trigger;

					return true;
				}
			}

			return false;
		}

        [NonSerialized]
        [HideInInspector]
        public bool markUpdateElements;
        [NonSerialized]
        [HideInInspector]
        public bool markUpdateTriggers;

        [NonSerialized]
        [HideInInspector]
        public List<ScreenElement> elements;

        [NonSerialized]
        [HideInInspector]
        public List<ScreenTrigger> triggers;

        protected ScreenElement[] elementsActive;
        protected ScreenTrigger[] triggersActive;

        [NonSerialized]
        [HideInInspector]
        public int debugElementUpdates;
        [NonSerialized]
        [HideInInspector]
        public int debugTriggerUpdates;
    }
}
