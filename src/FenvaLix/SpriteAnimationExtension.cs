/*
 * Mirrors the current frame index of a SpriteAnimation onto its own name-sorted sprite list,
 * setting the sprite only when that index changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix {
	public class SpriteAnimationExtension : MonoBehaviour {
		public SpriteAnimation source;
		
		private SpriteRenderer _spriteRenderer;
		public List<Sprite> sprites;
		private int currentSpriteId;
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
	
			// Shows frame 0 at once; Update then follows the source whenever its index differs.
			UpdateSprite();
		}
		
		void Update () {
			if (currentSpriteId != source.currentSpriteId) {
				currentSpriteId = source.currentSpriteId;
				UpdateSprite();
			}
		}

		void UpdateSprite () {
			spriteRenderer.sprite = sprites[currentSpriteId];
		}
		
	}
}
