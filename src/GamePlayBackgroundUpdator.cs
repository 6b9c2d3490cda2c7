/*
 * Sets the background sprite from the episode number (ten levels per episode, clamped to 1 to 11)
 * and loads GamePlayBackgrounds/background-N only when N is above 1.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GamePlayBackgroundUpdator : MonoBehaviour 
{
	public SpriteRenderer Episode_bg;
	private int BackgroundID;
	public string BG_name = string.Empty;
	private string ImagesPath = "EpisodeImages/";
	public bool UpdateBackground = false;
	void OnEnable () 
	{
		int _LvlNo = 1;
		bool _Is_Episode_2_3 = true;

		int _currentEpisodeNo = 0;
		if ( _Is_Episode_2_3 ) 
		{
			// With _LvlNo at 1, (1-1)/10+1 = 1, so the sprite is left unchanged; level 25 would
			// give episode 3.
			_currentEpisodeNo = (_LvlNo - 1) / 10 + 1;
		}
		_currentEpisodeNo = Mathf.Clamp(_currentEpisodeNo,1,11);
		if ( _currentEpisodeNo > 1 ) {
			Sprite _Episode_Sprite = Resources.Load<Sprite>( "GamePlayBackgrounds/background-" + _currentEpisodeNo.ToString() );
			GetComponent<SpriteRenderer>().sprite = _Episode_Sprite;
		}
	}
}
