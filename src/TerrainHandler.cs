using UnityEngine;

// Keeps the terrain under the walk: on each room entered, the terrain tile moves, a whole tile at a time,
// to the one the viewer stands over.
public class TerrainHandler : MonoBehaviour
{
	public Terrain terrain;
	public Transform viewer;
	public float tileSize = 100;

	public void updateTerrainGrid()
	{
		Vector3 p = viewer.position;
		terrain.transform.position = new Vector3(Mathf.Floor(p.x / tileSize) * tileSize, 0, Mathf.Floor(p.z / tileSize) * tileSize);
	}
}
