/*
 * Defines the serializable data for tournament levels, edited as a ScriptableObject asset. The
 * asset holds slot groups, each with a sequence id and a user-progress range. Each group holds
 * slots that carry a tournament type, a level count, per-level difficulties and loading-tip
 * assignments.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TournamentLevelSlots
{
    public int seqId;
    public int userProgress_Min;
    public int userProgress_Max;
    public List<LevelSlotsDetails> lstSlotDetails = new List<LevelSlotsDetails>();

    public TournamentLevelSlots() { }
    /// <summary>
    /// Progress defaults to 5 and 10. Passing no list sets lstSlotDetails to null instead of the
    /// field initializer's empty list.
    /// </summary>
    public TournamentLevelSlots(int _seqId, string _slotName, int _userProgress_Min = 5, int _userProgress_Max = 10, List<LevelSlotsDetails> _lstSlotDetails = null)
    {
        this.seqId = _seqId;
        this.userProgress_Min = _userProgress_Min;
        this.userProgress_Max = _userProgress_Max;
        this.lstSlotDetails = _lstSlotDetails;
    }
}

[System.Serializable]
public class LevelSlotsDetails
{
    public int slotId;
    public string slotName;
    public TournamentTypes tournamentType;
    public int totalLevels;
    public List<LevelDifficultiesData> lstLevelDifficulties = new List<LevelDifficultiesData>();
    public List<LoadingTipDetails> lstLoadingHintDetails = new List<LoadingTipDetails>();

    public LevelSlotsDetails() { }
    /// <summary>
    /// Leaving out the tip list sets lstLoadingHintDetails to null, replacing the initialized empty
    /// list.
    /// </summary>
    public LevelSlotsDetails(int _slotId, string _slotName, TournamentTypes _tournamentType, int _totalLevels, List<LevelDifficultiesData> _lstLevelDifficulties, List<LoadingTipDetails> _lstLoadingHintDetails = null)
    {
        this.slotId = _slotId;
        this.slotName = _slotName;
        this.tournamentType = _tournamentType;
        this.totalLevels = _totalLevels;
        this.lstLevelDifficulties = _lstLevelDifficulties;
        this.lstLoadingHintDetails = _lstLoadingHintDetails;
    }
}

[System.Serializable]
public class LoadingTipDetails
{
    public string Levels;
    public int TipId;
    public LoadingTipDetails() { }
    public LoadingTipDetails(string _Levels, int _Tipid)
    {
        this.Levels = _Levels;
        this.TipId = _Tipid;
    }
}
[System.Serializable]
public class LevelDifficultiesData
{
    public string Levels;
    public LevelDifficulty levelDifficulty;

    /// <summary>
    /// This type has no parameterless constructor, so code can build it only with both values
    /// given.
    /// </summary>
    public LevelDifficultiesData(string _levelNos, LevelDifficulty _levelDifficulty)
    {
        this.Levels = _levelNos;
        this.levelDifficulty = _levelDifficulty;
    }

}


/// <summary>
/// Adds a "GPScriptables/TournamentLevelsManager" entry, order 2, to Unity's asset Create menu for
/// making this asset.
/// </summary>
[CreateAssetMenu(fileName = "TournamentLevelsManager", menuName = "GPScriptables/TournamentLevelsManager", order = 2)]
public class TournamentLevelsManager : ScriptableObject
{

    [Header("All Level Slots")]
    [SerializeField] public List<TournamentLevelSlots> lstAllSlots = new List<TournamentLevelSlots>();

}
