/*
 * Handler interfaces for custom pointer events: click, down, grab, out, over, press and up. Each
 * callback receives an InputHandle. Because they extend IEventSystemHandler, Unity's ExecuteEvents
 * can find components that implement them on a GameObject and invoke them. Two further interfaces
 * signal entering and leaving a sub-scene.
 */
using UnityEngine.EventSystems;

namespace FenvaLix
{
    public interface ICustomPointerClickEvent : IEventSystemHandler
    {
        void OnPointerClicked(InputHandle handle);
    }

    public interface ICustomPointerDownEvent : IEventSystemHandler
    {
        void OnPointerDown(InputHandle handle);
    }

    public interface ICustomPointerGrabEvent : IEventSystemHandler
    {
        void OnStartGrab(InputHandle handle);
        void OnUpdateGrab(InputHandle handle);
        void OnEndGrab(InputHandle handle);
        /// <summary>
        /// The grab handler exposes this flag itself, so each implementer decides it rather than
        /// the caller.
        /// </summary>
        bool grabOnPressed { get; }
    }

    public interface ICustomPointerOutEvent : IEventSystemHandler
    {
        void OnPointerOut(InputHandle handle);
    }

    public interface ICustomPointerOverEvent : IEventSystemHandler
    {
        void OnPointerOver(InputHandle handle);
    }

    public interface ICustomPointerPressEvent : IEventSystemHandler
    {
        void OnPointerPressed(InputHandle handle);
    }

    public interface ICustomPointerUpEvent : IEventSystemHandler
    {
        void OnPointerUp(InputHandle handle);
    }

    /// <summary>
    /// These take no InputHandle: entering or leaving a sub-scene is a state change, not pointer
    /// input.
    /// </summary>
    public interface ISubSceneEnterHandler : IEventSystemHandler
    {
        void OnEnterState();
    }

    public interface ISubSceneExitHandler : IEventSystemHandler
    {
        void OnExitState();
    }
}
