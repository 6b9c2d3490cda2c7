/// <summary>
/// Declares plain enumerations for a virtual currency, virtual items, screens, user properties and
/// user property types. The name of a ScreenName member is turned into text with ToString and
/// passed to analytics screen logging, as the startup offer screen does.
/// </summary>
public enum VirtualCurrency
{
    Coin
}

public enum VirtualItem
{
    /// <summary>
    /// Values start at 1, so Bomb is 10 and the default value zero matches no member.
    /// </summary>
    Life = 1,
    Rescue,
    Spin,
    Hammer,
    HorizontalStripe,
    VerticleStripe,
    Shuffle,
    MovesPlus,
    Rainbow,
    Bomb
}


/// <summary>
/// The member name itself is logged as the screen name through ToString, so renaming a member
/// changes the text analytics receives.
/// </summary>
public enum ScreenName
{
    /// 0
    main_screen
    ,
    ///1
    episode_screen,
    ///2
    nolife_screen,
    ///3
    morelife_screen,
    ///4
    fulllife_screen,
    ///5
    shop_coin_episode,
    ///6
    shop_coin_gameplay,
    ///7
    settings,
    ///8
    language_selection,
    ///9
    boost_screen,
    ///10
    boost_freepower,
    ///11
    gameplay,
    ///12
    gameplay_powerpurchase,
    ///13
    rescue,
    ///14
    level_complete,
    ///15
    level_failed,
    ///16
    review_screen,
    ///17
    review_feedback,
    ///18
    spotad_screen,
    ///19
    offer_limitedtime,
    ///20
    offer_startup,
    ///21
    facebook_connect,
    ///22
    daily_rewards,
    ///23
    level_5_gameplay,
    ///24
    level_10_gameplay,
    ///25
    gift_tournament_start,
    ///26
    gift_tournament_closed,
    ///27
    gift_tournament_rewards,
    ///28
    level_5_start,
    ///29
    level_10_start,
	///30
	level_5_complete,
	///31
	level_10_complete,
	///32
	blast_tournament_start,
	///33
	blast_tournament_leaderboard,
	///34
	blast_tournament_rewards,
	///35
	blast_tournament_closed,
	///36
	shop_coin_episode_offer,
	///37
	shop_coin_gameplay_offer,
	///38
	level_5_rescue,
	///39
	level_10_rescue,
	///40
	level_5_boost,
	///41
	level_10_boost,
	///42
	game_update,
	///43
	connection_error,
	///44
	purchase_success,
	///45
	purchase_failed,
	/// 46
	gift_tournament_tap,
	/// 47
	spotad_level_close,
	/// 48
	level_10_levelcomplete,
	///49
	level_10_levelfailed,
	///50
	level_5_levelfailed,
	///51
	trophy_tournament_upgrade,
	///52
	trophy_tournament_downgrade,
	///53
	star_tournament_start,
	/// 54
	star_tournament_leaderboard,
	/// 55
	star_tournament_rewards,
	/// 56
	star_tournament_closed,
	/// 57
	spin_screen,
	/// 58
	gameon_blast_start,
	/// 59
	gameon_tournament_leaderboard,
	/// 60
	gameon_blast_tournament_closed,
	/// 61
	gameon_blast_tournament_rewards,
}


public enum UserProperty
{
	EventPlayers,
	AdWatcher,
	RescueUser,
	current_level
}

public enum UserPropertyType
{
	/// <summary>
	/// Values start at 1 like VirtualItem, so Trophy is 6 and zero matches no member.
	/// </summary>
	Level_5 = 1,
	Level_10,
	Gift,
	Blast,
	Star,
	Trophy
}
