/*
 * Pairs a world camera with a generated orthographic overlay camera that draws the Screen layer on
 * top in 0–1 coordinates. Before each render it updates every active ScreenElement against the
 * world camera. Awake builds the overlay on a new object, and LateUpdate, OnEnable and OnDisable
 * keep its enabled state in step. OnPreCull re-syncs depth and viewport rect, then runs
 * UpdateElements. The static main points at the layer on NeighborCamera.main, or at whichever
 * layer gets there first when main is unset; current is the layer being rendered.
 */
using System;

using UnityEngine;

namespace Neighbor
{
    public class ScreenLayer : MonoBehaviour
    {
        public static ScreenLayer main;
        public static ScreenLayer current;

        [NonSerialized]
        [HideInInspector]
        public Camera screenCamera;

        public void Awake()
        {
            GameObject go = SceneUtils.CreateGameObject(gameObject.scene, "Screen" + gameObject.name);

            // Centered at (0.5, 0.5) with orthographic size 0.5 and aspect 1, the camera sees x
            // and y from 0 to 1, matching the viewport coordinates elements are placed at; near 0
            // and far 1 bound z.
            go.transform.position = new Vector3(0.5f, 0.5f);
            go.transform.forward = Vector3.forward;

            screenCamera = go.AddComponent<Camera>();
            screenCamera.cullingMask = 1 << LayerNames.Screen;
            // Clearing depth only keeps the world image underneath the overlay.
            screenCamera.clearFlags = CameraClearFlags.Depth;
            screenCamera.backgroundColor = Color.black;
            screenCamera.orthographic = true;
            screenCamera.orthographicSize = 0.5f;
            screenCamera.nearClipPlane = 0;
            screenCamera.farClipPlane = 1.0f;
            screenCamera.aspect = 1.0f;
            // Sits 0.1 above the world camera so the overlay draws after it.
            screenCamera.depth = GetComponent<Camera>().depth + 0.1f;
            screenCamera.renderingPath = GetComponent<Camera>().renderingPath;

            go.AddComponent<GUILayer>();

            // Prefers the layer on the main camera; otherwise the first layer to run claims main.
            if (NeighborCamera.main == GetComponent<Camera>() || main == null)
            {
                main = this;
            }
        }

        private void Start()
        {
            EventManager.AddEventListener("blackout-black", delegate { Blackout(Color.black); });
        }

        public void LateUpdate()
        {
            screenCamera.enabled = GetComponent<Camera>().enabled;

            if (NeighborCamera.main == GetComponent<Camera>() || main == null)
            {
                main = this;
            }
        }

        public void OnEnable()
        {
            if (screenCamera != null && GetComponent<Camera>().enabled)
            {
                screenCamera.enabled = true;
            }

            if (NeighborCamera.main == GetComponent<Camera>())
            {
                main = this;
            }
        }

        public void OnDisable()
        {
            if (screenCamera != null)
            {
                screenCamera.enabled = false;
            }
        }

        public void OnPreCull()
        {
            // Set before the update so element code can see which layer is rendering.
            current = this;

            UpdateElements(true);
        }

        public void UpdateElements(bool render = false)
        {
            screenCamera.depth = GetComponent<Camera>().depth + 0.1f;
            // Copying the rect keeps the overlay over the same part of the screen as a
            // partial-viewport world camera.
            screenCamera.rect = GetComponent<Camera>().rect;

            // Update elements towards our camera
            foreach (ScreenElement el in ScreenManager.main.GetActiveElements())
            {
                // Make sure our layer is in the cull mask of ScreenLayer.screenCamera
                // So... we can render off screen if we want, if we bind a custom camera, assign the layer, etc
                int layer = 1 << el.gameObject.layer;
                // Only elements whose GameObject layer bit is in the overlay's cull mask are
                // updated; with the default mask, only Screen-layer elements are.
                if ((layer & screenCamera.cullingMask) != 0)
                {
                    el.UpdateLayer(this, render);
                }
            }
        }
    
        public void Blackout(Color color)
        {
            screenCamera.backgroundColor = color;
            // Clearing to a solid color hides the world camera's image until EndBlackout restores
            // depth clearing.
            screenCamera.clearFlags = CameraClearFlags.Color;
        }

        public void EndBlackout()
        {
            screenCamera.clearFlags = CameraClearFlags.Depth;
        }
    }
}
