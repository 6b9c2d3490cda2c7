using UnityEngine;

public class Alfa : MonoBehaviour {
	private float alfa= 0f;

	private tk2dSprite s;
	bool posDirection = true;

	// Use this for initialization
	void Start () {
		s = transform.GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if(posDirection)
		{
			alfa = alfa + 0.03f;
		}
		else
		{
			alfa = alfa - 0.03f;
		}

		// Clamping before reversing keeps alpha in 0..1; a 0.03 step reaches 1 after about 34
		// frames.
		if(alfa >= 1)
		{
			alfa = 1;
			posDirection = false;
		}
		else if(alfa <= 0)
		{
			alfa = 0;
			posDirection=true;
		}
		s.color = new Color(1,1,1,alfa);
	}
	
}
