/*
 * Spins the object about its local Z axis by inRotate degrees each frame.
 */
using UnityEngine;

public class rotaion_Z_axis : MonoBehaviour
{
    public float inRotate;

    void Start()
    {
        
    }

    void Update()
    {
        var tilt = transform.rotation;

        transform.rotation = tilt * Quaternion.Euler(0, 0, inRotate);
    }
}
