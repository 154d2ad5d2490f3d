/*
 * Marks a trigger collider with the signed hunch amount that CharacterHunch reads.
 */
using UnityEngine;

namespace Neighbor
{
	public class CharacterHunchZone : MonoBehaviour
	{
		public float factor = 1;
	}
}
