/*
 * Turns the object inRotate degrees about its own Z axis every frame, so its speed follows the
 * frame rate.
 */
using UnityEngine;

public class rotaion_Z_axis_real : MonoBehaviour {
    public float inRotate;
    private void Start()
    {
    }
    void Update()
    {
        Quaternion rot = transform.rotation;
            transform.rotation = rot * Quaternion.Euler(0, 0, inRotate);
    }
}
