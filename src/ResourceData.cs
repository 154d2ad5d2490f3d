/*
 * Holds one texture entry: its load path, the loaded Texture2D in thing, a loaded flag and the
 * GameObjects using it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceData {
	public string name;
	public string filename;
	public List<GameObject> user;
	public Texture2D thing;
	public bool loaded;
	
	public ResourceData() {
		name = "name";
		filename = string.Empty;
		user = new List<GameObject>();
		thing = null;
		loaded = false;
	}
}
