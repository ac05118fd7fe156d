/*
 * Previews and builds a wall from the string field tecla: "C" turns aiming on and "E" turns it
 * off. While aiming is on, each frame raycasts from the screen centre within detectRange against
 * all layers and places wallMarker at the hit. BuildWall then builds at the last stored
 * destination and rotation, and SpawnInvoke calls it only while spawn is set, the last raycast hit
 * and no build has started.
 */
using UnityEngine;

public class SeePower : MonoBehaviour {

    [Header("ViewPower")]
    public Camera cam;

    [Header("Wall Building parameters"), Space]
    public GameObject wallMarker;
    public GameObject wallCube;
    public Vector3 destination;
    public float detectRange = 20f;
    public Quaternion rotation;

    public bool inRange;
    public bool wallMarkerActive;
    public bool wallBuilding;
    public string tecla;
    public bool spawn;

    public int wallCubeDistance;
    public int wallCubeAmount;

    public string petCurrent;
	// Use this for initialization
	void Start ()
    {
        wallMarker.SetActive(false);

    }
	
	// Update is called once per frame
	void Update ()
    {
        if(tecla == "C")
        {
            wallMarkerActive = true;
        }
        if (tecla == "E")
        {
            wallMarkerActive = false;
        }
        if (wallMarkerActive)
        {
            UpdateWallMarker();
        }
        else
        {
            wallMarker.SetActive(false);

        }

    }
    public void SpawnInvoke()
    {
        if (spawn && inRange && !wallBuilding)
        {
            Debug.Log("entro");
            BuildWall();
        }

    }

    void UpdateWallMarker() {

        Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, detectRange))
        {
            inRange = true;
            destination = raycastHit.point;
            rotation = Quaternion.LookRotation(ray.direction);
        }
        else {
            inRange = false;
        }
        
        if (inRange)
        {
            wallMarker.transform.position = destination;
            // Keeps the marker's own x and z angles and takes only the yaw from the ray, so the
            // marker and the wall turn about the vertical axis.
            rotation = Quaternion.Euler(wallMarker.transform.eulerAngles.x, rotation.eulerAngles.y, wallMarker.transform.eulerAngles.z);
            wallMarker.transform.rotation = rotation;
            wallMarker.SetActive(true);
        }
        else
        {
            wallMarker.SetActive(false);
        }
    }

    /// <summary>
    /// For "Tierra", cubes are laid along world x from the destination, and the rotated root is
    /// then shifted back by half the row length in its own space to centre it. Any other value
    /// spawns a single cube at the destination. wallBuilding stays set afterwards, which blocks
    /// SpawnInvoke while it is true.
    /// </summary>
    public void BuildWall()
    {
        Debug.Log("construye");
        wallBuilding = true;
        wallMarkerActive = false;

        GameObject wall = new GameObject();
        wall.transform.position =destination;
        wall.name = "Wall";

        if (petCurrent == "Tierra")
        {
            for (int i = 0; i < wallCubeAmount; i++)
            {

                GameObject wallObject = Instantiate(wallCube, destination + new Vector3(i * wallCubeDistance, 0, 0), wallCube.transform.rotation);
                wallObject.transform.SetParent(wall.transform);
            }
        }
        else
        {
            GameObject wallObject = Instantiate(wallCube, destination, Quaternion.identity);
            wallObject.transform.SetParent(wall.transform);
        }
        Debug.Log("FOR");

        wall.transform.rotation = rotation;

        if (petCurrent == "Tierra")
        {
            wall.transform.Translate(new Vector3(-(wallCubeAmount - 1) * wallCubeDistance / 2f, 0, 0), Space.Self);
        }
        Debug.Log("TRASLATE");
    }
}
