/*
 * Moves this sprite around target on an ellipse with a vertical sine bob. It shrinks the sprite
 * and sorts it behind target on the upper half of the path to suggest depth, while spinning it on
 * its own axis.
 */
using UnityEngine;

namespace FenvaLix
{
    public class Orbit : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;

        public SpriteRenderer spriteRenderer
        {
            get
            {
                if (!_spriteRenderer) { _spriteRenderer = GetComponent<SpriteRenderer>(); }
                return _spriteRenderer;
            }
        }


        public Transform target;

        private float angle;

        public Vector2 ellipseRadius = Vector2.one;
        public float rotationSpeed = 180f * 4f;
        public int sortOffset = 1;

        private float verticalSineAngle;
        public float verticalWaveFrequency = 1f;
        public float verticalAmplitude = 0.2f;

        // Use this for initialization
        void Start()
        {
            var diff = transform.position - target.position;
            // The starting angle comes from the placed offset, so the orbit begins where the
            // object sits.
            angle = Mathf.Atan2(diff.y, diff.x);

            // A random spin start gives each orbiter a different look.
            transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));

            verticalSineAngle = UnityEngine.Random.Range(0, 2f * Mathf.PI);
        }

        // Update is called once per frame
        void Update()
        {
            verticalSineAngle += verticalWaveFrequency * Time.deltaTime * Mathf.PI * 2f;

            // rotationSpeed is in degrees per second. The default of 720 gives two laps per
            // second.
            angle += Mathf.Deg2Rad * rotationSpeed * Time.deltaTime;
            Vector3 offset = new Vector3(ellipseRadius.x * Mathf.Cos(angle), ellipseRadius.y * Mathf.Sin(angle), 0);
            Vector3 verticalOffset = Mathf.Sin(verticalSineAngle) * Vector3.up * verticalAmplitude;

            // Scale is 1 at the bottom of the ellipse and 0.5 at the top. The bob does not affect
            // it.
            transform.localScale = Vector3.one * Mathf.Lerp(0.5f, 1f, Mathf.InverseLerp(ellipseRadius.y, -ellipseRadius.y, offset.y));
            transform.position = target.position + offset + verticalOffset;
            // Below target the sprite sorts sortOffset in front, and above it sorts behind.
            // Mathf.Sign(0) is 1, so the exact middle counts as in front. Target needs a
            // SpriteRenderer.
            spriteRenderer.sortingOrder = target.GetComponent<SpriteRenderer>().sortingOrder + ((int)Mathf.Sign(-offset.y)) * sortOffset;
            // Self-spin of 300 degrees per second, added to the random start.
            transform.rotation = transform.rotation * Quaternion.Euler(0, 0, Time.deltaTime * 300);
        }
    }
}
