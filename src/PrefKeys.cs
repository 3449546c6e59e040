/*
 * Names the short strings used as PlayerPrefs keys for saved settings, progress and dates.
 */
using UnityEngine;

public static class PrefKeys
{
	public static string IsPremium = "premu";
    public static string SegmentIndex = "segmi";
    public static string FirstLaunch = "first";
    public static string VibrationEnabled = "vibra";
    public static string SoundEnabled = "sound";
    public static string ControlsInverted = "conti";
    public static string CoinCount = "coinc";
    public static string BestScore = "bests";
    /// <summary>
    /// These two act as prefixes, with an index appended, such as "chalc" + 7 giving "chalc7".
    /// </summary>
    public static string ChallengesComplete = "chalc";
    public static string BallsComplete = "ballc";
    public static string CurrentBallIndex = "cubai";
    public static string LastSessionDate = "dateL";
    public static string DaysInARow = "daysL";
    public static string MaximumDaysInARow = "mdayL";
    public static string LifetimeTotalGamesPlayed = "gampL";
    public static string LifetimeTotalRevivesUsed = "reviL";
    public static string LastFirebaseRefreshDate = "lfrd_";
    public static string LeveledChallengeNumber = "lvlcn";
    public static string CurrentLevel = "culvl";
}
