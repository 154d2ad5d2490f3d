/*
 * Picks a frame from a name-sorted sprite list by how far the object has moved along x since
 * Start, mapping an offset of -range..range onto the first..last sprite.
 */
using UnityEngine.EventSystems;

using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix {
	public class RocketSprite : MonoBehaviour {
		private SpriteRenderer _spriteRenderer;
		public List<Sprite> sprites;
		public float range = 1;

		private Vector3 startPos;		

		
		public SpriteRenderer spriteRenderer {
			get {
				if (!_spriteRenderer) {
					_spriteRenderer = GetComponent<SpriteRenderer>();
				}
				return _spriteRenderer;
			}
		}
		
		void Start () {		
			sprites.Sort(
				(x, y) => x.name.CompareTo(y.name)
			);
			startPos = transform.position;
		}
		
		
		
		void Update () {
			float t = Mathf.InverseLerp(-range, range, (transform.position - startPos).x);
			// With 5 sprites and range 1, an offset of 0.5 gives t 0.75 and index 3.
			int index = Mathf.RoundToInt(Mathf.Lerp(0, sprites.Count - 1, t));
			spriteRenderer.sprite = sprites[index];
		}

		
	}
}
