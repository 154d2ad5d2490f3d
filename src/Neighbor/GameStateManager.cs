using UnityEngine;

namespace Neighbor
{
	// Whether the player may interact (on until a script or the intro turns it off), and whether the game is
	// paused (by the anthology's pause menu).
	public class GameStateManager : MonoBehaviour
	{
		public static GameStateManager main;

		public bool interact = true;

		public bool Paused { get { return MenuManager_ma.isPaused; } }

		void Awake()
		{
			main = this;
		}
	}
}
