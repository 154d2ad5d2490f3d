using UnityEngine;

public class CameraData : MonoBehaviour
{
    public Vector3 velocity;
    public float heading;

    
    public float pitch;

    // Use this for initialization
    void Start()
    {
        heading = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
