/*
 * Holds a reference to a target GameObject and nothing more.
 */
using UnityEngine;

namespace FenvaLix
{
	public class InputRedirect : MonoBehaviour
	{
		public GameObject target;
	}
}
