/*
 * Drives an on-screen control that fades in and out, highlights on focus, pulses on ping and
 * flashes on select, recoloring every renderer under it, inactive ones included. The cursor,
 * gamepad and select handlers only set timers and flags. Update then eases alpha toward
 * visibility, decays the ping and select timers, and rewrites material colors only while
 * updateColor is set. Visibility combines the visible flag with hiding during cursor lock and
 * marker lock. The same pass also widens the sibling trigger bounds and an optional "Aspect" child
 * by the inverse camera aspect. OnHidden, OnVisible and OnActionSelected go out through
 * SendMessage.
 */
using System;

using UnityEngine;

namespace Neighbor
{
	public class ScreenAction : MonoBehaviour
    {
        /// <summary>
        /// Eased form of alphaActual, written into every material's _Color alpha and _Alpha each
        /// time colors update.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public float alpha;

        [HideInInspector]
        [NonSerialized]
        public bool visible = true;

        public bool hideDuringDialog = true;
        public bool hideDuringCursorLock = true;
        public bool hideDuringMarkerLock = true;

        /// <summary>
        /// pingTime falls from 1 to 0 over one second; selectTime falls from 1 at four units per
        /// second, so a select flash lasts 0.25 s.
        /// </summary>
        protected float pingTime;
        protected float selectTime;

        /// <summary>
        /// alphaActual moves linearly toward alphaTarget at four units per second, so a full fade
        /// takes 0.25 s.
        /// </summary>
        protected float alphaActual;
        protected float alphaTarget;

        protected bool haveFocus;
        /// <summary>
        /// Lets OnGamepadFocus ping only on the first frame of a focus, not on every repeat call.
        /// </summary>
        protected bool hadFocusLastFrame;

        protected bool updateColor;

        protected ScreenTrigger trigger;
        protected Renderer[] renderers;
        protected Transform aspectTransform;
        protected Vector3 baseScale;

        public virtual void Hide()
        {
            visible = false;
        }

        public virtual void Show()
        {
            visible = true;
        }

        public virtual void Ping()
        {
            pingTime = 1;
        }

        public virtual void Focus()
        {
            haveFocus = updateColor = true;
        }

        public virtual void Defocus()
        {
            // Clearing pingTime stops the pulse and the scale animation immediately.
            pingTime = 0;
            haveFocus = false;
            updateColor = true;
        }

        public virtual void Select()
        {
            selectTime = 1;

            pingTime = 0;

            updateColor = true;

            SendMessage("OnActionSelected", SendMessageOptions.DontRequireReceiver);
        }

        public virtual void Awake()
        {
            // Support whole branches of gameObjects w/ this ScreenAction component
            renderers = GetComponentsInChildren<Renderer>(true);
            // May be null; every use below checks it.
            trigger = GetComponent<ScreenTrigger>();

            aspectTransform = transform.Find("Aspect");

            // Ping scaling multiplies this captured scale, so repeated pings do not compound.
            baseScale = transform.localScale;

            updateColor = true;
        }

