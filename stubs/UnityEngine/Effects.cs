// Plain stand-in of the engine's particle systems (emission settings as data; nothing is emitted),
// audio settings and layer names.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool emitting = true;
        float rate = 10;

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { constantMax = constant; }
            public float constantMax { get; }
        }

        // A view of the system's emission settings: writes go to the system, as the engine's module does.
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
            public MinMaxCurve rate { get { return new MinMaxCurve(system.rate); } set { system.rate = value.constantMax; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
    }

    public struct AudioConfiguration
    {
        public int numRealVoices;
    }

    public sealed class AudioSettings
    {
        static AudioConfiguration config = new AudioConfiguration { numRealVoices = 32 };
        public static AudioConfiguration GetConfiguration() { return config; }
        public static bool Reset(AudioConfiguration configuration) { config = configuration; return true; }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName) { return System.Array.IndexOf(builtIn, layerName); }
    }
}
