/*
 * Shared types for TextMesh Pro layout and rich-text parsing. Enums cover caret side, overflow
 * handling, masking, texture mapping and tag units. Small structs record per-page character ranges
 * and line metrics, sprite placement, and where tag names and values sit in the source text.
 * ITextElement exposes what a canvas rebuild needs from a text component: its shared material, a
 * Rebuild for a given CanvasUpdate stage, and an instance id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum CaretPosition
    {
        None,
        Left,
        Right
    }

    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,
        Completed
    }

    public interface ITextElement
    {
        Material sharedMaterial { get; }
        void Rebuild(CanvasUpdate update);
        int GetInstanceID();
    }

    public enum MaskingOffsetMode
    {
        Percentage,
        Pixel
    }

    public enum MaskingTypes
    {
        MaskOff,
        MaskHard,
        MaskSoft
    }

    /// <summary>
    /// Serializable so Unity can store the regular and italic typeface pair and show it in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }

    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    public struct TMP_SpriteInfo
    {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }

    public enum TMP_TextElementType
    {
        Character,
        Sprite
    }

    public struct TagAttribute
    {
        /// <summary>
        /// The attribute is kept as a span (start and length) in the parsed text plus a hash, so no
        /// substring is built.
        /// </summary>
        public int startIndex;
        public int length;
        public int hashCode;
    }

    public enum TagType
    {
        /// <summary>
        /// Values are powers of two, so they can be tested as bit flags; None is zero.
        /// </summary>
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4
    }

    public enum TagUnits
    {
        Pixels,
        FontUnits,
        Percentage
    }

    public enum TextOverflowModes
    {
        Overflow,
        Ellipsis,
        Masking,
        Truncate,
        ScrollRect,
        Page
    }

    public enum TextRenderFlags
    {
        /// <summary>
        /// Render sets all eight low bits, and DontRender clears them.
        /// </summary>
        DontRender = 0,
        Render = 255
    }

    public enum TextureMappingOptions
    {
        Character,
        Line,
        Paragraph,
        MatchAspect
    }

    public struct XML_TagAttribute
    {
        /// <summary>
        /// Names and values are stored as hashes and index spans into the source text, so no
        /// strings are allocated while parsing.
        /// </summary>
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }
}
