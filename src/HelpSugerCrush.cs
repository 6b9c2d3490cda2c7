/*
 * Shows a one-off help overlay above the board and removes itself when its OK button is tapped.
 * Start builds a dimmed backdrop, a text box and a button under a new root object and puts all of
 * them on layer 9, the only layer the touch raycast checks. A tap on the button disables input
 * briefly, resets helpMatch4Stage on the GamePlay component and, half a second later, tears down
 * the overlay and sets sugerCrushHelpDone.
 */
using UnityEngine;
using LannoLin.Controllers;

public class HelpSugerCrush : MonoBehaviour {
	private GamePlay ccms;
	private GameObject helpRoot;
	private Camera boardCam;

	void Start () {
		ccms = transform.GetComponent<GamePlay>();
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera>();
		helpRoot = new GameObject("HelpSugerCrush");
		helpRoot.transform.parent = GamePlayUI.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3(0f,0f,-0.3f);

		GameObject bgBox = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		bgBox.layer = 9;
		bgBox.transform.parent = helpRoot.transform;
		bgBox.AddComponent<BoxCollider2D> ();
		SpriteRenderer blkBg = bgBox.GetComponent<SpriteRenderer>();
		blkBg.color = new Color(blkBg.color.r,blkBg.color.g,blkBg.color.b,0.6f);
		bgBox.transform.localPosition = new Vector3(bgBox.transform.localPosition.x,bgBox.transform.localPosition.y,-6f);

		GameObject boxHelp = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		boxHelp.layer = 9;
		boxHelp.transform.parent = helpRoot.transform;
		boxHelp.transform.localPosition = new Vector3(0f,0.4f,-7.6f);
		boxHelp.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(580,350);
		TextMesh helpTxt = boxHelp.transform.Find("HelpText").GetComponent<TextMesh>(); 
		helpTxt.gameObject.layer = 9;
		helpTxt.transform.localPosition = new Vector3(0f,0.51f,helpTxt.transform.localPosition.z);
		boxHelp.transform.Find("girl").gameObject.SetActive(false);
		helpTxt.gameObject.AddComponent<LocaleText>();
		helpTxt.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpSC", 5.5f);

		GameObject btnPurple = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		btnPurple.layer = 9;
		btnPurple.transform.localPosition = new Vector3(0f,-0.61f,-8f);
		Transform btnPurpleTxt = btnPurple.transform.Find("btnTxt");
		btnPurpleTxt.gameObject.AddComponent<LocaleText>();
		btnPurpleTxt.GetComponent<LocaleText>().SetLocaleTextID("ok",0f);
		btnPurpleTxt.gameObject.layer = 9;
		btnPurple.transform.parent = helpRoot.transform;
		// The button starts at zero scale and the first tween goes from 0 to 0 over one second,
		// which only delays; EnableOkBtn then grows it to full size in 0.4 seconds, with both
		// tweens ignoring time scale.
		btnPurple.transform.localScale = new Vector3(0f,0f,btnPurple.transform.localScale.z);

		iTween.ScaleTo(btnPurple,iTween.Hash("x",0,"y",0,"time",1f,"ignoretimescale",true,"oncomplete","EnableOkBtn","oncompletetarget",transform.gameObject,"oncompleteparams",btnPurple));
	}

	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn,iTween.Hash("x",1,"y",1,"time",0.4f,"ignoretimescale",true));
	}

	/// <summary>
	/// Delegates compare equal by target and method, so removing a newly created delegate in
	/// OnDisable detaches the one added here.
	/// </summary>
	void OnEnable () {
		Gesture.onTouchUpE += new Gesture.TouchUpHandler( OnTouchUpEvent );
		Gesture.onMouse1UpE += new Gesture.Mouse1UpHandler( OnTouchUpEvent );
	}
	 
	void OnDisable () {
		Gesture.onTouchUpE -= new Gesture.TouchUpHandler( OnTouchUpEvent );
		Gesture.onMouse1UpE -= new Gesture.Mouse1UpHandler ( OnTouchUpEvent );
	}

	private void OnTouchUpEvent( Vector2 pos ) {
		Ray ray1 = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit1 = new RaycastHit2D();
		// RaycastAll returns every layer-9 hit within 10 units, so the button is found even when
		// another layer-9 collider, such as the backdrop, is hit first.
		foreach (RaycastHit2D h in Physics2D.RaycastAll(ray1.origin, ray1.direction, 10f, 1 << 9)) {
			if (h.collider != null && h.transform.name.Equals("btnPurple(Clone)")) { hit1 = h; break; }
		}
		// A default RaycastHit2D has a null collider, so a tap that matched nothing falls through
		// here.
		if (hit1.collider != null && (hit1.transform).name.Equals("btnPurple(Clone)") && InputController.canInput) {
			InputController.instance.DisableInputForDelay(0.5f);
			InputController.instance.AddButtonTouchEffect(hit1.transform);
			ccms.helpMatch4Stage = 0;
			Invoke("finishThisHelp",0.5f);
		}
	}

	/// <summary>
	/// Destroying this component also triggers OnDisable, which unsubscribes the touch handlers
	/// before the done flag is set.
	/// </summary>
	public void finishThisHelp()
	{
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpSugerCrush>());
		ccms.sugerCrushHelpDone = true;
	}

}
