/*
 * Creates an empty named GameObject and moves it into the given scene instead of the active one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Neighbor
{
	public static class SceneUtils
	{
		public static GameObject CreateGameObject(Scene scene, string name)
		{
			GameObject go = new GameObject(name);
			SceneManager.MoveGameObjectToScene(go, scene);
			return go;
		}
	}
}
