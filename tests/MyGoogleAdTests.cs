using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

public class MyGoogleAdTests
{
	static MyGoogleAd Ad()
	{
		return new GameObject("ads").AddComponent<MyGoogleAd>();
	}

	static string[] Lines(string output)
	{
		return output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void Start_LoadsASmartBannerAtTheTopAndShowsItOnce()
	{
		MyGoogleAd ad = Ad();
		string[] lines = Lines(Output(() => ad.gameObject.SendMessage("Start")));

		// LoadAd raises AdLoaded before it returns, so the handler's line comes between the load
		// and the show.
		Assert.Equal(new[] {
			"BannerView SmartBanner Top LoadAd: keywords game, gender Unknown, child-directed False, extras color_bg=9B30FF",
			"HandleAdLoaded event received.",
			"BannerView SmartBanner Top Show" }, lines);
	}

	[Fact]
	public void LaterAdLoaded_DoesNotShowTheBannerAgain()
	{
		MyGoogleAd ad = Ad();
		ad.gameObject.SendMessage("Start");
		string[] lines = Lines(Output(() => ad.HandleAdLoaded(null, EventArgs.Empty)));

		Assert.Equal(new[] { "HandleAdLoaded event received." }, lines);
	}

	[Fact]
	public void Premium_RequestsNoBanner()
	{
		MyGoogleAd ad = Ad();
		BallGameManager._Premium = true;
		try
		{
			// The flag is static and shared by all tests, so it is reset in finally even when the
			// assertion fails.
			Assert.Equal("", Output(() => ad.gameObject.SendMessage("Start")));
		}
		finally
		{
			BallGameManager._Premium = false;
		}
	}

	[Fact]
	public void HideAdd_HidesAndDestroysTheBannerAndWithNoneDoesNothing()
	{
		MyGoogleAd ad = Ad();
		// Before Start there is no banner and HideAdd writes nothing.
		Assert.Equal("", Output(ad.HideAdd));

		ad.gameObject.SendMessage("Start");
		string[] lines = Lines(Output(ad.HideAdd));
		Assert.Equal(new[] { "BannerView SmartBanner Top Hide", "BannerView SmartBanner Top Destroy" }, lines);
	}
}
