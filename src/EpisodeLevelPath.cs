/*
 * Plain data holder that pairs a level number with four Vector3 points; both constructors only
 * assign fields, and the empty one leaves every field at zero.
 */
using UnityEngine;

public class EpisodeLevelPath {
	
	public int _LevelNumber;
	public Vector3 _point1;
	public Vector3 _point2;
	public Vector3 _point3;
	public Vector3 _point4;

	public EpisodeLevelPath()
	{

	}

	public EpisodeLevelPath(int LevelNumber, Vector3 point1, Vector3 point2, Vector3 point3, Vector3 point4)
	{
		_LevelNumber = LevelNumber;
		_point1 = point1;
		_point2 = point2;
		_point3 = point3;
		_point4 = point4;
	}
}
