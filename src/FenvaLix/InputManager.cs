/*
 * Keeps one InputHandle object per active input, keyed by touch finger ID or -1 for the mouse, and
 * offers the newest of them through static accessors. Each Update creates a handle child for every
 * current touch. With the mouse enabled, it also creates one for the mouse while no finger is
 * down. The dictionary and ID list change only through AddInputHandle and RemoveInputHandle.
 * Raycast turns a ray into the object that input should reach.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix
{
    public class InputManager : MonoBehaviour
    {
        public enum RaycastMode
        {
            Raycast2D,
            Raycast3D
        }

        /// <summary>
        /// Set in Start, so until then firstInput, IsPressed and worldPos return null, false and
        /// zero.
        /// </summary>
        public static InputManager instance;

        public bool ignorePressedGrab;
        public RaycastMode raycastMode;
        /// <summary>
        /// Holds IDs in the order they were added; its last entry is firstInput.
        /// </summary>
        internal List<int> inputHandleIds = new List<int>();
        Dictionary<int, InputHandle> inputHandles = new Dictionary<int, InputHandle>();

        public static Plane inputPlane { get; private set; }

        public InputHandle GetInputHandle(int fingerId)
        {
            // The dictionary indexer throws KeyNotFoundException for an ID with no handle.
            return inputHandles[fingerId];
        }

        public bool useMouse = true;

        public static bool IsPressed
        {
            get { return firstInput ? firstInput.IsPressed() : false; }
        }

        public static Vector3 worldPos
        {
            get { return firstInput ? firstInput.position : Vector3.zero; }
        }

        public static InputHandle firstInput
        {
            get
            {
                // Returns the handle added last, not the earliest: with fingers 0 then 3 down, it
                // is finger 3's.
                if (!instance || instance.inputHandleIds.Count == 0)
                    return null;
                return instance.inputHandles[instance.inputHandleIds[instance.inputHandleIds.Count - 1]];
            }
        }

        void Start()
        {
            instance = this;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            // Outlines the orthographic view size around this object in its local space: size 5
            // and aspect 1.6 give a rect from (-8,-5) to (8,5).
            float height = Game.mainCamera.orthographicSize;
            float width = Game.mainCamera.orthographicSize * Game.mainCamera.aspect;
            Rect rect = new Rect(-width, -height, width * 2, height * 2);
            DebugExtension.DrawRect(rect, Color.white * 0.9f);
        }

        private void Update()
        {
            // Rebuilt every frame through the world origin with this object's current forward as
            // its normal, so turning the object turns the plane.
            inputPlane = new Plane(transform.forward, new Vector3(0, 0, 0));

            for (int i = 0; i < Input.touchCount; i++)
            {
                var t = Input.GetTouch(i);
                EnsureInput(t.fingerId);
            }

            if (useMouse)
                if (Input.mousePresent)
                {
                    // The mouse uses ID -1 and is only wanted while there are no touches; once a
                    // finger is down, its handle is asked to DestroySelf.
                    if (Input.touchCount == 0)
                        EnsureInput(-1);
                    else
                        EnsureNoInput(-1);
                }
        }

        void EnsureNoInput(int id)
        {
            for (int i = 0; i < inputHandleIds.Count; i++)
            {
                if (inputHandleIds[i] == id)
                    inputHandles[inputHandleIds[i]].DestroySelf();
            }
        }

        void EnsureInput(int id)
        {
            // An ID already registered gets no second handle.
            if (inputHandles.ContainsKey(id))
                return;

            var go = new GameObject("Input Handle");
            go.transform.SetParent(transform);
            var handle = go.AddComponent<InputHandle>();
            handle.inputId = id;
        }

        public void AddInputHandle(InputHandle handle)
        {
            inputHandleIds.Add(handle.inputId);
            // Dictionary.Add throws ArgumentException if the ID is already present.
            inputHandles.Add(handle.inputId, handle);
        }

        public void RemoveInputHandle(InputHandle handle)
        {
            inputHandleIds.Remove(handle.inputId);
            inputHandles.Remove(handle.inputId);
        }

        public GameObject Raycast(Ray ray)
        {
            switch (raycastMode)
            {
                case RaycastMode.Raycast2D:
                    var raycast = Physics2D.Raycast(ray.origin, ray.direction);
                    if (raycast.collider)
                    {
                        GameObject g;
                        // A hit is reported as the attached rigidbody's object when there is one,
                        // so a collider on a child of a body returns the body. An InputRedirect on
                        // that object then swaps in its target.
                        if (raycast.collider.attachedRigidbody)
                            g = raycast.collider.attachedRigidbody.gameObject;
                        else
                            g = raycast.collider.gameObject;
                        var redirect = g.GetComponent<InputRedirect>();
                        if (redirect)
                            return redirect.target;
                        return g;
                    }

                    break;
                case RaycastMode.Raycast3D:
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        GameObject g;
                        if (hit.collider.attachedRigidbody)
                            g = hit.collider.attachedRigidbody.gameObject;
                        else
                            g = hit.collider.gameObject;
                        var redirect = g.GetComponent<InputRedirect>();
                        if (redirect)
                            return redirect.target;
                        return g;
                    }

                    break;
            }

            // No hit, in either mode, gives null.
            return null;
        }

		public void ReleaseAll()
		{
			for (int i = 0; i < inputHandleIds.Count; i++)
			{
				// Handles are released in the order their IDs were added.
				inputHandles[inputHandleIds[i]].Release();	
			}
		}
    }
}
