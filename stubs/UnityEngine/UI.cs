// Plain stand-in of the engine's UI: graphics and buttons as data (nothing is drawn), canvas groups,
// UnityEvent, ExecuteEvents; a click or touch on screen reaches the topmost button under it.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        // Alpha, raycast and interaction as the groups above a UI object combine them.
        internal static (float alpha, bool raycast, bool interact) Combined(Transform t)
        {
            float alpha = 1;
            bool raycast = true, interact = true;
            for (; t != null; t = t.parentT)
                foreach (CanvasGroup g in t.go.components.OfType<CanvasGroup>())
                {
                    alpha *= g.alpha;
                    raycast &= g.blocksRaycasts;
                    interact &= g.interactable;
                    if (g.ignoreParentGroups) return (alpha, raycast, interact);
                }
            return (alpha, raycast, interact);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData { }

    public abstract class UIBehaviour : MonoBehaviour { }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            T[] handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Length > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return go != null && go.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // The pointer went up over the graphic it went down on: the topmost visible one that takes raycasts.
        internal static void Pointer()
        {
            if (Input.GetMouseButtonDown(0)) pressed = Under(Input.mousePosition);
            if (!Input.GetMouseButtonUp(0)) return;
            Graphic target = Under(Input.mousePosition);
            // A click needs the press and the release on the same graphic; Unity compares the
            // object that handles the click, so pressing one child graphic of a button and
            // releasing on another still clicks in Unity but not here.
            Button button = target != null && target == pressed ? target.GetComponentInParent<Button>() : null;
            pressed = null;
            if (button != null && button.isActiveAndEnabled && button.interactable && CanvasGroup.Combined(button.transform).interact)
                button.onClick.Invoke();
        }

        static Graphic pressed;

        static Graphic Under(Vector2 point)
        {
            Graphic top = null;
            // The topmost graphic is simply the last match found while walking the root objects
            // and their children, not Unity's order by canvas sorting and draw depth.
            foreach (GameObject root in World.LiveObjects().Where(g => g.transform.parentT == null))
                foreach (Graphic g in root.GetComponentsInChildren<Graphic>())
                    if (g.enabled && g.raycastTarget && CanvasGroup.Combined(g.transform).raycast && g.rectTransform.ScreenRect().Contains(point))
                        top = g;
            return top;
        }
    }
}
