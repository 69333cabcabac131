// Stand-in for the ConsoliAds ad service: shows no ad, it prints the one it would show.
using UnityEngine;

public class ConsoliAds
{
	public static readonly ConsoliAds Instance = new ConsoliAds ();

	public void ShowAd (int sceneIndex) => Debug.Log ("Ad: interstitial " + sceneIndex);

	public void showAdmobBanner () => Debug.Log ("Ad: banner shown");

	public void hideAdmobBanner () => Debug.Log ("Ad: banner hidden");
}
