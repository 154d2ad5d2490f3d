/*
 * setupObjectLists must run first: it finds the door transforms and rolls each plant type and
 * texture name. populateRoomGeometry, populatePathObjects and populatePlants then build from
 * these, and each remove method destroys what its populate made and clears its flag. The flags
 * record only which stages are built; nothing here reads them before building. Update runs
 * independently each frame, sharing one downward raycast among all rooms.
 */
using System.Collections.Generic;
using UnityEngine;

// One room of the garden: its doors (children tagged "door 0" and "door 1"), the path between them and its
// stepping stones, and a few plant types, each plant holding its texture from the resource handler while it
// stands. When the camera walks onto the room's ground (layer 8) it tells the generation handler.
public class Room : MonoBehaviour
{
	public int index;
	public bool makeChildObjects;
	public bool atrium;
	public GenerationHandler generationHandler;
	public TerrainHandler terrainHandler;
	public ResourceHandler resourceHandler;
	public List<Material> stoneMaterial;
	public List<Material> pathMaterial;
	public List<TypeCreationData> typeCreationData;

	/// <summary>
	/// Defaults: three plant types per room, four plants of each, so twelve plants, and five stones
	/// on the path.
	/// </summary>
	public int typesPerRoom = 3;
	public int plantsPerType = 4;
	public int stonesOnPath = 5;

	public bool doorsPopulated;
	public bool roomGeometryPopulated;
	public bool plantsPopulated;
	public bool pathObjectsPopulated;

	private Transform entry;
	private Transform exit;
	private List<GameObject> geometry = new List<GameObject>();
	private List<GameObject> plants = new List<GameObject>();
	private List<GameObject> pathObjects = new List<GameObject>();
	/// <summary>
	/// Whether the viewer was over this room at the previous Update. It turns an enter into a
	/// single call rather than one per frame.
	/// </summary>
	private bool occupied;

	// The height of the path and of the ground around it.
	public static float pathPerlin(float x, float z)
	{
		// Sampling the noise at 0.05 per unit gives gentle hills about twenty units across, scaled
		// to heights of roughly 0 to 1.5.
		return 1.5f * Mathf.PerlinNoise(x * 0.05f, z * 0.05f);
	}

	// The room whose ground is under the camera, found once a frame for all rooms.
	static Room underViewer;
	/// <summary>
	/// Starting at -1, no frame count matches, so the first Update of any room always casts.
	/// </summary>
	static int underViewerFrame = -1;

	void Update()
	{
		// Only the first room to update in a frame casts the ray; the others reuse its result
		// through the shared static.
		if (underViewerFrame != Time.frameCount)
		{
			RaycastHit hit;
			Transform viewer = generationHandler.mainCamera.transform;
			// The mask 1 << 8 = 256 hits only layer 8. With no hit within 50 units, or a hit
			// collider with no Room among its parents, no room counts as under the viewer.
			underViewer = Physics.Raycast(viewer.position, Vector3.down, out hit, 50f, 1 << 8) ? hit.collider.GetComponentInParent<Room>() : null;
			underViewerFrame = Time.frameCount;
		}
		bool inside = underViewer == this;
		// Fires only on the change from outside to inside. Standing in the room, or leaving it,
		// sends nothing.
		if (inside && !occupied)
			generationHandler.notifyRoomEnter(gameObject);
		occupied = inside;
	}

	public void setupObjectLists()
	{
		foreach (Transform child in transform)
		{
			if (child.tag == "door 0")
				entry = child;
			if (child.tag == "door 1")
				exit = child;
		}
		// Both tags must be found. If several children share a tag, the last one checked wins. The
		// populate methods use entry and exit without checking them.
		doorsPopulated = entry != null && exit != null;

		typeCreationData = new List<TypeCreationData>();
		for (int i = 0; i < typesPerRoom; i++)
		{
			TypeCreationData data = new TypeCreationData();
			// Types are drawn uniformly and independently, so one type may be picked more than
			// once.
			data.type = generationHandler.roomType[Random.Range(0, generationHandler.roomType.Length)];
			data.count = plantsPerType;
			data.minScale = 0.5f;
			data.maxScale = 1.5f;
			data.textureName = new List<string>();
			for (int j = 0; j < data.count; j++)
				data.textureName.Add(data.type + " " + Random.Range(0, ResourceHandler.annoyingCountDictionary[data.type]));
			typeCreationData.Add(data);
		}
	}

