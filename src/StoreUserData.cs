/// <summary>
/// Holds a key, value and score as strings plus a level; level stays -1 unless the four-argument
/// constructor supplies one.
/// </summary>
public class StoreUserData
{
	public string key;
	public string value;
	public string score;
	public int level = -1;

	public StoreUserData(string _key, string _value, string _score)
	{
		this.key = _key;
		this.value = _value;
		this.score = _score;
	}

	public StoreUserData(string _key, string _value, string _score, int _level)
	{
		this.key = _key;
		this.value = _value;
		this.score = _score;
		this.level = _level;
	}
}
