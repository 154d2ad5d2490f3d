// Plain stand-in of the Standard Assets image effects: BloomOptimized keeps its settings; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour
    {
        public float intensity = 0.75f;
    }
}
