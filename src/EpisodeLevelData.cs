/// <summary>
/// Holds an episode number and four boolean flags in public fields; the parameterized constructor
/// sets them, with flags false unless passed, while the default constructor leaves zero and false.
/// </summary>
public class EpisodeLevelData{
	public int _currentEpisodeNumber;
	public bool _unlockLevel;
	public bool _unlockEpisode;
	public bool _callBoostScreen;
	public bool _swapEpisode;

#region Constructor
	// [Default Constructor]
	public EpisodeLevelData(){}

	// [Parameterized Constructor]
	public EpisodeLevelData(int currentEpisodeNumber, bool UnlockLevel = false, bool UnlockEpisode = false, 
	                        bool CallBoostScreen = false, bool SwapEpisodes = false){
	
		// Stored as given with no range check, so zero or negative numbers pass through.
		_currentEpisodeNumber = currentEpisodeNumber;
		
		_unlockLevel = UnlockLevel;
		_unlockEpisode = UnlockEpisode;
		_callBoostScreen = CallBoostScreen;
		_swapEpisode = SwapEpisodes;
	}
#endregion
}
