/*
 * Add places a mark at the given pose. Until the list holds footprintsPerBlock marks it
 * instantiates a new one under this object; after that it moves the front (oldest) mark to the new
 * pose and appends it. Reset destroys every mark.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Neighbor
{
	// A pool of footprint marks: up to footprintsPerBlock stay on the ground, the oldest reused first.
	public class Footprints : MonoBehaviour
	{
		public GameObject footprintPrefab;
		public int footprintsPerBlock = 64;

		protected List<GameObject> prints = new List<GameObject>();

		public void Add(Vector3 position, Quaternion rotation)
		{
			// A zero or negative cap means no marks at all. Past this check, an empty list would
			// reach prints[0] and throw.
			if (footprintsPerBlock <= 0)
			{
				return;
			}
			GameObject print;
			if (prints.Count < footprintsPerBlock)
			{
				print = Instantiate(footprintPrefab, position, rotation);
				print.transform.parent = transform;
			}
			else
			{
				// The front is always the oldest mark, because every placed or reused mark is
				// appended at the end.
				print = prints[0];
				prints.RemoveAt(0);
				print.transform.position = position;
				print.transform.rotation = rotation;
			}
			prints.Add(print);
		}

		public void Reset()
		{
			foreach (GameObject print in prints)
			{
				Destroy(print);
			}
			prints.Clear();
		}
	}
}
