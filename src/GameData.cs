/// <summary>
/// PlayerPrefs keys shared by the garage and the race.
/// </summary>
public class GameData
{
	/// <summary>
	/// Each key's text is the same as its constant's name, so every key is a distinct PlayerPrefs
	/// entry and no two settings share one.
	/// </summary>
	public const string PREFS_IS_GARAGE_DONE = "PREFS_IS_GARAGE_DONE";
	public const string PREFS_VEH_UNLOCKEDSTATUS = "PREFS_VEH_UNLOCKEDSTATUS";
	public const string PREFS_WEP_UNLOCKEDSTATUS = "PREFS_WEP_UNLOCKEDSTATUS";
	public const string PREFS_VEH_SPEED = "PREFS_VEH_SPEED";
	public const string PREFS_VEH_HANDLING = "PREFS_VEH_HANDLING";
	public const string PREFS_VEH_BRAKE = "PREFS_VEH_BRAKE";
	public const string PREFS_VEH_COLOR = "PREFS_VEH_COLOR";
	public const string PREFS_SOUND_STATE = "PREFS_SOUND_STATE";
}
