/*
 * Turns each BurstlyZoneId into a kind (1 banner, 2 interstitial) and a slot, then calls
 * PluginMessageReciever to show or hide a banner or to request an interstitial. All interstitial
 * requests share one static countdown, timeBeforeDisplayAD, which gates them.
 */
using UnityEngine;

public enum BurstlyZoneId {BannerID1,BannerID2,BannerHide,InterstitialID1,InterstitialID2,InterstitialID3,InterstitialID4,InterstitialID5};

///////////////////////// класс для вызова функций плагина из кода unity	
// --- вызов баннера + отображение реклами в положенном месте экрана (верх или низ) ---        
// --- вызов постеров --- 
		
public class BurstlySDK : MonoBehaviour
{
	/// <summary>
	/// Interstitials are requested only while this is zero or below; each request sets it to 120,
	/// and nothing in this class lowers it.
	/// </summary>
	public static float timeBeforeDisplayAD;// #### время ожидания до следующего показа межстраничного объявления
	
	
	public static void ShowView(BurstlyZoneId burstlyZoneId)
	{
		// Both stay 0 for a value not in the switch, so neither branch below runs and the call
		// does nothing.
		int firstParameter=0;
		int secondParameter=0;
		switch (burstlyZoneId)
		{
			case BurstlyZoneId.BannerID1:
				firstParameter=1;
				secondParameter=1;
				break;
			case BurstlyZoneId.BannerID2:
				firstParameter=1;
				secondParameter=2;
				break;
			case BurstlyZoneId.BannerHide:
				firstParameter=1;
				secondParameter=0;
				break;
			case BurstlyZoneId.InterstitialID1:
				firstParameter=2;
				secondParameter=1;
				break;
			case BurstlyZoneId.InterstitialID2:
				firstParameter=2;
				secondParameter=2;
				break;
			case BurstlyZoneId.InterstitialID3:
				firstParameter=2;
				secondParameter=3;
				break;
			case BurstlyZoneId.InterstitialID4:
				firstParameter=2;
				secondParameter=4;
				break;
			case BurstlyZoneId.InterstitialID5:
				firstParameter=2;
				secondParameter=5;
				break;						
		}
		// Example: InterstitialID3 gives kind 2, slot 3, so showInterstitialScreen gets index 2 if
		// the countdown has run out; otherwise the request is dropped, not queued.
		if(firstParameter==2)
		{
			if(timeBeforeDisplayAD<=0.0f)
			{
				Debug.Log ("Try ShowView interstitial (Unity)");
				timeBeforeDisplayAD=120.0f;
				PluginMessageReciever.showInterstitialScreen(secondParameter-1);
			}
		}
		else if(firstParameter==1)
		{
			// Slot 0 hides the banner, 1 shows banner 0 at the bottom, 2 shows it at the top.
			if(secondParameter==0)
				PluginMessageReciever.hideBanner();
			else if(secondParameter==1)
				PluginMessageReciever.showBanner(0,PluginMessageReciever.BannerPosition.bottom);
			else if(secondParameter==2)
				PluginMessageReciever.showBanner(0,PluginMessageReciever.BannerPosition.top);
		}
	}
}
