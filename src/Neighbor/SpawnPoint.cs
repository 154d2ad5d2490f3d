/*
 * Spawns one thing at this object's position during Start: the thing named in thing if that is
 * set, otherwise a rarity-weighted pick from category.
 */
using UnityEngine;

namespace Neighbor
{
	public class SpawnPoint : MonoBehaviour
	{
		public string category;
		public string thing;

		void Start ()
		{
			Spawn ();
		}

		void Spawn ()
		{
			if (!string.IsNullOrEmpty (thing)) {
				AllTheThings.main.SpawnThing (thing, transform.position);
			} else {
				AllTheThings.main.SpawnThingFromCategory (category, transform.position);
			}
		}
	}
}
