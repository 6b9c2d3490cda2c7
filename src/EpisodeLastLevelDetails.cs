/// <summary>
/// One episode of the map: its number, how many levels it holds and the number of its last
/// level (UserProfile.AllEpisodeLastLevelDetails).
/// </summary>
[System.Serializable]
public class EpisodeLastLevelDetails
{
	public int _episodeNumber;
	public int _totalLevelsInEpisode;
	public int _lastLevelNumber;

	public EpisodeLastLevelDetails(int episodeNumber, int totalLevelsInEpisode, int lastLevelNumber)
	{
		_episodeNumber = episodeNumber;
		_totalLevelsInEpisode = totalLevelsInEpisode;
		_lastLevelNumber = lastLevelNumber;
	}
}
