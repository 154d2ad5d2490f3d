/*
 * Draws a gizmo line ten units long along this object's right axis.
 */
using UnityEngine;

namespace FenvaLix
{
	public class ShadowTarget : MonoBehaviour
	{
		float l = 5;
		void OnDrawGizmos()
		{
			Gizmos.DrawLine(transform.position - transform.right * l, transform.position + transform.right * l);
		}
	}
}
