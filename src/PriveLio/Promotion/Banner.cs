/*
 * Drives an ad SDK banner through a status machine shared by all provider subclasses. Create picks
 * the subclass from a type string. Callers then run Initialize, Load and Show in that order, while
 * Hide and Destroy only clear visibility. Load hands the string result from the subclass's OnLoad
 * back as a bool, first to the per-call callback and then to the shared loadCallback. The default
 * banner and the impression-log switch are static, so every instance sees the same values.
 */
#define ENABLE_LOGS

using PriveLio.Diagnostics;
using System;
using System.Collections.Generic;

namespace PriveLio.Promotion
{
	/// <summary>
	/// Ad SDK 의 배너를 제어함.
	/// 광고 SDK 에서 배너를 임의로 로딩 / 보여줄시 이 객체를 통해야 함.
	/// </summary>
	public class Banner
	{
		protected enum Status
		{
			None,
			Init,
			Loading,
			Loaded,
			Show,
			Hide
		};

		public System.Action loadCallback;

		public bool bannerOnBottom = true;

		private static Banner defaultBanner;

		private static bool enableImpressionLog = true;

		protected bool visible;

		private static AdManagerV3.AdType adType;

		protected Status status;

		private static Dictionary<string, int> ahr;

		public static Banner Default
		{
			get { return defaultBanner; }
		}

		public bool IsVisible
		{
			get { return visible; }
		}


		public void SetAsDefault()
		{ 
			defaultBanner = this; 
		}

		public static bool EnableImpressionLog
		{
			get {
				return enableImpressionLog;
			}
			set {
				enableImpressionLog = value;
			}
		}

		/// <summary>
		/// "admob" and "adx" both build the AdMob implementation. Any other string, including one
		/// in different case, leaves bann null, which fails the assert and is returned to the
		/// caller.
		/// </summary>
		public static Banner Create( string stype, AdManagerV3.AdType aType, string key1, string key2, bool bannerOnBottom = true
		)
		{
			Banner bann = null;

			switch (stype)
			{
			case "admob":
				bann = new AdMobBannerImpl(bannerOnBottom, key1);
				break;
			case "adx":
				bann = new AdMobBannerImpl(bannerOnBottom, key1);
				break;
			case "audiencenetwork":
				bann = new AudienceNetworkBannerImpl(bannerOnBottom, key1);
				break;
			}
			Debugger.Assert(bann != null, "Banner.Create Fail : UnknownType " + stype);

			// 생성완료.
			if (bann != null)
			{
				bann.bannerOnBottom = bannerOnBottom;
				Debugger.Log(bann.GetType().Name + "] Banner.Create");
			}
			return bann;
		}

		/// <summary>
		/// These read status directly, so once Show runs, IsLoaded turns false even though an ad is
		/// on screen.
		/// </summary>
		public bool IsFirstRun { get { return this.status == Status.None; } }
		public bool IsLoadable { get { return this.status == Status.Init; } }
		public bool IsLoaded { get { return this.status == Status.Loaded; } }
		public bool IsLoading { get { return this.status == Status.Loading; } }

		public void Initialize()
		{
			OnInit();
			status = Status.Init;
		}

		public void Load(Action<bool> callback)
		{
			Debugger.Log(GetType().Name + "] Banner.Load");
			// Loading is accepted from Init or from Show, so a visible banner can refresh. Calling
			// Load on a Loaded banner that was never shown fails this assert.
			Debugger.Assert(status == Status.Init || status == Status.Show,
				GetType().Name + "] Banner.Load status invalid : " + status
				);
			status = Status.Loading;

			OnLoad((result) =>
			{
				Debugger.Log(GetType().Name + "] Banner.LResult : " + result);

				// 결과에 따라 분리함.
				var succ = (result == "success");
				// Only the exact string "success" counts. Any other result, such as an error text,
				// resets status to Init so Load can be retried.
				if (succ)
				{
					status = Status.Loaded;
				}
				else
				{
					status = Status.Init;
				}

				Platform.SafeCallback<bool>(callback, succ);
				Platform.SafeCallback(loadCallback);
			});
		}

		public int GetBannerHeightInPixel()
		{
			Debugger.Log(GetType().Name + "] Banner.GetBannerHeightInPixel");
			return GetBannerHeightInPixelImpl();
		}

		public void Show()
		{
			Debugger.Assert(status == Status.Loaded || status == Status.Show,
				GetType().Name + "] Banner.Show status invalid : " + status
				);
			status = Status.Show;

			Debugger.Log(GetType().Name + "] Banner.Show");
			OnShow();
			visible = true;
		}

		public void Destroy()
		{
			Debugger.Log(GetType().Name + "] Banner.Destroy");
			OnDestroy();
			// Clears the static reference so Default never hands out a destroyed banner.
			if (this == defaultBanner) { defaultBanner = null; }
			visible = false;
		}

		public void Hide()
		{
			Debugger.Log(GetType().Name + "] Banner.Hide");
			// Status stays Show here, so a later Show passes its assert without another Load.
			OnHide();
			visible = false;
		}

		/// <summary>
		/// Every base hook asserts, so a subclass that skips an override is reported when that step
		/// first runs.
		/// </summary>
		protected virtual int GetBannerHeightInPixelImpl()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.GetBannerHeightInPixel called");
			return 0;
		}

		protected virtual void OnInit()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Init called : " + GetType().FullName);
		}

		protected virtual void OnDestroy()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Destroy called : " + GetType().FullName);
		}

		protected virtual void OnHide()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Hide called : " + GetType().FullName);
		}

		protected virtual void OnShow()
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Show called : " + GetType().FullName);
		}

		/// <summary>
		/// 구체적인 Ad SDK 객체에 구현함.
		/// </summary>
		protected virtual void OnLoad(Action<string> callback)
		{
			Debugger.Assert(false, "PriveLio.Promotion.Banner.Load called : " + GetType().FullName);
		}
	}
}
