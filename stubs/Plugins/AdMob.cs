// Stand-in for the AdMob plug-in: its ad object and the agent's events. The ad service is not rebuilt.
using System;
using UnityEngine;

public class AdmobAd : MonoBehaviour
{
	static AdmobAd instance;
	bool loading;

	public static AdmobAd Instance()
	{
		if (instance == null) instance = new GameObject("AdmobAd").AddComponent<AdmobAd>();
		return instance;
	}

	/// <summary>The interstitial is received on the next frame.</summary>
	public void LoadInterstitialAd(bool isHidden) => loading = true;

	void Update()
	{
		if (!loading) return;
		loading = false;
		AdmobAdAgent.ReceiveAdInterstitial();
	}
}

public static class AdmobAdAgent
{
	public static event Action OnReceiveAd, OnPresentScreen, OnDismissScreen, OnLeaveApplication;
	public static event Action OnReceiveAdInterstitial, OnPresentScreenInterstitial, OnDismissScreenInterstitial, OnLeaveApplicationInterstitial;
	public static event Action OnAdShown, OnAdHidden;
	public static event Action<string> OnFailedToReceiveAd, OnFailedToReceiveAdInterstitial;

	internal static void ReceiveAdInterstitial() => OnReceiveAdInterstitial?.Invoke();

	/// <summary>Keeps the first object alive across scenes and destroys later ones.</summary>
	public static void RetainGameObject(ref bool instanceFound, GameObject gameObject, GameObject[] children)
	{
		if (instanceFound)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		instanceFound = true;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
}
