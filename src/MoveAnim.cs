/*
 * On start, sets up two endless linear ping-pong iTween loops on this object: a bob of movement
 * units along y and a rotation toward rotationMovement on z, each leg taking time seconds.
 */
using UnityEngine;

public class MoveAnim : MonoBehaviour
{
		public float time;
		public float movement;
		public float rotationMovement;

	// Use this for initialization
		void Start ()
		{
				iTween.MoveBy (gameObject, iTween.Hash ("y", movement, "time", time, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
				iTween.RotateTo (gameObject, iTween.Hash ("z", rotationMovement, "time", time, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
		}

	// Update is called once per frame
		void Update ()
		{
		
		}
}
