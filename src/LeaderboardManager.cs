/*
 * Puts Google Play sign-in, leaderboard submits and threshold achievements behind static calls.
 * The first instance connects in Awake and survives scene loads, and later copies destroy
 * themselves. Each TryUnlock method checks a count against fixed thresholds and unlocks every
 * achievement whose threshold has been reached. A static flag records each unlock, so the request
 * for an achievement is sent at most once per process. Nothing is sent while not connected.
 */
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// These flags start false on each launch and are set only by _TryUnlockAchievement. Nothing
    /// here reads them from storage or saves them.
    /// </summary>
    public static bool UnlockedG10;
    public static bool UnlockedG20;
    public static bool UnlockedG30;
    public static bool UnlockedS10;
    public static bool UnlockedS20;
    public static bool UnlockedS30;
    public static bool UnlockedK10;
    public static bool UnlockedK20;
    public static bool UnlockedK30;
    public static bool UnlockedK40;
    public static bool UnlockedK50;
    public GameObject LeaderboardButton;
    public GameObject AchievementButton;



    /// <summary>
    /// This class handles access to Class GooglePlayManager
    /// </summary>

    public static LeaderboardManager Instance = null;


    public static void TryUnlockAchievementsDeaths(int point)
    {
        // Returning early leaves the flags false, so a later call made after connecting can still
        // unlock.
        if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
            return;

        _TryUnlockAchievement(point, 1, ref UnlockedG10, "YOUR_ACHIEVEMENT_ID_G10");
        _TryUnlockAchievement(point, 8, ref UnlockedG20, "YOUR_ACHIEVEMENT_ID_G20");
        _TryUnlockAchievement(point, 32, ref UnlockedG30, "YOUR_ACHIEVEMENT_ID_G30");
    }

    public static void TryUnlockAchievementsPoints(int point)
    {
        if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
            return;

        _TryUnlockAchievement(point, 100, ref UnlockedS10, "YOUR_ACHIEVEMENT_ID_S10");
        _TryUnlockAchievement(point, 2000, ref UnlockedS20, "YOUR_ACHIEVEMENT_ID_S20");
        _TryUnlockAchievement(point, 3000, ref UnlockedS30, "YOUR_ACHIEVEMENT_ID_S30");
    }

    public static void TryUnlockAchievementsKills(int point)
    {
        if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
            return;

        // For example, point 30 unlocks the 5, 10 and 25 thresholds and leaves 125 and 625 for
        // later calls.
        _TryUnlockAchievement(point, 5, ref UnlockedK10, "YOUR_ACHIEVEMENT_ID_K10");
        _TryUnlockAchievement(point, 10, ref UnlockedK20, "YOUR_ACHIEVEMENT_ID_K20");
        _TryUnlockAchievement(point, 25, ref UnlockedK30, "YOUR_ACHIEVEMENT_ID_K30");
        _TryUnlockAchievement(point, 125, ref UnlockedK40, "YOUR_ACHIEVEMENT_ID_K40");
        _TryUnlockAchievement(point, 625, ref UnlockedK50, "YOUR_ACHIEVEMENT_ID_K50");
    }

    static void _TryUnlockAchievement(int point, int req, ref bool unlocked, string id)
    {
        // The flag is passed by ref, so setting it here changes the static field itself. A point
        // exactly equal to req counts as reached.
        if (!unlocked && point >= req)
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
            unlocked = true;
        }
    }


    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Only the first instance asks to connect.
            SA_Singleton<GooglePlayConnection>.Instance.Connect();

        }
        else
        {
            Destroy(gameObject);
        }


    }

    public static void SubmitScore(int score)
    {
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
           

                SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID_SCORE", score*1);
           
        }
    }

    public static void SubmitKOs(int score)
    {
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID_KOS", score*1);
        }
    }

    /// <summary>
    /// Unlike the submit methods, this does not check the connection first.
    /// </summary>
    public static void ShowLeaderboard()
    {
        SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
    }

    public static void ShowAchievement()
    {
       SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }
}
