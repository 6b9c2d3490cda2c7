/*
 * Deactivates its GameObject a set time after each enable (3.1 s by default), so every activation
 * lasts that long.
 */
using UnityEngine;

public class bugparticle : MonoBehaviour
{
    public float timetodisableParticle = 3.1f;

    void OnEnable(){
        Invoke("DisableParticle",timetodisableParticle);
    }

    void DisableParticle ()
    {
        this.gameObject.SetActive(false);
    }
}
