// A plain stand-in for the Google Mobile Ads plug-in, which can't be had here: only the members
// that src/MyGoogleAd.cs calls. No ad service is reached: LoadAd raises AdLoaded at once, and
// LoadAd, Show, Hide and Destroy each write one line to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoogleMobileAds.Api
{
	public enum Gender { Unknown }

	public enum AdPosition { Top }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
		private readonly string _Name;
		private AdSize(string name) { _Name = name; }
		public override string ToString() { return _Name; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class AdRequest
	{
		public List<string> Keywords { get; } = new List<string>();
		public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
		public Gender? Gender { get; private set; }
		public bool? TagForChildDirectedTreatment { get; private set; }

		public override string ToString()
		{
			return "keywords " + string.Join(",", Keywords) + ", gender " + Gender + ", child-directed " + TagForChildDirectedTreatment
				+ ", extras " + string.Join(",", Extras.Select(e => e.Key + "=" + e.Value));
		}

		public class Builder
		{
			private readonly AdRequest _Request = new AdRequest();

			public Builder AddKeyword(string keyword) { _Request.Keywords.Add(keyword); return this; }
			public Builder SetGender(Gender gender) { _Request.Gender = gender; return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { _Request.TagForChildDirectedTreatment = tag; return this; }
			public Builder AddExtra(string key, string value) { _Request.Extras[key] = value; return this; }
			public AdRequest Build() { return _Request; }
		}
	}

	/// <summary>
	/// What a banner and an interstitial share: the six events, LoadAd and Show.
	/// </summary>
	public abstract class Ad
	{
		public event EventHandler<EventArgs> AdLoaded;
		// The other five are joined but never raised: no ad service answers here.
#pragma warning disable 0067
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;
#pragma warning restore 0067
		protected bool _Loaded;

		protected void Say(string call) { Console.WriteLine(this + " " + call); }

		public void LoadAd(AdRequest request)
		{
			Say("LoadAd: " + request);
			_Loaded = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show() { Say("Show"); }
	}

	public class BannerView : Ad
	{
		private readonly AdSize _Size;
		private readonly AdPosition _Position;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			_Size = size;
			_Position = position;
		}

		public void Hide() { Say("Hide"); }
		public void Destroy() { Say("Destroy"); }
		public override string ToString() { return "BannerView " + _Size + " " + _Position; }
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) {}
		public bool IsLoaded() { return _Loaded; }
		public override string ToString() { return "InterstitialAd"; }
	}
}