	public void populateRoomGeometry()
	{
		// A single path part sits at the midpoint between the doors. The flag below becomes true
		// even when no part was made.
		if (makeChildObjects)
			geometry.Add(makePart("path", Vector3.Lerp(entry.position, exit.position, 0.5f), pathMaterial[0]));
		roomGeometryPopulated = true;
	}

	public void removeRoomGeometry()
	{
		destroyParts(geometry);
		roomGeometryPopulated = false;
	}

	public void populatePathObjects()
	{
		// Stone i sits at (i + 0.5) / stonesOnPath of the way. With 5 stones that is 0.1, 0.3,
		// 0.5, 0.7 and 0.9, evenly spaced and never on a door.
		if (makeChildObjects)
			for (int i = 0; i < stonesOnPath; i++)
				pathObjects.Add(makePart("stone " + i, Vector3.Lerp(entry.position, exit.position, (i + 0.5f) / stonesOnPath),
					stoneMaterial[Random.Range(0, stoneMaterial.Count)]));
		pathObjectsPopulated = true;
	}

	public void removePathObjects()
	{
		destroyParts(pathObjects);
		pathObjectsPopulated = false;
	}

	// Plants stand along the path, up to five units to either side.
	public void populatePlants()
	{
		// A horizontal unit vector at right angles to the path, so offsets along it move a plant
		// sideways off the path.
		Vector3 across = Vector3.Cross(exit.position - entry.position, Vector3.up).normalized;
		foreach (TypeCreationData data in typeCreationData)
		{
			foreach (string textureName in data.textureName)
			{
				// A random point along the path, pushed up to five units to either side. Its
				// height is then replaced by the ground height at that spot.
				Vector3 position = Vector3.Lerp(entry.position, exit.position, Random.value) + across * Random.Range(-5f, 5f);
				position.y = pathPerlin(position.x, position.z);
				GameObject plant = Instantiate(resourceHandler.plantSource, position, Quaternion.Euler(0, Random.Range(0f, 360f), 0));
				plant.name = textureName;
				plant.transform.parent = transform;
				plant.transform.localScale = Vector3.one * Random.Range(data.minScale, data.maxScale);
				// The plant is registered as holding this texture. removePlants releases it by
				// plant.name, which is why the name is set to the texture name above and must not
				// change.
				Texture2D texture = resourceHandler.request(textureName, plant);
				foreach (Renderer part in plant.GetComponentsInChildren<Renderer>())
				{
					// Reading renderer.material after the assignment gives this renderer its own
					// copy of the material, so each plant's texture does not overwrite the others.
					part.material = resourceHandler.plantMaterial;
					part.material.mainTexture = texture;
				}
				plants.Add(plant);
			}
		}
		plantsPopulated = true;
	}

	public void removePlants()
	{
		// Release happens before destroying, while each plant and its name are still valid.
		foreach (GameObject plant in plants)
			resourceHandler.release(plant.name, plant);
		destroyParts(plants);
		plantsPopulated = false;
	}

	GameObject makePart(string partName, Vector3 position, Material material)
	{
		GameObject part = new GameObject(partName);
		// The part's height comes from the ground noise at its x and z, not from the doors'
		// heights.
		part.transform.position = new Vector3(position.x, pathPerlin(position.x, position.z), position.z);
		part.transform.parent = transform;
		part.AddComponent<MeshRenderer>().sharedMaterial = material;
		return part;
	}

	void destroyParts(List<GameObject> parts)
	{
		foreach (GameObject part in parts)
			Destroy(part);
		parts.Clear();
	}
}
