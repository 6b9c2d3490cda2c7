/*
 * Holds two inspector-assigned audio clips, one for a down sound and one for an up sound.
 */
using UnityEngine;

public class s_Trempoline : MonoBehaviour 
{
		public AudioClip TrempolineDown;
		public AudioClip TrempolineUp;

		public void PlayDownSound()
		{
				
		}

		public void PlayUpSound()
		{
				
		}
}
