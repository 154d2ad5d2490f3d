// The build's scene list, in build order: "Main" first, then the vignettes in SceneLoader_ma.SceneEnum order.
// A scene whose builder has not landed yet is registered without one: loading it logs that it is not in the build.
using System.Linq;
using StandIn;

namespace Host
{
    public static class Scenes
    {
        public static readonly string[] Names = { "Main", "FenvaLix", "TalveRia", "LOCK", "Neighbor", "WormRoom" };

        public static void Register()
        {
            Engine.RegisterScene("Main", MainScene.Build);
            Engine.RegisterScene("FenvaLix", FenvaLixScene.Build);
            Engine.RegisterScene("TalveRia", TalveRiaScene.Build);
            Engine.RegisterScene("LOCK", LOCKScene.Build);
            foreach (string name in Names.Skip(4)) Engine.RegisterScene(name, null);
        }
    }
}
