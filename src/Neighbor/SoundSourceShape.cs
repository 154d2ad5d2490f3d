/*
 * Defines a listener-distance shape for Spatialized2DSound; this base reports 0. When selected in
 * the editor, it draws the owning sound's gizmos, looking on its own object first and then on its
 * parent.
 */
using UnityEngine;

namespace Neighbor
{
	public class SoundSourceShape : MonoBehaviour
	{
		public virtual float GetDistance(Vector3 p)
		{
			return 0f;
		}

		private void OnDrawGizmosSelected()
		{
			Spatialized2DSound spatialized2DSound = GetComponent<Spatialized2DSound>();
			if (spatialized2DSound == null && transform.parent != null)
			{
				spatialized2DSound = transform.parent.GetComponent<Spatialized2DSound>();
			}
			if (spatialized2DSound == null)
			{
				Debug.Log("Sound source shape without an attached or parent Spatialized2DSound: " + gameObject.name);
			}
			else
			{
				spatialized2DSound.OnDrawGizmosSelected();
			}
		}
	}
}
