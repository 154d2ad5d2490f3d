// The WormRoom scene as its scene file would hold it: the camera with its data, the controls (camera
// controller and mouse handler) with their input marker, the terrain and its handler, the resource handler
// with its plant prefab, the atrium (a room with its doors and ground, the portal cover named "door 1" and
// the "atrium paver"), the room prefab and the generation handler. Rooms run along +x, door 0 at their
// west end and door 1 at their east end, on ground that can be walked to (layer 8). Textures come from the
// blank placeholders under Resources (the build's Resources folder).
using StandIn;
using UnityEngine;
using static Host.Kit;

namespace Host
{
    public static class WormRoomScene
    {
        public static void Build()
        {
            GameObject cameraGo = new GameObject("WormRoom Camera");
            cameraGo.tag = "MainCamera";
            cameraGo.transform.position = new Vector3(-4, 3, 0);
            Camera camera = cameraGo.AddComponent<Camera>();
            cameraGo.AddComponent<AudioListener>();
            CameraData cameraData = cameraGo.AddComponent<CameraData>();

            TerrainHandler terrainHandler = new GameObject("Terrain Handler").AddComponent<TerrainHandler>();
            terrainHandler.terrain = new GameObject("Terrain").AddComponent<Terrain>();
            terrainHandler.viewer = cameraGo.transform;

            GameObject controls = new GameObject("Controls");
            CameraController controller = controls.AddComponent<CameraController>();
            controller.cameraObject = cameraGo;
            controller.cameraData = cameraData;
            controller.inputMarker = Surface("Input Marker", null, Vector3.zero, "marker");
            controller.terrainHandler = terrainHandler;
            MouseHandler mouse = controls.AddComponent<MouseHandler>();
            mouse.cameraController = controller;
            mouse.cameraObject = camera;

            ResourceHandler resources = new GameObject("Resource Handler").AddComponent<ResourceHandler>();
            resources.plantSource = Assets.Prefab("plant");
            Surface("leaves", resources.plantSource.transform, new Vector3(0, 0.5f, 0), "plant");
            resources.plantMaterial = Assets.Material("plant");

            GameObject atrium = Garden(new GameObject("atrium"), 8);
            Surface("door 1", null, Vector3.zero, "portal cover");
            Surface("atrium paver", null, Vector3.zero, "paver");

            GenerationHandler generation = new GameObject("Generation Handler").AddComponent<GenerationHandler>();
            generation.roomSource = Garden(Assets.Prefab("room"), 10);
            generation.roomSource.GetComponent<Room>().makeChildObjects = true;
            generation.atrium = atrium;
            generation.plantMaterialSource = Assets.Material("ground");
            generation.terrainHandler = terrainHandler;
            generation.resourceHandler = resources;
            generation.mainCamera = camera;
            generation.terrain = terrainHandler.terrain;
        }

        // A room: its doors half a length either side of its middle and its walkable ground between them.
        static GameObject Garden(GameObject room, float halfLength)
        {
            Child("entry", room.transform, new Vector3(-halfLength, 0, 0)).tag = "door 0";
            Child("exit", room.transform, new Vector3(halfLength, 0, 0)).tag = "door 1";
            GameObject ground = Surface("ground", room.transform, Vector3.zero, "lawn");
            ground.layer = 8;
            ground.AddComponent<BoxCollider>().size = new Vector3(2 * halfLength, 0.2f, 14);
            room.AddComponent<Room>();
            return room;
        }
    }
}
