/*
 * Keeps a name-keyed table of ResourceData and reference-counts texture loads. request adds a user
 * and loads the texture from Resources when the entry isn't loaded; release removes a user and
 * unloads once none remain. Entries come from makeTestData, makeDataForFolder or
 * makeDataFromFilenames, and requesting a name that isn't in the table logs an error and returns
 * null. runTests runs request and release sequences and builds test plants from plantSource with
 * plantMaterial. Start rebuilds the static category-count dictionary from the two parallel arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceHandler : MonoBehaviour {
	public GameObject plantSource;
	public Material plantMaterial;

	/// <summary>
	/// Keys are entry names; the Add calls below throw ArgumentException if a name is already
	/// present.
	/// </summary>
	public Dictionary<string, ResourceData> resource = new Dictionary<string, ResourceData>();

	public static string[] allTypes = {"grasses", "succulents", "ferns", "palms", "vines", "misc. leaves", "misc. flowers", "bulbs", "annuals", "orchids", "groundcover", "tropical"};
	/// <summary>
	/// Parallel to allTypes: entry i is the count for allTypes[i].
	/// </summary>
	public static int[] annoyingCountArray = {131, 120, 141, 25, 35, 161, 196, 48, 127, 298, 7, 59};
	public static Dictionary<string, int> annoyingCountDictionary = new Dictionary<string, int> {
		{"grasses", 131},
		{"succulents", 120},
		{"ferns", 141},
		{"palms", 25},
		{"vines", 35},
		{"misc. leaves", 161},
		{"misc. flowers", 196},
		{"bulbs", 48},
		{"annuals", 127},
		{"orchids", 298},
		{"groundcover", 7},
		{"tropical", 59}
	};

	void reset() {
		resource = new Dictionary<string, ResourceData>();
	}

	// Use this for initialization
	void Start () {
		// Pairs the arrays by index, so allTypes must be at least as long as annoyingCountArray,
		// and a repeated type name would make Add throw.
		annoyingCountDictionary = new Dictionary<string, int>();
		for (int i = 0; i < annoyingCountArray.Length; i++) {
			annoyingCountDictionary.Add(allTypes[i], annoyingCountArray[i]);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void makeDataFromFolder(string folderName) {
	}

	private void makeDataFromFilenames(string[] filename) {
		reset();
		string message = string.Empty;
		for (int i = 0; i < filename.Length; i++) {
			ResourceData newData = new ResourceData();
			// Keys here use an underscore, groundcover_0 up to one less than the array length,
			// unlike the spaced names from makeTestData; the reset keeps them unique.
			newData.name = "groundcover_" + i;
			newData.filename = filename[i];
			message += "making resource \"" + newData.name + "\"\n";
			resource.Add(newData.name, newData);
		}
		message += "done making resources from list of file names\n";
	}

	public void makeTestData() {
		reset();
		// Seven entries, keys groundcover 0 to groundcover 6, each pointing at the matching path
		// under plant_textures/groundcover.
		for (int i = 0; i < 7; i++) {
			ResourceData newData = new ResourceData();
			newData.name = "groundcover " + i;
			newData.filename = "plant_textures/groundcover/groundcover_" + i;
			resource.Add(newData.name, newData);
		}
		string message = string.Empty;
		foreach (KeyValuePair<string, ResourceData> keyval in resource) {
			ResourceData resource = keyval.Value;
			message += (keyval.Key + ": loaded = " + resource.loaded + "\n");
			message += ("users = " + resource.user.Count + "\n");
		}
	}

	public void makeDataForFolder(string baseName, List<string> filename) {
		// Adds to the current table without a reset, so a second call with the same baseName
		// throws on the first repeated key.
		for (int i = 0; i < filename.Count; i++) {
			ResourceData newData = new ResourceData();
			newData.name = baseName + " " + i;
			newData.filename = filename[i];
			resource.Add(newData.name, newData);
		}
		string message = string.Empty;
		foreach (KeyValuePair<string, ResourceData> keyval in resource) {
			ResourceData resource = keyval.Value;
			message += (keyval.Key + ": loaded = " + resource.loaded + "\n");
			message += ("users = " + resource.user.Count + "\n");
		}
	}

	public void printStatus() {
		string message = string.Empty;
		foreach (KeyValuePair<string, ResourceData> keyval in resource) {
			message += keyval.Value.name + ", ";
		}
	}

	public void runTests() {
		GameObject user0 = new GameObject(), user1 = new GameObject();

		// make the reference contents - always the same in this test
		
		reset();
		// Each scenario starts from a fresh table; this one loads directly, so the following
		// request takes the already-loaded branch.
		makeTestData();
		load("groundcover 1");
		request("groundcover 1", user0);
		
		reset();
		makeTestData();
		request("groundcover 1", user0);
		
		reset();
		makeTestData();
		request("groundcover 1", user0);
		release("groundcover 1", user0);
		
		reset();
		makeTestData();
		request("groundcover 1", user0);
		request("groundcover 1", user1);
		// user1 still holds the entry, so the texture stays loaded; in the next scenario the
		// second release empties the list and unloads it.
		release("groundcover 1", user0);
		
		reset();
		makeTestData();
		request("groundcover 1", user0);
		request("groundcover 1", user1);
		release("groundcover 1", user0);
		release("groundcover 1", user1);
		
		reset();
		makeTestData();
		
		Vector3 position0 = new Vector3(0, 0, 0);
		GameObject plant0 = Instantiate(plantSource, position0, Quaternion.identity);
		plant0.name = "test plant test test test test";
		string randomTypeName = "groundcover 1";
		request(randomTypeName, plant0);
		foreach (Transform partTransform in plant0.transform) {
			partTransform.gameObject.GetComponent<Renderer>().material = plantMaterial;
			partTransform.gameObject.GetComponent<Renderer>().material.mainTexture = resource[randomTypeName].thing;
		}
		
		reset();
		string[] filename = {"305 copy", "157 copy", "155 copy", "394 copy"};
		string root = "plant_textures/orchids/";
		for (int i = 0; i < filename.Length; i++) {
			filename[i] = root + filename[i];
		}
		// The four orchid paths become keys groundcover_0 to groundcover_3, and each gets a plant
		// at x = 0, 2, 4 and 6.
		makeDataFromFilenames(filename);
		for (int i = 0; i < resource.Count; i++) {
			string name = "groundcover_" + i;
			request(name, user0);
			makePlant(i*2, resource[name].thing);
		}
	}
	
	void makePlant(float x, Texture2D texture) {
		Vector3 position = new Vector3(x, 0, 0);
		GameObject plant = Instantiate(plantSource, position, Quaternion.identity);
		plant.name = "test plant test test test test";
		// Only direct children are visited, and each must have a Renderer for the material and
		// texture to be set.
		foreach (Transform partTransform in plant.transform) {
			partTransform.gameObject.GetComponent<Renderer>().material = plantMaterial;
			partTransform.gameObject.GetComponent<Renderer>().material.mainTexture = texture;
		}
	}
	
	/// <summary>
	/// A user is added on every call, even one already listed, so a GameObject that requests twice
	/// must release twice before the texture unloads.
	/// </summary>
	public Texture2D request(string name, GameObject newUser) {
		// increment the counter for the number of users of this resource, load the resource if needed
		try {
			if (resource[name].loaded) {
				resource[name].user.Add(newUser);
				return resource[name].thing;
			}
			else {
				resource[name].user.Add(newUser);
				load(name);
				return resource[name].thing;
			}
		}
		catch (KeyNotFoundException) {
			Debug.Log("ERROR: the key \"" + name + "\" was not in the dictionary");
			return null;
		}
	}

	private void load(string name) {
		try {
			// set the value of key "name"'s member "loaded" to true
			ResourceData newData = resource[name];
			// loaded is set before Resources.Load, so if the path yields no texture the entry
			// stays marked loaded with a null thing, and later requests return null without
			// loading again.
			newData.loaded = true;
			resource[name] = newData;
			// load key name's thing
			resource[name].thing = Resources.Load(resource[name].filename, typeof(Texture2D)) as Texture2D;
			if (resource[name].thing == null) {
				Debug.Log ("ERROR with " + resource[name].name + ": value is null (" + resource[name].filename + ")");
			}
		}
		catch (KeyNotFoundException) {
			Debug.Log("ERROR: attempting to access an entry which is not in the dictionary (" + name + ")");
		}
	}

	public void release(string name, GameObject user) {
		// decrement the counter for the number of users of this resource, 
		//		unload it if @users is zero
		resource[name].user.Remove(user);
		// A missing name throws KeyNotFoundException, as nothing here catches it. Once the list is
		// empty the texture is unloaded and the entry cleared, so the next request loads it again.
		if (resource[name].user.Count == 0) {
			Resources.UnloadAsset(resource[name].thing);
			resource[name].thing = null;
			resource[name].loaded = false;
		}
	}
}
