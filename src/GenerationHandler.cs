/*
 * Builds and maintains a chain of rooms joined door to door. Start turns texture folders into
 * materials and registers each plant type's texture paths with resourceHandler. It then takes the
 * existing atrium plus five new copies of roomSource, wires each to the shared handlers and
 * materials, and places each against the previous one. Finally it turns the atrium and the camera
 * toward the first room's entrance. The order of the room list is the chain order: notifyRoomEnter
 * uses list positions to decide which rooms hold geometry and plants, and appends rooms so the
 * chain reaches roomGeometryRange past the entered room.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GenerationHandler : MonoBehaviour {

	public string[] roomType;
	public GameObject entryRoomSource;
	public GameObject roomSource;
	public int roomGeometryRange = 2;
	public int plantRange = 1;
	public int lod1PlantRange = 2;
	public int roomLineSafeMargin = 4;
	/// <summary>
	/// Rooms in chain order, atrium first; list positions are the distances notifyRoomEnter
	/// measures.
	/// </summary>
	public List<GameObject> room = new List<GameObject>();

	public GameObject atrium;

	public Material plantMaterialSource;
	public Material stoneMaterialSource;
	public List<Material> stoneMaterial;
	public List<Material> pathMaterial;
	public TerrainHandler terrainHandler;
	public ResourceHandler resourceHandler;

	public Camera mainCamera;

    public Terrain terrain;

	public void initializeRoomTypes()
	{
        roomType = new string[]{"grasses", "succulents","ferns","palms","vines","misc. leaves",
			"misc. flowers", "bulbs","annuals","orchids"};
		
	}

	/// <summary>
	/// One material per texture found under the given Resources path; an empty folder yields an
	/// empty list.
	/// </summary>
	List<Material> materialFromFolder(string path)
	{
		Texture2D[] textures = makeTexturesFromFolder(path);
		return makeMaterialsFromTextureList(textures);

	}

	 Texture2D[] makeTexturesFromFolder(string path)
	{
		Object[] tx = Resources.LoadAll(path, typeof(Texture2D));
		Texture2D[] txt = new Texture2D[tx.Length];
		
		for (int i=0; i<tx.Length;i++)
		{
			txt[i] = (Texture2D)tx[i];
		}
		return txt;
	}

	 List<Material> makeMaterialsFromTextureList(Texture2D[] texture)
	{
		List<Material> materialList = new List<Material>();
		for(int i = 0;i<texture.Length;i++)
		{
			// Each material is a separate copy of plantMaterialSource, so setting its texture
			// leaves the source and the other copies unchanged.
			Material material = Component.Instantiate(plantMaterialSource);
			material.mainTexture = texture[i];
			materialList.Add(material); 
		}

		return materialList;
	}

	// Use this for initialization
	void Start ()
    {
		initializeRoomTypes();
       
		
		stoneMaterial = materialFromFolder("ground/stones");
		// Rooms below pick a random entry from pathMaterial, so this folder must hold at least one
		// texture.
		pathMaterial = materialFromFolder("ground/path");

        string[] plantNames = new string[]{"grasses", "succulents", "ferns", "palms", "vines", "misc. leaves",
            "misc. flowers", "bulbs", "annuals", "orchids", "groundcover", "tropical"};

        // Parallel to plantNames: the same index gives the folder and the file prefix of one type,
        // so both arrays must keep the same length and order.
        string[] plantNamesCompressed = new string[]{"grass_wr_","succulent_wr_", "fern_wr_", "palm_wr_", "vine_wr_",
        "leaf_wr_", "flower_wr_", "bulb_wr_", "annual_wr_", "orchid_wr_", "groundcover_wr_", "tropical_wr_"};

        string initialPathString = "plant_textures/";

		for(int typeIndex = 0; typeIndex< plantNames.Length;typeIndex++)
        {
            List<string> loadMe = new List<string> { };
            for(int i=0;i<ResourceHandler.annoyingCountArray[typeIndex];i++)
            {
                string referenceString = "" + i;
                // Pads the number to three digits: i = 7 gives "007" and the path
                // plant_textures/ferns/fern_wr_007; numbers of 1000 or more stay unpadded.
                while (referenceString.Length < 3)
                {
                    referenceString = "0" + referenceString;
                }
                string pathString = initialPathString + plantNames[typeIndex]+"/"+plantNamesCompressed[typeIndex] +referenceString;
                loadMe.Add(pathString);
            }
            resourceHandler.makeDataForFolder(plantNames[typeIndex], loadMe);
        }



        // Six rooms: position 0 reuses the atrium already in the scene, and the others are copies
        // of roomSource created at this object's position and moved into its scene.
        for (int i = 0; i < 6; i++)
        {
            GameObject thisRoom;
            if(i==0)
            {
                thisRoom = atrium;
            }
            else
            {
                thisRoom = Instantiate(roomSource, this.transform.position, this.transform.rotation);
                SceneManager.MoveGameObjectToScene(thisRoom, this.gameObject.scene);
                thisRoom.GetComponent<Room>().index = i;
                thisRoom.GetComponent<Room>().makeChildObjects = true;
                thisRoom.GetComponent<Room>().index = i;
            }

            Room r = thisRoom.GetComponent<Room>();
            r.generationHandler = this;
            r.stoneMaterial = stoneMaterial;
            List<Material> mat = new List<Material>();
            // Random.Range with ints excludes the upper bound, so any path material can be chosen;
            // the room receives a one-element list.
            mat.Add(pathMaterial[Random.Range(0,pathMaterial.Count)]);
            thisRoom.GetComponent<Room>().pathMaterial = mat;
            r.terrainHandler = terrainHandler;
            r.resourceHandler = resourceHandler;

            // setupObjectLists runs before the name is built, and the name lists typeCreationData
            // entries, such as "room 2 (ferns, palms)".
            r.setupObjectLists();
            if (i == 0)
                r.atrium = true;
            if (i > 0)
            {
                thisRoom.name = "room " + i + " (";
                for (int j = 0; j < r.typeCreationData.Count; j++)
                {
                    thisRoom.name += r.typeCreationData[j].type;
                    if (j < r.typeCreationData.Count - 1)
                        thisRoom.name += ", ";
                }
                thisRoom.name += ")";
                // Placed against room[i - 1] before this room is added, so the list still ends
                // with its parent.
                positionRelativeToParent(thisRoom, room[i - 1]);
            }
            room.Add(thisRoom);
        }

        GameObject relativeDoor = null;
        GameObject portalCover = null;
        string doorTarget = "door 0";
        // Takes the last child of the first new room tagged "door 0", the entrance facing the
        // atrium.
        foreach(Transform child in room[1].transform)
        {
            
            if(child.tag == doorTarget)
            {
                relativeDoor = child.gameObject;
            }
            
        }

        portalCover = GameObject.Find("door 1");
        GameObject paverPath = GameObject.Find("atrium paver");
        Vector3 newPosition = new Vector3(relativeDoor.transform.position.x, 2.5f, relativeDoor.transform.position.z);
        // The y of 2.5 is replaced by the path height at the door, so the cover sits on the
        // ground.
        newPosition.y = Room.pathPerlin(relativeDoor.transform.position.x, relativeDoor.transform.position.z);
        portalCover.transform.position = newPosition;

        // Angle of the door seen from the atrium, with z negated: a door due +x gives 0 and leaves
        // the atrium unrotated, while one due +z gives -PI/2, a -90 degree turn.
        float heading = Mathf.Atan2((-relativeDoor.transform.position.z + atrium.transform.position.z),
            (relativeDoor.transform.position.x - atrium.transform.position.x));
        atrium.transform.rotation = Quaternion.AngleAxis(heading*57.2957795f, Vector3.up);

        newPosition = paverPath.transform.position;
        newPosition.y = Room.pathPerlin(newPosition.x, newPosition.z);
        paverPath.transform.position = newPosition;

        float xC = relativeDoor.transform.position.x - mainCamera.transform.position.x;
        float zC = relativeDoor.transform.position.z - mainCamera.transform.position.z;
        // Atan2(x, z) follows the yaw convention CameraController uses; writing it to both the
        // current heading and goalHeading starts the camera already facing the door with no turn
        // to animate, while goalPosition sends it walking there.
        heading = Mathf.Atan2(xC, zC);
        CameraData cData = mainCamera.GetComponent<CameraData>();
        cData.heading = heading;
        CameraController look = (CameraController)FindObjectOfType(typeof(CameraController));
        look.goalHeading = heading;
        look.goalPosition = relativeDoor.transform.position;

        mainCamera.transform.rotation = Quaternion.AngleAxis(heading*57.2957795f, Vector3.up);
	}

    
	/// <summary>
	/// Same setup as the rooms made in Start but without makeChildObjects; the index comes from
	/// positionRelativeToParent, and each new room attaches to the current last room before being
	/// appended.
	/// </summary>
	private void makeNewRooms(int count)
	{
		for(int i=0; i< count;i++)
		{
			GameObject thisRoom = Instantiate(roomSource, this.transform.position, this.transform.rotation);
			SceneManager.MoveGameObjectToScene(thisRoom, this.gameObject.scene);
			thisRoom.GetComponent<Room>().generationHandler = this;
			thisRoom.GetComponent<Room>().stoneMaterial = stoneMaterial;
            List<Material> mat = new List<Material>();
            mat.Add( pathMaterial[Random.Range(0, pathMaterial.Count)]);
            thisRoom.GetComponent<Room>().pathMaterial = mat;
			thisRoom.GetComponent<Room>().terrainHandler = terrainHandler;
			thisRoom.GetComponent<Room>().resourceHandler = resourceHandler;
			
			thisRoom.GetComponent<Room>().setupObjectLists();


            // room.Count before the Add is the position this room will take.
            thisRoom.name = "room " + room.Count + " (";
            Room r = thisRoom.GetComponent<Room>();
            for (int j = 0; j < r.typeCreationData.Count; j++)
            {
                thisRoom.name += r.typeCreationData[j].type;
                if (j < r.typeCreationData.Count - 1)
                    thisRoom.name += ", ";
            }
            thisRoom.name += ")";
            positionRelativeToParent(thisRoom, room[room.Count - 1]);
			
			room.Add(thisRoom);
		}

	}

	// Update is called once per frame
	void Update ()
    {
    }

    void makeRoom(float x, float y)
    {
    }

	void positionRelativeToParent(GameObject childRoom, GameObject parentRoom)
	{
        // Both rooms must report doorsPopulated; otherwise a message is printed and the child
        // keeps its current position and index.
        if (!parentRoom.GetComponent<Room>().doorsPopulated)
        {
            MonoBehaviour.print("ERROR: parent room has no doors");
        }
        else if (!childRoom.GetComponent<Room>().doorsPopulated)
        {
            MonoBehaviour.print("ERROR: child room has no doors");
        }
        else
        {
            childRoom.GetComponent<Room>().index = parentRoom.GetComponent<Room>().index + 1;
            string parentDoorName = "door 1";
            string childDoorName = "door 0";

            bool foundChildDoor = false;
            Transform childDoor = null;
            foreach (Transform child in childRoom.transform)
            {
                if (child.tag == childDoorName)
                {
                    foundChildDoor = true;
                    childDoor = child;
                }
            }
            if (!foundChildDoor)
            {
                Debug.Log("Error: no doors found in child room");
            }
            bool foundParentDoor = false;
            Transform parentDoor = null;
            foreach (Transform child in parentRoom.transform)
            {
                if (child.tag == parentDoorName)
                {
                    foundParentDoor = true;
                    parentDoor = child;
                }
            }
            if (!foundParentDoor)
            {
                Debug.Log("Error: no doors found in parent room");
            }
            // Subtracting the child door's offset and adding the parent door's offset to the
            // parent position puts the child's door 0 on the parent's door 1: parent at (0,0,0)
            // with door 1 at (10,0,0) and child door 0 offset (-2,0,0) moves the child to
            // (12,0,0).
            Vector3 dist = new Vector3(childDoor.transform.position.x, childDoor.transform.position.y, childDoor.transform.position.z);        
            dist -= childRoom.transform.position;
            dist *= -1;

            Vector3 dist2 = new Vector3(parentDoor.transform.position.x, parentDoor.transform.position.y, parentDoor.transform.position.z);
            dist2 -= parentRoom.transform.position;

            Vector3 newPos = new Vector3(parentRoom.transform.position.x, parentRoom.transform.position.y, parentRoom.transform.position.z);
            newPos = newPos + dist + dist2;

            childRoom.transform.position = newPos;
        }
    }

	public void notifyRoomEnter(GameObject targetRoom)
	{
		

		terrainHandler.updateTerrainGrid();
        int index = room.IndexOf(targetRoom);
        // A room not in the list changes nothing beyond the terrain update.
        if(index == -1)
        {
            Debug.Log("room is not in list");
            return;
        }
        for (int i=0; i<room.Count; i++)
        {
           
            int relativeIndex = i - index;
            Room targetRoomScript = room[i].GetComponent<Room>();
            
            // Geometry is kept for rooms within roomGeometryRange positions of the entered room
            // and removed elsewhere; with index 3 and the default 2, rooms 1 to 5 keep it.
            if (relativeIndex >= -roomGeometryRange && relativeIndex <= roomGeometryRange)
            {
            	

                if(!targetRoomScript.roomGeometryPopulated)
                {

                    targetRoomScript.populateRoomGeometry();
                    

                }
                else
                {
                	
                }

            }
            else
            {
                
                if(targetRoomScript.roomGeometryPopulated)
                {
                    targetRoomScript.removeRoomGeometry();
                }
            }
            
            // Plants use plantRange the same way, so index 3 with range 1 keeps rooms 2 to 4. Path
            // objects are added with plants only when plants are missing, but each is removed by
            // its own flag.
            if (i >= index - plantRange && i<= index + plantRange)
            {
            	
                if(!targetRoomScript.plantsPopulated)
                {
                	
                    targetRoomScript.populatePlants();
                    targetRoomScript.populatePathObjects();
                }
                else
                {
                	
                }
            }
            else
            {
              
                if(targetRoomScript.plantsPopulated)
                {
                    targetRoomScript.removePlants();
                }
                if(targetRoomScript.pathObjectsPopulated)
                	targetRoomScript.removePathObjects();
            }
            
        }

		// Appends one room at a time until the last room's Room.index reaches the entered position
		// plus roomGeometryRange; entering position 5 with range 2 grows the chain until that
		// index is at least 7. New rooms get geometry only on a later entry.
		while(room[room.Count-1].GetComponent<Room>().index < index + roomGeometryRange)
            makeNewRooms(1);

    }
}
