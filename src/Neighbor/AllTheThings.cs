/*
 * Loads the item data from an XML text asset in Awake and acts as the one shared registry, reached
 * through AllTheThings.main, for things, categories, global flags, counters and random text sets.
 * Other components look things up by name, draw rarity-weighted random picks from a category, or
 * spawn things into the scene with SpawnThing, which also attaches ThingInTheWorld and
 * ThingHotspot. Parsing has to finish before anything spawns, and it does, because spawn points
 * and containers use the data in their Start, after every Awake has run. At runtime, GoShopping
 * adds groceries to the inventory and GetNextSamGift deals from a reshuffled gift list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using UnityEngine.SceneManagement;

namespace Neighbor
{
	public class AllTheThings : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, and every other script reaches the data through it; if several instances
		/// wake, the last one wins.
		/// </summary>
		public static AllTheThings main;

		public TextAsset xmlFile;
		public GameObject defaultThingPrefab;
		/// <summary>
		/// Extra viewport-unit margin that ThingHotspot adds around each hotspot; for box colliders
		/// it is the whole growth.
		/// </summary>
		public float hotspotMargin = 0.1f;

		/// <summary>
		/// Filled by ParseXmlData, which rejects duplicate names, so lookups by name are
		/// unambiguous.
		/// </summary>
		[System.NonSerialized]
		public List<Thing> things = new List<Thing>();

		[System.NonSerialized]
		public List<ThingCategory> categories = new List<ThingCategory>();

		[System.NonSerialized]
		public GameObject dweller;

		[System.NonSerialized]
		public Dictionary<string,bool> flags = new Dictionary<string, bool> ();

		[System.NonSerialized]
		public Dictionary<string,int> counters = new Dictionary<string, int> ();
	
		/// <summary>
		/// Can hold the same Thing more than once, since GoShopping adds without checking.
		/// </summary>
		[System.NonSerialized]
		public List<Thing> dwellerInventory = new List<Thing> ();
	
		[System.NonSerialized]
		public List<Thing> treasures = new List<Thing> ();
	
		[System.NonSerialized]
		public Dictionary<string,RandomTextSet> randomTextSets = new Dictionary<string, RandomTextSet> ();

		public TextAsset examineThingBlockingScript;
		public TextAsset examineDwellerBlockingScript;
		/// <summary>
		/// Smallest on-screen hotspot radius, in viewport units, that ThingHotspot.LateUpdate keeps
		/// for sphere and capsule colliders.
		/// </summary>
		public float minHotspotRadius;

		public float minExaminationStoppingDistance = 2.5f;

		public void Awake ()
		{
			main = this;
			// Parsing runs in Awake rather than Start, so the data is ready when SpawnPoint and
			// ThingInTheWorld use it in their own Start.
			ParseXmlData ();

			dweller = GameObject.FindWithTag ("Player");
		}
	
		void Start ()
		{
			// Runs in Start because it needs the parsed categories; GetCategory throws if any of
			// the three container categories is missing from the data.
			PopulateContainers ();

			// special case: manage sam's gifts separately
			samGifts = ListUtils.Shuffle(GetThingsForCategory ("gifts-from-sam"));
			samGiftCounter = 0;
		}

		private void ParseXmlData ()
		{
			XmlDocument doc = new XmlDocument ();
			doc.LoadXml (xmlFile.text);

			XmlNode root = doc.DocumentElement;

			things.Clear ();
			categories.Clear ();

			// parse flags
			foreach (XmlNode flagNode in root.SelectNodes("flag")) {
				// Only the exact text "true" gives true, so "True" or any other value gives false;
				// a repeated name overwrites the earlier value.
				flags[flagNode.Attributes ["name"].Value] = (flagNode.Attributes ["value"].Value == "true");
			}

			// parse counters
			foreach (XmlNode counterNode in root.SelectNodes("counter")) {
				// Convert.ToInt32 throws on non-numeric text, which aborts the whole load.
				counters[counterNode.Attributes ["name"].Value] = System.Convert.ToInt32 (counterNode.Attributes ["value"].Value);
			}

			// parse random texts
			foreach(XmlNode n in root.SelectNodes("randomText")) {
				randomTextSets [n.Attributes ["name"].Value] = RandomTextSet.FromXmlNode (n);
			}

			// partially parse all categories so things can reference them
			foreach (XmlNode categoryNode in root.SelectNodes("category")) {
				XmlNode node = categoryNode;
				// A duplicate aborts loading, because lookups by name would only ever see the
				// first match.
				if (categories.Any (c => c.name == node.Attributes ["name"].Value))
					throw new System.Exception ("duplicate category: " + node.Attributes ["name"].Value);

				// Only the name is set here; verbs and responses are filled in by the category
				// pass further down, which must run before the last thing pass copies them.
				categories.Add (new ThingCategory {
					name = node.Attributes ["name"].Value
				});			
			}
	
			// partially parse all things so spawn points can reference them
			foreach (XmlNode thingNode in root.SelectNodes("thing")) {
				Thing newThing = new Thing ();
				newThing.name = thingNode.Attributes ["name"].Value;
				
				if (things.Any (t => t.name == newThing.name))
					throw new System.Exception ("duplicate thing: " + newThing.name);

				// A missing or unrecognised rarity leaves the enum default, Common.
				if (thingNode.Attributes ["rarity"] != null) {
					var rarityVal = thingNode.Attributes ["rarity"].Value;
					if (rarityVal == "rare") {
						newThing.rarity = Thing.Rarity.Rare;
					} else if (rarityVal == "esoteric") {
						newThing.rarity = Thing.Rarity.Esoteric;
					}
				}

				// Description, local counters and local flags depend on no other entries, so they
				// are read in this first pass; verbs, responses and categories wait.
				foreach (XmlNode childNode in thingNode.ChildNodes) {
					if (childNode.Name == "description") {
						newThing.description = childNode.InnerText;
					}
					if (childNode.Name == "localCounter") {
						newThing.counters [childNode.Attributes ["name"].Value] = System.Convert.ToInt32 (childNode.Attributes ["value"].Value);
					}
					if (childNode.Name == "localFlag") {
						newThing.flags [childNode.Attributes ["name"].Value] = (childNode.Attributes ["value"].Value == "true");
					}
				}
				
				things.Add (newThing);
			}

			// now set tansmogrification targets
			foreach (XmlNode thingNode in root.SelectNodes("thing")) {
				// This pass needs every thing created first, since a target may appear later in
				// the file.
				Thing thing = GetThing (thingNode.Attributes ["name"].Value);
				// Without a transmog attribute the target is the thing named "sand", so the data
				// must define it or GetThing throws.
				string transmog = thingNode.Attributes ["transmog"] != null ? thingNode.Attributes ["transmog"].Value : "sand";
				thing.transmog = GetThing (transmog);
			}

			// finish parsing categories
			foreach (XmlNode categoryNode in root.SelectNodes("category")) {
				ThingCategory cat = GetCategory (categoryNode.Attributes ["name"].Value);

				// Category verbs and responses must be complete here, because the next pass copies
				// them into each thing.
				foreach (XmlNode childNode in categoryNode.ChildNodes) {
					if (childNode.Name == "verb") {
						cat.verbs.Add (Verb.FromXmlNode (childNode));
					} else if (childNode.Name == "response") {
						cat.responses.Add (Response.FromXmlNode (childNode));
					}
				}
			}

			// finish parsing thing data
			foreach (XmlNode thingNode in root.SelectNodes("thing")) {
				Thing thing = GetThing (thingNode.Attributes ["name"].Value);

				// Every prefab name, including the default "wooden-box", must match an entry in
				// prefabs, so that list has to be filled in the inspector before Awake runs.
				thing.prefabName = thingNode.Attributes ["prefab"] != null ? thingNode.Attributes ["prefab"].Value : "wooden-box";
				if (!prefabs.Any (p => p.name == thing.prefabName))
					throw new System.Exception ("bad prefab specified: '" + thing.prefabName + "'");

				foreach (XmlNode childNode in thingNode.ChildNodes) {
					if (childNode.Name == "verb") {
						thing.verbs.Add (Verb.FromXmlNode (childNode));
					} else if (childNode.Name == "response") {
						thing.responses.Add (Response.FromXmlNode (childNode));
					} else if (childNode.Name == "category") {
						ThingCategory cat = GetCategory (childNode.Attributes["name"].Value);

						if (!thing.categories.Contains (cat))
							thing.categories.Add (cat);

						// Appended in document order, so the thing's own responses listed before
						// this category element come first under Respond's first-match rule; a
						// repeated category element appends its verbs and responses again.
						thing.verbs.AddRange (cat.verbs);
						thing.responses.AddRange (cat.responses);
					}
				}
			}
		}

		public Thing GetThing (string name)
		{
			// Linear search by exact, case-sensitive name; an unknown name throws instead of
			// returning null.
			Thing result = things.Find (t => t.name == name);
			if (result == null)
				throw new System.Exception ("No thing called '" + name + "'");

			return result;
		}

		public ThingCategory GetCategory (string name)
		{
			ThingCategory cat = categories.Find (c => c.name == name);
			if (cat == null)
				throw new System.Exception ("No category called '" + name + "'");

			return cat;
		}

		public List<Thing> GetThingsForCategory (string name)
		{
			return GetThingsForCategory (GetCategory(name));
		}

		public List<Thing> GetThingsForCategory (ThingCategory cat)
		{
			// Matches by category object reference and returns a new list on each call.
			return things.Where (t => t.categories.Contains (cat)).ToList ();
		}

		public ThingInTheWorld SpawnThing (string thingName, Vector3 position)
		{
			return SpawnThing (GetThing (thingName), position);
		}

		public ThingInTheWorld SpawnThing (Thing thing, Vector3 position)
		{
			// Snaps the position to the ground point from CraterPositioner.PointOnGround; rotation
			// is always identity.
			RaycastHit hit = CraterPositioner.PointOnGround (position);
			GameObject go = GameObject.Instantiate (GetPrefab(thing.prefabName), hit.point, Quaternion.identity);
			SceneManager.MoveGameObjectToScene (go, gameObject.scene);			// instantiate in same scene as all the gubbins
			// The unique name keeps scene lookups by name unambiguous.
			go.name = MakeUniqueGameObjectName (thing.name);

			ThingInTheWorld thingInTheWorld = go.GetComponent<ThingInTheWorld> ();
			if (thingInTheWorld == null)
				thingInTheWorld = go.AddComponent<ThingInTheWorld> ();
			
			thingInTheWorld.thing = thing;
			// Called directly because the new component's Start has not run yet; Start later calls
			// it again and re-copies the Thing's default flags and counters.
			thingInTheWorld.SetupThingData ();

			// The collider must exist before ThingHotspot is added below, because AddComponent
			// runs the hotspot's Awake at once, and Awake is where it records the collider's
			// initial size.
			if (go.GetComponent<Collider> () == null) {
				SphereCollider sc = go.AddComponent<SphereCollider> ();
				sc.radius = 0.1f;
			}

			ThingHotspot hotspot = go.GetComponent<ThingHotspot> ();
			if (hotspot == null)
				hotspot = go.AddComponent<ThingHotspot> ();

			hotspot.thing = thingInTheWorld;
			thingInTheWorld.hotspot = hotspot;

			// Sent to the object and all its children; objects without a Reorient method ignore
			// it.
			go.BroadcastMessage ("Reorient", null, SendMessageOptions.DontRequireReceiver);
			return thingInTheWorld;
		}

		public string MakeUniqueGameObjectName (string baseText)
		{
			// Example: "old lamp" becomes "old_lamp"; if that is taken, the loop tries
			// "old_lamp_2", then "old_lamp_3", so the first suffix is 2.
			baseText = baseText.Replace (" ", "_").Replace ("/", "_");
			int counter = 1;
			string result = baseText;
			while (BlockingManager.Find(result) != null) {
				counter++;
				result = baseText + "_" + counter;
			}
			return result;
		}

		public ThingInTheWorld SpawnThingFromCategory (string categoryName, Vector3 position)
		{
			return SpawnThingFromCategory (GetCategory (categoryName), position);
		}

		public ThingInTheWorld SpawnThingFromCategory (ThingCategory category, Vector3 position)
		{
			return SpawnThing (RandomThingsFromCategory(category, 1).FirstOrDefault (), position);
		}

		/// <summary>
		/// Picks up to count distinct things, weighted by rarity: each thing gets 8 bag entries if
		/// Common, 4 if Rare and 1 if Esoteric. With one Common and one Esoteric thing the bag has
		/// 9 entries, so the first pick is the Common one with a chance of 8 in 9. Fewer than count
		/// come back when the category has fewer things.
		/// </summary>
		public List<Thing> RandomThingsFromCategory (ThingCategory category, int count)
		{
			// get a list of everything that's in the spawn range
			var candidateThings = AllTheThings.main.GetThingsForCategory (category);
		
			// create a bag for rarity purposes
			var randomBag = new List<Thing> ();
			foreach (var t in candidateThings) {
				int freq = 1;
				if (t.rarity == Thing.Rarity.Common) {
					freq = 8;
				} else if (t.rarity == Thing.Rarity.Rare) {
					freq = 4;
				} else if (t.rarity == Thing.Rarity.Esoteric) {
					freq = 1;
				}
	
				for (int i = 0; i < freq; i++) {
					randomBag.Add (t);
				}
			}
	
			// grab random things from bag and put them in the crate until there are enough
			List<Thing> thingList = new List<Thing> ();
			// Every draw removes one bag entry, so the loop always ends, even when draws keep
			// landing on things already chosen.
			while (randomBag.Count > 0 && thingList.Count < count) {
				int randomTrashIndex = Random.Range (0, randomBag.Count);
				Thing randomTrash = randomBag [randomTrashIndex];
	
				if (!thingList.Contains (randomTrash))
					thingList.Add (randomTrash);
				// Remove takes out only the first matching entry, so the thing's other copies stay
				// in the bag.
				randomBag.Remove (randomTrash);
			}

			return thingList;
		}

		private void PrintDwellerInventory ()
		{
			string invText = "dweller has: ";
			foreach (Thing inv in dwellerInventory) {
				invText += inv.name;
				invText += " | ";
			}
			LogUtils.WithTime (invText);
		}

		public bool DwellerHasThingsInCategory (ThingCategory cat)
		{
			// True when at least one inventory item belongs to cat, compared by reference.
			return dwellerInventory.Any (t => t.categories.Contains (cat));
		}

		public void GlobalResponse (string responseName)
		{
			// Takes a snapshot of the active ThingInTheWorld objects, so responses that spawn or
			// destroy objects during the loop do not change what is iterated.
			var allThings = new List<ThingInTheWorld> (Object.FindObjectsOfType (typeof(ThingInTheWorld)) as ThingInTheWorld[]);
			foreach (var t in allThings) {

				// check to make sure the thing is still there?
				if (t == null || t.gameObject == null)
					continue;

				// Each thing runs at most one response, the first whose condition passes.
				if (t.thing.CanRespond (responseName, t)) {
					t.thing.Respond (responseName, t);
				}
			}
		}

		public void GoShopping ()
		{
			// Random.Range with int arguments excludes the upper bound, so 2 or 3 groceries are
			// drawn.
			var things = RandomThingsFromCategory (GetCategory ("groceries"), Random.Range (2, 4));

			var textList = new List<string> ();
			// The "go-shopping" text set must exist or the lookup throws; its line leads the title
			// card, followed by one description per item bought.
			textList.Add (randomTextSets ["go-shopping"].Next ());
			foreach (Thing t in things) {
				dwellerInventory.Add (t);
				textList.Add (t.description);
			}

			MagicTitleCard.main.ShowText (textList);
		}

		/// <summary>
		/// Null until Start runs PopulateContainers, so calling GetContainer before then throws.
		/// </summary>
		private List<ThingContainer> containers;
	
		private void PopulateContainers ()
		{
			containers = new List<ThingContainer> ();
			containers.Add (new ThingContainer { name = "folio", category = GetCategory ("folio-contents") });
			containers.Add (new ThingContainer { name = "cabinet", category = GetCategory ("cabinet-contents") });
			containers.Add (new ThingContainer { name = "workbench", category = GetCategory ("workbench-contents") });
	
			foreach (var c in containers) {
				// Each container gets up to 3 distinct things, chosen once per load.
				c.contents = RandomThingsFromCategory (c.category, 3);
			}
		}

		public ThingContainer GetContainer (string name)
		{
			// Returns null for an unknown name.
			return containers.FirstOrDefault (c => c.name == name);
		}

		[System.Serializable]
		public class ThingPrefab
		{
			public string name;
			public GameObject prefab;
		}

		public List<ThingPrefab> prefabs;

		public GameObject GetPrefab (string name)
		{
			// The first entry with a matching name wins; any other name falls back to
			// defaultThingPrefab.
			ThingPrefab p = prefabs.FirstOrDefault (p_ => p_.name == name);
			if (p != null)
				return p.prefab;

			return defaultThingPrefab;
		}

		private List<Thing> samGifts = new List<Thing> ();
		private int samGiftCounter;

		/// <summary>
		/// Deals gifts in shuffled order without repeats, then reshuffles and starts over. With 3
		/// gifts, the calls return entries 0, 1 and 2, and the third call also reshuffles and
		/// resets the counter to 0. The list must not be empty, because the entry at the counter is
		/// read first.
		/// </summary>
		public Thing GetNextSamGift ()
		{
			Thing result = samGifts [samGiftCounter];
			samGiftCounter++;
			if (samGiftCounter >= samGifts.Count) {
				samGifts = ListUtils.Shuffle (samGifts);
				samGiftCounter = 0;
			}
			return result;
		}
	}
}
