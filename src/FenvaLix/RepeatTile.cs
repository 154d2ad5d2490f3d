/*
 * Each frame, snaps this tile onto a grid of stepSize cells around the main camera, shifted by the
 * parent's position modulo one step, so a few tiles can follow the camera and repeat.
 */
using UnityEngine;

namespace FenvaLix
{
    public class RepeatTile : MonoBehaviour
    {
        public Vector2 stepSize = Vector2.one;
        public bool tileX = true;
        public bool tileY = true;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void LateUpdate()
        {
            Vector3 pos = transform.position;
            if (tileX)
            {
                // For example, with step 10, camera x 23 rounds to 20, and parent x 7 gives
                // Repeat(12,10) − 5 = −3, so the tile goes to x 17.
                pos.x = RoundToStepSize(Game.mainCamera.transform.position.x, stepSize.x) + Mathf.Repeat(transform.parent.position.x + stepSize.x / 2, stepSize.x) - stepSize.x / 2;
            }
            if (tileY)
            {
                pos.y = RoundToStepSize(Game.mainCamera.transform.position.y, stepSize.y) + Mathf.Repeat(transform.parent.position.y + stepSize.y / 2, stepSize.y) - stepSize.y / 2;
            }
            transform.position = pos;
        }

        /// <summary>
        /// Returns the multiple of stepSize nearest to value.
        /// </summary>
        private float RoundToStepSize(float value, float stepSize)
        {
            return Mathf.Round(value / stepSize) * stepSize;
        }
    }
}
