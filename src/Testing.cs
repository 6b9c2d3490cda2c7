/*
 * Unity component that deactivates its whole GameObject whenever this component is disabled.
 */
using UnityEngine;

public class Testing : MonoBehaviour
{
    void Start()
    {
        
    }

    private void OnEnable ()
    {
        this.gameObject.SetActive (true);
    }

    void OnDisable ()
    {
        this.gameObject.SetActive (false);
    }
}
