// The build's scene list, in build order: "Main" first, then the vignettes in SceneLoader_ma.SceneEnum order.
// The build's Resources folder is registered with them.
using System;
using System.IO;
using StandIn;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            Assets.ResourcesFolder(Path.Combine(AppContext.BaseDirectory, "Resources"));
            Engine.RegisterScene("Main", MainScene.Build);
            Engine.RegisterScene("FenvaLix", FenvaLixScene.Build);
            Engine.RegisterScene("TalveRia", TalveRiaScene.Build);
            Engine.RegisterScene("LOCK", LOCKScene.Build);
            Engine.RegisterScene("Neighbor", NeighborScene.Build);
            Engine.RegisterScene("WormRoom", WormRoomScene.Build);
        }
    }
}
