/*
 * Places the object at the source position with x snapped to steps of loopWidth divided by the
 * sprite count. It then picks a sprite from where that x falls within a span that repeats every
 * loopWidth, so the sprite animates with horizontal movement. Start sorts the sprites by name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenvaLix
{
	public class SpriteFromPosition : MonoBehaviour {

	    public SpriteRenderer spriteRenderer
	    {
	        get
	        {
	            if (!_spriteRenderer)
	            {
	                _spriteRenderer = GetComponent<SpriteRenderer>();
	            }
	            return _spriteRenderer;
	        }
	    }

	    private SpriteRenderer _spriteRenderer;

	    public Transform source;

	    public float loopWidth = 1;

	    public List<Sprite> sprites;

		// Use this for initialization
		void Start () {
	        sprites.Sort((Sprite x, Sprite y) => x.name.CompareTo(y.name));
		}
		
		void LateUpdate () {
	        Vector3 tempPos = source.position;

	        // With 4 sprites and loopWidth 1, x snaps to multiples of 0.25. An x of 1.5 wraps to
	        // 0.5 of the loop and picks index round(0.5·3) = 2.
	        var xSnap = sprites.Count / loopWidth;
	        tempPos.x = Mathf.Round(tempPos.x * xSnap) / xSnap;

	        transform.position = tempPos;

	        var loopPos = Mathf.Repeat(transform.position.x, loopWidth) / loopWidth;
	        int i = Mathf.RoundToInt(Mathf.Lerp(0, sprites.Count - 1, loopPos));
	        spriteRenderer.sprite = sprites[i];
		}
	}
}
