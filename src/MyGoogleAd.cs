using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class MyGoogleAd : MonoBehaviour {

		private BannerView bannerView;
		private InterstitialAd interstitial;
		private bool _AdLoaded = false;

		// Use this for initialization
		void Start () {
		if (!BallGameManager._Premium)
		{
			if (bannerView != null)
			{
				bannerView.Hide();
				bannerView.Destroy();
			}
			this.RequestBanner();
			
		}
		}

		private void RequestBanner()
		{
			#if UNITY_EDITOR
			string adUnitId = "unused";
			#elif UNITY_ANDROID
			string adUnitId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
			#elif UNITY_IPHONE
			string adUnitId = "unused";
			#else
			string adUnitId = "unexpected_platform";
			#endif

			// Create a smart banner at the top of the screen.
			bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
			// Register for ad events.
			bannerView.AdLoaded += HandleAdLoaded;
			bannerView.AdFailedToLoad += HandleAdFailedToLoad;
			bannerView.AdOpened += HandleAdOpened;
			bannerView.AdClosing += HandleAdClosing;
			bannerView.AdClosed += HandleAdClosed;
			bannerView.AdLeftApplication += HandleAdLeftApplication;
			// Load a banner ad.
			bannerView.LoadAd(createAdRequest());
		}

		private void RequestInterstitial()
		{
			#if UNITY_EDITOR
			string adUnitId = "unused";
			#elif UNITY_ANDROID
			string adUnitId = "INSERT_ANDROID_INTERSTITIAL_AD_UNIT_ID_HERE";
			#elif UNITY_IPHONE
			string adUnitId = "unused";
			#else
			string adUnitId = "unexpected_platform";
			#endif

			// Create an interstitial.
			interstitial = new InterstitialAd(adUnitId);
			// Register for ad events.
			interstitial.AdLoaded += HandleInterstitialLoaded;
			interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
			interstitial.AdOpened += HandleInterstitialOpened;
			interstitial.AdClosing += HandleInterstitialClosing;
			interstitial.AdClosed += HandleInterstitialClosed;
			interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
			// Load an interstitial ad.
			interstitial.LoadAd(createAdRequest());
		}

		private AdRequest createAdRequest()
		{
			return new AdRequest.Builder()
				.AddKeyword("game")
					.SetGender(Gender.Unknown)
					.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
					.Build();
		}

		private void ShowInterstitial() {
			if (interstitial.IsLoaded()) {
				interstitial.Show();
			} else {
				print("Interstitial is not ready yet.");
			}
		}

		#region Banner callback handlers

		public void HandleAdLoaded(object sender, EventArgs args)
		{
			print("HandleAdLoaded event received.");
		if (!_AdLoaded){
				StartCoroutine("ShowBannerSequence");
		
		}
		_AdLoaded = true;

		}

		public void HideAdd()
		{
			if (bannerView != null)
			{
				StopCoroutine("ShowBannerSequence");
				bannerView.Hide();
				bannerView.Destroy();
			}
		}

		IEnumerator ShowBannerSequence()
		{
			while (true)
			{
				bannerView.Show();
yield break;
			}
		}

		public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			print("HandleFailedToReceiveAd event received with message: " + args.Message);
		}

		public void HandleAdOpened(object sender, EventArgs args)
		{
			print("HandleAdOpened event received");
		}

		void HandleAdClosing(object sender, EventArgs args)
		{
			print("HandleAdClosing event received");
		}

		public void HandleAdClosed(object sender, EventArgs args)
		{
			print("HandleAdClosed event received");
		}

		public void HandleAdLeftApplication(object sender, EventArgs args)
		{
			print("HandleAdLeftApplication event received");
		}
		#endregion

		#region Interstitial callback handlers

		public void HandleInterstitialLoaded(object sender, EventArgs args)
		{
			print("HandleInterstitialLoaded event received.");
		}

		public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
		}

		public void HandleInterstitialOpened(object sender, EventArgs args)
		{
			print("HandleInterstitialOpened event received");
		}

		void HandleInterstitialClosing(object sender, EventArgs args)
		{
			print("HandleInterstitialClosing event received");
		}

		public void HandleInterstitialClosed(object sender, EventArgs args)
		{
			print("HandleInterstitialClosed event received");
		}

		public void HandleInterstitialLeftApplication(object sender, EventArgs args)
		{
			print("HandleInterstitialLeftApplication event received");
		}
		#endregion

}
