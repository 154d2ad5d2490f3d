/*
 * Destroys its GameObject once the tracked rigidbody's circle has stayed horizontally outside the
 * main camera's view for waitTime seconds. The timer resets whenever any part of the circle comes
 * back into view.
 */
using UnityEngine;

namespace FenvaLix
{
    public class DeleteIfOffscreen : MonoBehaviour
    {
        public Rigidbody2D checkObj;

        void Start()
        {
            if (checkObj == null)
            {
                // Falls back to a rigidbody on this object when none is assigned.
                checkObj = GetComponent<Rigidbody2D>();
            }
        }

        public float waitTime = 2f;

        private float offScreenTime;

        // Update is called once per frame
        void Update()
        {
            bool onScreen = IsOnScreen();
            if (!onScreen)
            {
                offScreenTime += Time.deltaTime;
                if (offScreenTime >= waitTime)
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                offScreenTime = 0;
            }
        }

        bool IsOnScreen()
        {
            // Needs a CircleCollider2D on checkObj. The radius is scaled by the x lossy scale
            // only.
            float radius = checkObj.GetComponent<CircleCollider2D>().radius * checkObj.transform.lossyScale.x;
            Vector3 left = Game.mainCamera.WorldToViewportPoint(checkObj.transform.position + Vector3.left * radius);
            Vector3 right = Game.mainCamera.WorldToViewportPoint(checkObj.transform.position + Vector3.right * radius);
            // Viewport x runs from 0 to 1, so this is true while any horizontal part of the circle
            // overlaps the view. Vertical position is not checked.
            return right.x > 0 && left.x < 1;
        }
    }
}
