/*
 * Types for the Neighbor mini-game: gesture blend modes, gesture playback phases from in-clip
 * through main clip to out-clip, an IMagicCard contract with Start, Update and End, and mouse
 * cursor states.
 */
namespace Neighbor
{
    public enum GestureBlendMode
    {
        Off,
        Auto,
        Blend,
        BlendManual
    }

    public enum GestureState
    {
        Inactive,
        InClip,
        MainClipOnce,
        MainClipLoop,
        OutClip
    }

    public interface IMagicCard
    {
        void Update();
        void Start();
        void End();
    }

    public enum MouseCursorState
    {
        Hide,
        SystemCursor,
        GameCursor,
        Locked
    }
}
