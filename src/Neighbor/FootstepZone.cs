/*
 * Switches the given footstep set by name when a collider tagged Player enters or leaves this
 * trigger, using the entry name on enter and the exit name on exit.
 */
using UnityEngine;

namespace Neighbor
{
	public class FootstepZone : MonoBehaviour
	{
		public string enterZoneName;

		public string exitZoneName;

		public CharacterFootsteps footstepsComponent;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.tag == "Player")
			{
				footstepsComponent.SetFootstepCollectionByName(enterZoneName);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.tag == "Player")
			{
				footstepsComponent.SetFootstepCollectionByName(exitZoneName);
			}
		}
	}
}