        public virtual void Update()
        {
            // Recomputed every frame, so cursor lock or marker lock takes effect without anyone
            // calling Hide.
            alphaTarget = isVisible ? 1 : 0;

            // E.g. a 16:9 camera (aspect 1.778) gives 0.5625.
            float aspect = 1.0f / NeighborCamera.main.aspect;

            if (trigger != null)
            {
                trigger.enabled = isVisible;
            }

            // A fully hidden control drops focus.
            if (alphaActual == 0)
            {
                haveFocus = false;
            }

            if (selectTime > 0)
            {
                selectTime = Mathf.MoveTowards(selectTime, 0, Time.deltaTime * 4);

                // If we've started fading in/out, turn off selected style
                if (alphaActual > 0)
                {
                    updateColor = true;
                }
            }

            if (pingTime > 0)
            {
                pingTime = Mathf.MoveTowards(pingTime, 0, Time.deltaTime);

                transform.localScale = baseScale * Lerp.EaseOut(1.0f, 1.1f, pingTime, 0.5f, 0.5f);

                // If we've started fading in/out, turn off active style
                if (alphaActual > 0)
                {
                    updateColor = true;
                }
            }

            // The outer test skips controls that are fully hidden and staying hidden; the inner
            // test skips ones fully shown and staying shown. While a fade runs, OnVisible is sent
            // on every frame alphaActual is above zero, fading out included, and clears ping,
            // select and focus. OnHidden is sent on the frame alpha reaches zero, after which the
            // outer test stops further work.
            if (alphaActual != 0 || alphaTarget != 0)
            {
                if (alphaActual != 1 || alphaTarget != 1)
                {
                    updateColor = true;

                    alphaActual = Mathf.MoveTowards(alphaActual, alphaTarget, Time.deltaTime * 4);

                    alpha = Lerp.EaseInOut(0.0f, 1.0f, alphaActual);

                    // While fading, turn off selected and active styles
                    if (alphaActual == 0)
                    {
                        SendMessage("OnHidden", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        pingTime = 0;
                        selectTime = 0;
                        haveFocus = false;

                        SendMessage("OnVisible", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }

            // The base color is focus or primary, then it blends toward selected by selectTime,
            // then the ping pulse is applied on top.
            if (updateColor)
            {
                Color color;

                // Normal/focus/ping
                if (haveFocus)
                {
                    color = ColorTheme.focus;
                }
                else
                {
                    color = ColorTheme.primary;
                }

                if (selectTime > 0)
                {
                    color = Color.Lerp(color, ColorTheme.selected, selectTime);
                }
                
                if (pingTime > 0)
                {
                    color = AnimatePing(ColorTheme.focus, color, pingTime);
                }

                foreach (Renderer r in renderers)
                {
                    foreach (Material m in r.materials)
                    {
                        m.SetColor("_Color", ColorUtils.Alpha(color, alpha));
                        m.SetFloat("_Alpha", alpha);
                    }
                }

                // Reset so later frames skip the material loop until something changes.
                updateColor = false;
            }

            if (trigger != null)
            {
                // Overwrites any inspector min.x and max.x every frame; at aspect 0.5625 the
                // trigger spans x from -0.5625 to 0.5625.
                trigger.max.x = aspect;
                trigger.min.x = -aspect;
            }

            if (aspectTransform != null)
            {
                aspectTransform.localScale = new Vector3(aspect, 1, 1);
            }

            hadFocusLastFrame = haveFocus;
        }

        public bool isVisible
        {
            get
            {
                // Either lock hides the control regardless of visible.
                if (hideDuringCursorLock && InputManager.main.CurrentMouseState.CursorState == MouseCursorState.Locked)
                {
                    return false;
                }

                if (hideDuringMarkerLock && Marker.main != null && Marker.main.locked)
                {
                    return false;
                }

                return visible;
            }
        }

        /// <summary>
        /// The cosine term completes four cycles as v runs from 1 to 0 and scales b between 0.5 and
        /// 1. At v = 1, cos(8π) = 1 gives 1.0; at v = 0.125, cos(π) = -1 gives 0.5. Lerp.Linear
        /// supplies the blend weight.
        /// </summary>
        public static Color AnimatePing(Color a, Color b, float v)
        {
            return Color.Lerp(a, b * (0.5f + (Mathf.Cos(v * Mathf.PI * 8) * 0.5f + 0.5f) * 0.5f), Lerp.Linear(0, 1, v, 0.6f, 0.4f));
        }

        public virtual void OnCursorEnter()
        {
            // Entry is ignored while the button is held, and an already focused control does not
            // enter screen space twice, keeping Enter and Exit calls paired.
            if (!Cursor.main.buttonDown && !haveFocus)
            {
                Focus();
                Cursor.main.EnterScreenSpace();
            }
        }

        public virtual void OnCursorExit()
        {
            // Exits screen space only if this control had focus, matching the entry in
            // OnCursorEnter.
            if (haveFocus)
            {
                Defocus();
                Cursor.main.ExitScreenSpace();
            }
        }

        public virtual void OnCursorUpAsButton()
        {
            Select();
        }

        public virtual void OnGamepadFocus()
        {
            // Pings only when gamepad focus is new this frame.
            if (!hadFocusLastFrame)
            {
                Ping();
            }
            Focus();
        }

        public virtual void OnGamepadDefocus()
        {
            Defocus();
        }

        public virtual void OnGamepadSelect()
        {
            Select();
        }
    }
}
