/*
 * In Start, moves the object one level up the hierarchy to its grandparent, or to the scene root
 * when the parent has no parent.
 */
using UnityEngine;

namespace FenvaLix
{
	public class UnparentOnStart : MonoBehaviour {

		void Start () {
	        transform.parent = transform.parent.parent;
		}

	}
}
