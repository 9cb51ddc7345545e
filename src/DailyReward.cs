/*
 * Grants the configured items at most once per calendar day and shows one alert listing them. Once
 * the Wallet is ready (checked in Start or signalled by its loading-done callback), _playing is
 * set and ProcessReward schedules a delayed check; each resume schedules another. The delayed
 * check reads the last reward time from PlayerPrefs once, compares dates, gains items through
 * Wallet and stores the new time.
 */
using System;
using UnityEngine;
using PriveLio;

public class DailyReward : MonoBehaviour {
	[System.Serializable]
	public class ITEM
	{
		public string itemId;	// InventoryItem TID
		public int maxCount;	// 보유가능 갯수
		public int rewardCount;	// 보급갯수
	}

	public LocaleString title;
	public LocaleString message;
	public LocaleString button;
	public ITEM[] items;

	private static string key = "DailyReward";
	private DateTime lastReward;
	private bool init;
	bool _playing;

	private void Awake() {
		Wallet.loadingDoneCallback += OnMsgWalletLoadingDone;
	}

	private void OnDestroy() {
		Wallet.loadingDoneCallback -= OnMsgWalletLoadingDone;
	}

	private void Start () {
		if (Wallet.IsValid())
		{
			_playing = true;
			ProcessReward();
		}
	}

	void OnMsgWalletLoadingDone()
	{
		_playing = true;
		ProcessReward();
	}

	private void Load() {
		if (!_playing) return;

		// Runs only once per instance. A missing or unparseable stored value is replaced with now,
		// so the first day gives no reward.
		if (init) return;
		init = true;

		DateTime now = DateTime.Now;

		bool containKey = false;
		if (PlayerPrefs.HasKey(key)) {
			containKey = true;
			string value = PlayerPrefs.GetString(key);
			try {
				lastReward = Convert.ToDateTime(value);
			} catch (System.Exception e) {
				Debug.Log(e.Message);
				containKey = false;
			}
		} 
		
		if(!containKey) {
			lastReward = now;
			PlayerPrefs.SetString(key, lastReward.ToString());	
		}
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause) return;
		
		ProcessReward();
	}

	private void ProcessReward()
	{
		// Cancelling first means a Start call and a resume that come close together collapse into
		// a single check.
		CancelInvoke("DelayProcessReward");
		Invoke("DelayProcessReward", delayTime);
	}


	public float delayTime = 1f;
	private void DelayProcessReward()
	{
		if (!_playing) return;

		Load();

		DateTime now = DateTime.Now;
		// If the clock reads earlier than the stored time, nothing is granted and the stored time
		// is kept.
		if (now > lastReward)
		{
			// Compares calendar dates, not elapsed time: a reward at 23:50 allows another at 00:10
			// the next day.
			if (now.Year != lastReward.Year || now.Month != lastReward.Month || now.Day != lastReward.Day)
			{
				string rewards = string.Empty;
				for (int i = 0; i < items.Length; ++i)
				{
					ITEM item = items[i];
					var v = Wallet.Get(item.itemId);
					if (v != null)
					{
						int count = Wallet.GetItemCount(item.itemId);
						
						if (item.maxCount <= 0 || count < item.maxCount)
						{
							// A maxCount of zero or less means no cap. Otherwise the gift is
							// clipped to the room left: maxCount 5, count 3 and rewardCount 4 give
							// 2.
							int rewardCount = item.maxCount <= 0 ? item.rewardCount : Mathf.Min(item.rewardCount, item.maxCount - count);
							Wallet.Gain(item.itemId, rewardCount, "daily");
							
							if (rewards.Length > 0)
							{
								rewards += ", ";
							}

							rewards += string.Format("{0}({1})", v.name, rewardCount);
						}
					}
				}

				lastReward = now;
				PlayerPrefs.SetString(key, lastReward.ToString());	
				Wallet.Save();

				if (rewards.Length > 0 && title.ToString().Length > 0 && message.ToString().Length > 0 && button.ToString().Length > 0)
				{
					Platform.SystemAlert(title.ToString(), message.ToString() + "\r\n" + rewards, button.ToString(), null, null);
				}
			}
		}
	}
}
