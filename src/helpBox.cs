/*
 * Controls a help pop-up: GamePlayUI.instance.isHelpOnScreen is set while it is enabled and
 * cleared on disable unless resetIsHelpOnScreen is false. Enabling also plays the attached audio
 * clip when sound is on, and Start triggers the entry animation and turns on each child
 * SpriteRenderer.
 */
using UnityEngine;
using LannoLin.Controllers;


public class helpBox : MonoBehaviour
{
	
		public static helpBox instance;
		
		GameObject Ui;
		
		public bool resetIsHelpOnScreen=true;

		
		// Use this for initialization
		void Start ()
		{
				
				Ui = GameObject.Find ("GamePlayUI");
		
				if (transform.GetComponent<Animator> ())
						GetComponent<Animator> ().SetTrigger ("StartAnimation");
		
				foreach(Transform child in transform) {
						if (child.GetComponent<SpriteRenderer> ()) {
								child.GetComponent<SpriteRenderer> ().enabled = true;
						}
				}
	   
		}

		/// <summary>
		/// Assigns the layer to this object and every descendant depth-first; a null object ends
		/// that branch.
		/// </summary>
		void SetLayerRecursively (GameObject gameObject, int layer)
		{
				if (gameObject != null) {
						gameObject.layer = layer;
						foreach(Transform child in gameObject.transform) {
								SetLayerRecursively (child.gameObject, layer);
						}
				}
		}

		private void OnEnable ()
		{
				// OnEnable runs before Start on the first enable, so the lookup is repeated here.
				if (Ui == null)
						Ui = GameObject.Find ("GamePlayUI");
		
				if (AudioManager.isSoundEnabled) {
						this.transform.audioSource().PlayOneShot(this.transform.audioSource().clip);
				}
				
				GamePlayUI.instance.isHelpOnScreen = true;
		}

		private void OnDisable ()
		{
				// With resetIsHelpOnScreen false, the flag stays true after this box is hidden.
				if(resetIsHelpOnScreen)
					GamePlayUI.instance.isHelpOnScreen = false;
		}

    
    
}
