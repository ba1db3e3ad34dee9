// Stand-in for the Android native plug-in: its singleton, the AdMob controller and Google Play sign-in, boards and achievements. No service is reached.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	/// <summary>One T on a GameObject of its own, made on first use.</summary>
	public static T Instance
	{
		get
		{
			if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return instance;
		}
	}
}

/// <summary>The ad service is not rebuilt: a load completes, and a shown ad closes, on the next frame, never inside the call.</summary>
public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public event Action OnInterstitialLoaded;
	public event Action OnInterstitialClosed;
	bool loading, loaded, showing;
	int calledIn;

	public void Init(string bannerId, string interstitialId) => Debug.Log("AdMob: init " + interstitialId);

	public void LoadInterstitialAd()
	{
		loading = true;
		calledIn = Time.frameCount;
	}

	public void ShowInterstitialAd()
	{
		if (!loaded)
		{
			Debug.Log("AdMob: no interstitial loaded");
			return;
		}
		loaded = false;
		showing = true;
		calledIn = Time.frameCount;
		Debug.Log("AdMob: interstitial shown");
	}

	void Update()
	{
		if (Time.frameCount == calledIn) return;
		if (showing)
		{
			showing = false;
			Debug.Log("AdMob: interstitial closed");
			OnInterstitialClosed?.Invoke();
		}
		else if (loading)
		{
			loading = false;
			loaded = true;
			Debug.Log("AdMob: interstitial loaded");
			OnInterstitialLoaded?.Invoke();
		}
	}
}

/// <summary>Sign-in is not rebuilt: Connect signs in at once.</summary>
public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public bool IsConnected { get; private set; }

	public void Connect()
	{
		IsConnected = true;
		Debug.Log("Google Play: signed in");
	}
}

/// <summary>Keeps the best score of each board and the unlocked achievements, and shows them in the log.</summary>
public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	readonly List<string> achievements = new List<string>();

	public void SubmitScoreById(string leaderboardId, long score)
	{
		if (!scores.TryGetValue(leaderboardId, out long best) || score > best) scores[leaderboardId] = score;
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (!achievements.Contains(achievementId)) achievements.Add(achievementId);
	}

	public void ShowLeaderBoardsUI() => Debug.Log("Leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
	public void ShowAchievementsUI() => Debug.Log("Achievements: " + string.Join(", ", achievements));
}
