/*
 * Random reordering and sampling of lists, drawn from UnityEngine.Random, so results follow its
 * seed.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Neighbor
{
	public static class ListUtils {
		public static List<T> Shuffle<T>(this IList<T> list) {
			// Each element gets one random sort key, and a new list is returned, leaving the input
			// unchanged.
			return list.OrderBy(x => UnityEngine.Random.value).ToList();
		}

		public static List<T> RandomSet<T>(IList<T> list, int count) {
			// A count above the list's size returns all elements shuffled, and zero or a negative
			// count returns an empty list.
			return Shuffle(list).Take(count).ToList();
		}

		static float RandomKey<T>(T x) { return  UnityEngine.Random.value; }
	}
}
