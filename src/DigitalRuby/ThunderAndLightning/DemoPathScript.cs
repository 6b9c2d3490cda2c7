namespace DigitalRuby.ThunderAndLightning
{
    using UnityEngine;

    public class DemoPathScript : MonoBehaviour
    {
        public GameObject Crate;

        private void Start()
        {
            // Sets the spin once at start, in radians per second; Crate needs a Rigidbody.
            this.Crate.GetComponent<Rigidbody>().angularVelocity = new Vector3(0.2f, 0.3f, 0.4f);
        }
    }
}
