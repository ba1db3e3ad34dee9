/*
 * Bridges the ad agent's static events to a scene component. Awake retains one listener object and
 * creates the ad singleton. OnEnable subscribes a handler to every banner, interstitial and
 * visibility event, and OnDisable removes the same handlers, so a disabled object is not called
 * back. Most handlers only log when debug is set. The interstitial handlers also keep the static
 * HasInterstitial flag in step with the ad's lifecycle and request the next interstitial once the
 * current one has been dismissed or left.
 */
using UnityEngine;

public class AdmobAdListener : MonoBehaviour
{
	/// <summary>
	/// Set true when an interstitial finishes loading and false once it is presented, so other code
	/// can tell whether one is ready without asking the agent.
	/// </summary>
	public static bool HasInterstitial;
	
	//===========================================================================
	//===========
	//=========== UNITY MONOBEHAVIOUR MEMBERS
	//===========
	//===========================================================================
	
	public bool debug= true;
	
	/// <summary>
	/// Shared by every instance and passed by reference into RetainGameObject, which reads and
	/// updates it across instances.
	/// </summary>
	private static bool _instanceFound=false;
	//===========================================================================
	//Function :	Awake
	//===========================================================================
	void Awake()
	{
		AdmobAdAgent.RetainGameObject(ref _instanceFound, this.gameObject, null);
		AdmobAd.Instance();
	}
	
	//===========================================================================
	//Function :	OnEnable
	//===========================================================================
	void OnEnable()
	{
		// Each += here has a matching -= in OnDisable; adding an event to one list but not the
		// other leaves duplicate handlers after the object is re-enabled.
		AdmobAdAgent.OnReceiveAd += OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
		AdmobAdAgent.OnPresentScreen += OnPresentScreen;
		AdmobAdAgent.OnDismissScreen += OnDismissScreen;
		AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
		
		AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
		AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;

		AdmobAdAgent.OnAdShown += OnAdShown;
		AdmobAdAgent.OnAdHidden += OnAdHidden;
		
	}
	
	//===========================================================================
	//Function :	OnDisable
	//===========================================================================
	void OnDisable()
	{
		AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
		AdmobAdAgent.OnPresentScreen -= OnPresentScreen;
		AdmobAdAgent.OnDismissScreen -= OnDismissScreen;
		AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
		
		AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
		AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;

		AdmobAdAgent.OnAdShown -= OnAdShown;
		AdmobAdAgent.OnAdHidden -= OnAdHidden;
		
	}

	private void OnReceiveAd()
	{
		if(debug) Debug.Log (GetType () + " - OnReceiveAd() Fired.");
	}
	
	private void OnFailedToReceiveAd(string err)
	{
		if(debug) Debug.Log (GetType () + " - OnFailedToReceiveAd() Fired. Error: " + err);
	}
	
	private void OnPresentScreen()
	{			
		if(debug) Debug.Log (GetType () + " - OnPresentScreen() Fired."); 
	}
	
	private void OnDismissScreen()
	{					
		if(debug) Debug.Log (GetType () + " - OnDismissScreen() Fired.");
	}
	
	private void OnLeaveApplication()
	{
		if(debug) Debug.Log (GetType () + " - OnLeaveApplication() Fired."); 
	}
	
	private void OnReceiveAdInterstitial()
	{
		if(debug) Debug.Log (GetType () + " - OnReceiveAdInterstitial() Fired.");
		// Marks an interstitial as ready; OnPresentScreenInterstitial clears it again.
		HasInterstitial = true;
	}
	
	private void OnFailedToReceiveAdInterstitial(string err)
	{
		if(debug) Debug.Log (GetType () + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
	}
	
	private void OnPresentScreenInterstitial()
	{			
		if(debug) Debug.Log (GetType () + " - OnPresentScreenInterstitial() Fired.");
		// A presented interstitial is used up, so the flag stays false until the reload requested
		// on dismissal arrives through OnReceiveAdInterstitial.
		HasInterstitial = false;
	}
	
	private void OnDismissScreenInterstitial()
	{					
		if(debug) Debug.Log (GetType () + " - OnDismissScreenInterstitial() Fired.");
		// Asks for the next interstitial as soon as the current one closes, so one can be loaded
		// before it is needed.
		AdmobAd.Instance().LoadInterstitialAd(true);
	}
	
	private void OnLeaveApplicationInterstitial()
	{
		if(debug) Debug.Log (GetType () + " - OnLeaveApplicationInterstitial() Fired.");
		// Leaving the app through the interstitial also ends it, so the same reload is requested
		// here.
		AdmobAd.Instance().LoadInterstitialAd(true);
	}

	private void OnAdShown(){
		if(debug) Debug.Log (GetType () + " - OnAdShown() Fired.");
	}
	
	private void OnAdHidden(){
		if(debug) Debug.Log (GetType () + " - OnAdHidden() Fired.");
	}
	
}
