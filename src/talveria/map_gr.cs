/*
 * Drives swipe navigation over a graph of node components on this object, indexed by their ID,
 * where 1000 marks a missing link. getNextTex moves the shared static currentID one step and
 * returns the new texture, or null when the move is blocked; it also refreshes the four direction
 * dots, the quote and coreItems. A second set of altNode components, indexed by the same IDs, adds
 * a side view. While altDir is set, a swipe opposite the altNode's accessFrom side enters that
 * view; while withinAltDir is set, the next swipe leaves it through the altNode's links.
 */
using UnityEngine;
using talveria;
using System.Xml.Serialization;

namespace talveria
{
	public class map_gr : MonoBehaviour
	{
		private node[] nodes;
		private altNode[] altNodes;
		//this is used to setup the start ID, keep this at 0 if you want to start at the ID 0
		public int startingID = 0;
		private swapImage swapScript;
		private coreItems coreitems;
		private quoteChange quote;
		
		public static int currentID = 0;
		public MeshRenderer[] dotsLURD;

		public bool altDir = false;
		public bool withinAltDir = false;

		void Start () 
		{
			currentID = startingID;
			coreitems = FindObjectOfType<coreItems>();
			swapScript = FindObjectOfType<swapImage>();
			quote = FindObjectOfType<quoteChange>();
			nodes = GetComponents<node>();
			// Sized by the node count, so every altNode ID must be below that count; nodes[n.ID]
			// likewise needs IDs 0 to count-1 with no gaps.
			altNodes = new altNode[nodes.Length];
			foreach (node n in GetComponents<node>())
			{
				nodes[n.ID] = n; 
			}
			foreach (altNode an in GetComponents<altNode>())
			{
				altNodes[an.ID] = an; 
			}

			resetDots();
		}
		
		public Texture2D getNextTex(Vector3 dir)
		{

			if (altDir || withinAltDir)//redundancy
			{

				if (altDir)
				{
					int tempID = currentID;
					// Entry needs the swipe opposite the accessFrom side, for example up when
					// accessFrom is "backward". currentID stays put, so the side view shares its
					// main node's ID, and that ID is also what quadrans_gr records.
					if ((dir == Vector3.up && altNodes[currentID].accessFrom == "backward") || (dir == Vector3.down && altNodes[currentID].accessFrom == "forward") || (dir == Vector3.left && altNodes[currentID].accessFrom == "right") ||(dir == Vector3.right && altNodes[currentID].accessFrom == "left"))
					{
						resetDots_alt();
						altDir = false;
						coreitems.altDisplay();
						quote.display(altNodes[currentID].quote);
						FindObjectOfType<quadrans_gr>().display(currentID);
						
						withinAltDir = true;
						return altNodes[tempID].tex;
					}
					else
					{
						// Any other swipe is refused and no state changes.
						return null;
					}
				}
				else
				{
					int tempID = currentID;
					
					// Leaving the side view follows the altNode's own links but lands on a main
					// node, whose texture is returned.
					if (dir == Vector3.up)
					{
						currentID = altNodes[currentID].backward;
					}
					//we're going south
					else if (dir == Vector3.down)
					{
						currentID = altNodes[currentID].forward;
					}
					//we're going east
					else if (dir == Vector3.left)
					{
						currentID = altNodes[currentID].right;
					}
					//we're going west
					else if (dir == Vector3.right )
					{
						currentID = altNodes[currentID].left;
					}
					else
					{
						Debug.Log("this line is only reached when no proper direction is given. should only happen once, on start. fix otherwise");
					}


					if (currentID == 1000)
					{
						currentID = tempID;
						return null;
					}
					
					resetDots();

					quote.hide();

					coreitems.cancelAltDisplay();

					withinAltDir = false;

					
					coreitems.checkCorres();
					return nodes[currentID].tex;
				}

			}
			else
			{
				
				//we're going north
				int tempID = currentID;
				// Each swipe follows the opposite link: up follows backward and left follows
				// right. Example: at node 3 with right = 5, a left swipe gives 5; with right =
				// 1000, currentID returns to 3 and null is returned.
				if (dir == Vector3.up)
				{
					currentID = nodes[currentID].backward;
				}
				//we're going south
				else if (dir == Vector3.down)
				{
					currentID = nodes[currentID].forward;
				}
				//we're going east
				else if (dir == Vector3.left)
				{
					currentID = nodes[currentID].right;
				}
				//we're going west
				else if (dir == Vector3.right )
				{
					currentID = nodes[currentID].left;
				}
				else
				{
					Debug.Log("this line is only reached when no proper direction is given. should only happen once, on start. fix otherwise");
				}


				if (currentID == 1000)
				{
					currentID = tempID;
					return null;
				}
				
				resetDots();
				
				coreitems.cancelAltDisplay();
				coreitems.checkCorres();
				return nodes[currentID].tex;
			}
		}

		public void resetDots()
		{
			// dotsLURD is ordered left, forward, right, backward, and a dot shows only when that
			// link exists.
			if (nodes[currentID].left == 1000)
			{
				dotsLURD[0].enabled = false;
			}
			else
			{
				dotsLURD[0].enabled = true;
			}
			if (nodes[currentID].forward == 1000)
			{
				dotsLURD[1].enabled = false;
			}
			else
			{
				dotsLURD[1].enabled = true;
			}
			if (nodes[currentID].right == 1000)
			{
				dotsLURD[2].enabled = false;
			}
			else
			{
				dotsLURD[2].enabled = true;
			}
			if (nodes[currentID].backward == 1000)
			{
				dotsLURD[3].enabled = false;
			}
			else
			{
				dotsLURD[3].enabled = true;
			}


		}

		public AudioClip newSound()
		{
			return nodes[currentID].sound;
		}
		
		public void displayDotsToAlt()
		{
			dotsLURD[0].enabled = false;
			dotsLURD[1].enabled = false;
			dotsLURD[2].enabled = false;
			dotsLURD[3].enabled = false;
			// Only the dot on the accessFrom side stays lit, marking the way into the side view.
			if (altNodes[currentID].accessFrom == "backward")
			{
				dotsLURD[3].enabled = true;
			}
			if (altNodes[currentID].accessFrom == "forward")
			{
				dotsLURD[1].enabled = true;
			}
			if (altNodes[currentID].accessFrom == "left")
			{
				dotsLURD[0].enabled = true;
			}
			if (altNodes[currentID].accessFrom == "right")
			{
				dotsLURD[2].enabled = true;
			}
		}

		
		void resetDots_alt()
		{
			if (altNodes[currentID].left == 1000)
			{
				dotsLURD[0].enabled = false;
			}
			else
			{
				dotsLURD[0].enabled = true;
			}
			if (altNodes[currentID].forward == 1000)
			{
				dotsLURD[1].enabled = false;
			}
			else
			{
				dotsLURD[1].enabled = true;
			}
			if (altNodes[currentID].right == 1000)
			{
				dotsLURD[2].enabled = false;
			}
			else
			{
				dotsLURD[2].enabled = true;
			}
			if (altNodes[currentID].backward == 1000)
			{
				dotsLURD[3].enabled = false;
			}
			else
			{
				dotsLURD[3].enabled = true;
			}
		}
		
	}
}
