/*
 * Sets the sprite's alpha every frame from sourceTransform's world y: 0 at or below minPos, 1 at
 * or above maxPos, and linear in between. For example, minPos 0, maxPos 1 and y 0.25 give alpha
 * 0.25.
 */
using UnityEngine;

namespace FenvaLix
{
	public class FadeByPosition : MonoBehaviour {

		public SpriteRenderer rend
		{
			get
			{
				if (!_rend)
				{
					_rend = GetComponent<SpriteRenderer>();
				}
				return _rend;
			}
		}

		SpriteRenderer _rend;

		public float minPos;
		public float maxPos = 1;

		public Transform sourceTransform;

		void OnEnable () {
			UpdateAlpha ();
		}

		void Start () {
			UpdateAlpha ();
		}
		
		// Update is called once per frame
		void Update () {
			UpdateAlpha ();
		}

		void UpdateAlpha() {
			var c = rend.color;
			c.a = Mathf.InverseLerp (minPos, maxPos, sourceTransform.position.y);
			rend.color = c;
		}
	}
}
