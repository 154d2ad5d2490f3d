/*
 * Plays a list of sprites on the renderer at fps frames per second and loops. Start sorts the list
 * by sprite name, so frame order follows the names, not the inspector order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenvaLix
{
	public class SpriteAnimation : MonoBehaviour  {

		public SpriteRenderer spriteRenderer {
			get {
				if (!_spriteRenderer)
					_spriteRenderer = GetComponent<SpriteRenderer> ();
				return _spriteRenderer;
			}
		}

		private SpriteRenderer _spriteRenderer;

		public float fps = 30;

		public List<Sprite> sprites;

		internal int currentSpriteId = 0;
		private float frameTime {
			get {
				// fps 0 gives an infinite frame time, so the current frame is held.
				if (fps == 0)
					return Mathf.Infinity;
				return 1 / fps;
			}
		}

		private float lastFrameUpdateTime;

		// Use this for initialization
		void Start ()  {
			sprites.Sort ((Sprite x, Sprite y) => x.name.CompareTo (y.name));

			lastFrameUpdateTime = Time.time;

			UpdateSprite ();
		}

		// Update is called once per frame
		void Update ()  {
			if (Time.time - lastFrameUpdateTime > frameTime) {
	            // Advances by as many whole frame times as have passed, which keeps pace on slow
	            // frames. At fps 30, 0.09 s elapsed advances 2 frames and keeps the 0.023 s
	            // remainder.
	            var increment = Mathf.FloorToInt((Time.time - lastFrameUpdateTime) / frameTime);

	            // add multiples of frameTime
				lastFrameUpdateTime += frameTime * increment;
	            currentSpriteId = MathUtils.CircularModulo(currentSpriteId + increment , sprites.Count);

				UpdateSprite ();
			}
		}

		void UpdateSprite() {
	        spriteRenderer.sprite = sprites [currentSpriteId];
		}
	}
}
