/*
 * Picks one sprite at random from the list at Start and shows it on this object's SpriteRenderer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenvaLix
{
    public class RandomizeSprite : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        public List<Sprite> sprites;

        public SpriteRenderer spriteRenderer
        {
            get
            {
                if (!_spriteRenderer) { _spriteRenderer = GetComponent<SpriteRenderer>(); }
                return _spriteRenderer;
            }
        }

        // Use this for initialization
        void Start()
        {
            // The integer Random.Range excludes its maximum, so any index from 0 to Count−1 can be
            // chosen. An empty list throws.
            spriteRenderer.sprite = sprites[Random.Range(0, sprites.Count)];
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
