/*
 * Forwards the trigger and cursor messages that reach this object's collider to another
 * GameObject, so a child collider can drive a parent's handlers.
 */
using UnityEngine;

namespace Neighbor
{
	public class ColliderProxy : MonoBehaviour
	{
		public GameObject parent;
		/// <summary>
		/// Appended to each message name, so one parent can tell several proxies apart; the suffix
		/// Door turns OnTriggerEnter into OnTriggerEnterDoor.
		/// </summary>
		public string messageSuffix = string.Empty;

		public void OnTriggerEnter (Collider other)
		{
			// DontRequireReceiver makes an unhandled message a no-op; parent must be assigned
			// before any message arrives.
			parent.SendMessage ("OnTriggerEnter" + messageSuffix, other, SendMessageOptions.DontRequireReceiver);
		}

		public void OnTriggerExit (Collider other)
		{
			parent.SendMessage ("OnTriggerExit" + messageSuffix, other, SendMessageOptions.DontRequireReceiver);
		}

		public void OnTriggerStay (Collider other)
		{
			parent.SendMessage ("OnTriggerStay" + messageSuffix, other, SendMessageOptions.DontRequireReceiver);
		}

		// messages from cursor click areas

		public void OnCursorEnter ()
		{
			// Cursor messages carry no argument, so null is passed.
			parent.SendMessage ("OnCursorEnter" + messageSuffix, null, SendMessageOptions.DontRequireReceiver);
		}

		public void OnCursorExit ()
		{
			parent.SendMessage ("OnCursorExit" + messageSuffix, null, SendMessageOptions.DontRequireReceiver);
		}

		public void OnCursorOver ()
		{
			parent.SendMessage ("OnCursorOver" + messageSuffix, null, SendMessageOptions.DontRequireReceiver);
		}

		public void OnCursorDrag ()
		{
			parent.SendMessage ("OnCursorDrag" + messageSuffix, null, SendMessageOptions.DontRequireReceiver);
		}

		public void OnCursorDown ()
		{
			parent.SendMessage ("OnCursorDown" + messageSuffix, null, SendMessageOptions.DontRequireReceiver);
		}

		public void OnCursorUp ()
		{
			parent.SendMessage ("OnCursorUp" + messageSuffix, null, SendMessageOptions.DontRequireReceiver);
		}

		public void OnCursorUpAsButton ()
		{
			parent.SendMessage ("OnCursorUpAsButton" + messageSuffix, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
