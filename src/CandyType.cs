/// <summary>
/// Candy tags of the power pieces, as the swap combos read them: tag 3 is the wrapper and tag 4
/// the colour bomb ("new" piece, whose name carries a ",..." suffix so it never matches by
/// colour). Tags 1 and 2 are the two stripes and 0 a plain candy.
/// </summary>
public enum CandyType
{
	NORMAL_WRAPPER = 3,
	NORMAL_NEW = 4
}

/// <summary>
/// How a matched group hurts its tiles (third argument of addToMatchedBlock): ADD wears the
/// matched tiles and splashes one step to their neighbours.
/// </summary>
public enum AdjacentBlast
{
	ADD = 1
}
