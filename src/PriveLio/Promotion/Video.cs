/*
 * A static factory builds one video ad object per pair of zone keys for a chosen ad network and
 * stores it in a shared dictionary. Each video moves through a status. Initialize runs the network
 * setup and marks it Init. IsAvailable reports ready only in Init and then asks the network. Show
 * marks it Show and pauses game audio, restoring both when the network reports the close. Network
 * subclasses supply the calls by overriding three virtual hooks. A second class drives Vungle
 * full-screen ads: it starts the SDK with an app key, reports a load as "success" or "fail" after
 * polling for up to ten seconds, and passes the SDK's start and finish events to one-shot
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using Debugger = PriveLio.Diagnostics.Debugger;

namespace PriveLio.Promotion
{
    public class Video
    {
        /// <summary>
        /// Create sets zoneId and zoneId2 to key1 and key2 after the subclass constructor has run.
        /// </summary>
        public string zoneId;
        public string zoneId2;
        public bool isReward = true;
        
        static Dictionary<string, int> counts;

        /// <summary>
        /// Starts at None, so IsAvailable returns false and Show asserts until Initialize has run.
        /// </summary>
        protected Status status = Status.None;
        
        #region Video Instance Management

        /// <summary>
        /// Shared across all networks and keyed by key1 + "_" + key2, so keys "abc" and "" give
        /// "abc_".
        /// </summary>
        static Dictionary<string, Video> videoInstance = new Dictionary<string, Video>();

        public bool IsReward { get => isReward; set => isReward = value; }

        /// Create a video instance through it
        /// - (stype) : Type of video.
        /// - (key1) : Key to reference Video service
        /// - (key2) : Key to reference Video service

        public static Video Create ( string stype, string key1, string key2 ) 
        {
            // Dictionary.Add below throws on a duplicate key, so this assert reports a second
            // Create for the same pair before that happens.
            Debugger.Assert(!videoInstance.ContainsKey(key1 + "_" + key2), "Video.Create Fail : Already exist instance. - " + key1 + "_" + key2);

            Video video = null;
	        // Type strings are matched exactly and case-sensitively; any other string leaves video
	        // null, which the assert reports and the method returns.
	        switch ( stype )
            {
                case "vungle":                
			        video = new VungleVideoImpl(key1);
			        break;
                case "adcolony" :
                    video = new AdColonyVideoImpl(key1, key2);
                    break;
                case "applovin":		
                    video = new AppLovinVideoImpl(key1);
                    break;

                case "audiencenetwork":
                    video = new AudienceNetworkVideoImpl(key1);
                    break;
            };
			
            Debugger.Assert(video != null, "Video.Create Fail : UnknownType " + stype);	
            if (video != null)
            {
                video.zoneId = key1;
                video.zoneId2 = key2;
                videoInstance.Add(key1 + "_" + key2, video);
                Debugger.Log(stype.ToString() + ":" + key1 + "_" + key2 + "] Video.Create Done");
            }

            return video;
        }
                
        #endregion
        
        protected enum Status
        {
            None,
            Init,
            Show,
        };
        
        /// Check whether ad to be shown are currently loaded.

        public bool IsAvailable()
        {
            // Both None (never initialized) and Show (now playing) return false without asking the
            // network.
            if (status != Status.Init)
            {
                Debugger.Log("Video.IsAvailable " + this.GetType().Name  + " status is not Init : " + status);
                return false;
            }
            
            return IsAvailableImpl();
        }

        public void Initialize()
        {
            // Status becomes Init only after OnInit returns, so an exception in OnInit leaves the
            // earlier status in place.
            OnInit();
            status = Status.Init;
        }

        /// Show ad.

        public void Show(string zone, Action<bool> onClosed)
        {
            Debugger.Assert(this.status == Status.Init, this.GetType().Name + "] Video.Show status invalid : " + this.status);

            Debugger.Log(this.GetType().Name + ":" + this.zoneId + "] Video.Show");

            // Saves the current pause state so that a game already paused stays paused after the
            // ad instead of being unpaused.
            var alBak = AudioListener.pause;

            status = Status.Show;
            AudioListener.pause = true;
            // The close callback restores audio and calls onClosed before it sets Init, so
            // IsAvailable called inside onClosed still sees Show and returns false.
            OnShow((success) => {
		        Debugger.Log(this.GetType().Name + ":" + this.zoneId + "] Video.Close");
				AudioListener.pause = alBak;
                if ( onClosed != null ) onClosed(success);
                this.status = Status.Init;
            });
        }
        
        #region Wrapping SDK function

        /// <summary>
        /// The base hooks only assert, so every network subclass must override all three.
        /// </summary>
        virtual protected bool IsAvailableImpl()
        {
            Debugger.Assert(false, "PriveLio.Promotion.Video.IsAvaiableVideo called");
            return false;
        }
        
        virtual protected void OnInit()
        {
            Debugger.Assert(false, "PriveLio.Promotion.Video.Init called : " + this.GetType().FullName);
        }
        
        virtual protected void OnShow(Action<bool> onClosed)
        {
            Debugger.Assert(false, "PriveLio.Promotion.Video.Show called : " + this.GetType().FullName);
        }
				
		#endregion
    }

    public class VungleInterstitialImpl : Interstitial
    {

        string appKey;

        public VungleInterstitialImpl(string appKey)
        {
            this.appKey = appKey;

            Debugger.Log("VungleInterstitialImpl.ctor with " + appKey);
        }

        override protected void _Init()
        {
            global::Vungle.init(appKey, string.Empty, string.Empty);
        }

        /// Load ad
        
        System.Action<string> loadedCallback = null;

        override protected void _Load(Action<string> onLoaded)
        {
            Debugger.Log("VungleInterstitialImpl._Load");

            // Stored so the polling coroutine can reach it; each call replaces any earlier pending
            // callback.
            this.loadedCallback = onLoaded;

            // If an ad is already cached, success is reported at once and no polling coroutine is
            // started.
            if (global::Vungle.isAdvertAvailable())
            {
                if ( loadedCallback != null ) {
                    loadedCallback("success");
                    loadedCallback = null;
                }
                return;
            }
            
            // Context.AdManager starts the coroutine that keeps polling until an ad is ready or
            // the wait runs out.
            Context.AdManager.StartCoroutine(CoCheckAdLoaded());
        }

        /// Show interstitial ad.

        System.Action shownCallback = null;
        System.Action<bool, string> closedCallback = null;
        override protected void _Show(Action onShown, Action<bool, string> onClose)
        {
            Debugger.Log("VungleInterstitialImpl.OnShow");

            this.shownCallback = onShown;
            this.closedCallback = onClose;

            // With no ad ready it returns without playing; the stored callbacks stay set and
            // neither one fires from this call.
            if ( !global::Vungle.isAdvertAvailable() ) return;

            // Mutes the SDK's own sound before playback.
            global::Vungle.setSoundEnabled(false);

            Dictionary<string, object> opt = new Dictionary<string, object>();
            opt["incentivized"] = false;
            opt["orientation"] = global::VungleAdOrientation.AutoRotate;

            // Handlers are attached on each show and each one detaches itself after firing, so one
            // show delivers one start and one close.
            global::Vungle.onAdStartedEvent += InterstitialStarted;
            global::Vungle.onAdFinishedEvent += InterstitialClosed;
            global::Vungle.playAdWithOptions(opt);
        }

        void InterstitialClosed(AdFinishedEventArgs args)
        {
            if ( closedCallback != null ) {
                // The flag passed on is whether the call-to-action was clicked, not whether the
                // view finished; the message is always empty.
                closedCallback(args.WasCallToActionClicked, string.Empty);
                closedCallback = null;
            }
            
            Debugger.Log("VungleInterstitialImpl.onAdFinishedEvent - " +
                      "watched time:" + args.TimeWatched + ", " +
                      "total duration:" + args.TotalDuration + ", " +
                      "was call to action clicked:" + args.WasCallToActionClicked + ", " +
                      "is completed view:" + args.IsCompletedView);
            
            global::Vungle.onAdFinishedEvent -= InterstitialClosed;
        }

        void InterstitialStarted()
        {
            if ( shownCallback != null ) {
                shownCallback();
                shownCallback = null;
            }
            
            Debugger.Log("VungleInterstitialImpl.onAdStartedEvent");
            global::Vungle.onAdStartedEvent -= InterstitialStarted;
        }
        
        IEnumerator CoCheckAdLoaded()
        {
            // Real time is used so the ten-second limit does not depend on Time.timeScale.
            float startTime = Time.realtimeSinceStartup;
            // Rechecks after each one-second wait and stops as soon as an ad is available or ten
            // real seconds have passed.
            while ( !global::Vungle.isAdvertAvailable() && Time.realtimeSinceStartup - startTime < 10.0f ) {
                yield return new WaitForSeconds(1.0f);
            }

            if ( global::Vungle.isAdvertAvailable() ) {
                if ( loadedCallback != null ) {
                    loadedCallback("success");
                    loadedCallback = null;
                }
            }
            else {
                // Only a wait that ran past ten seconds reports "fail"; loadedCallback is cleared
                // after either outcome, so it fires at most once.
                if ( Time.realtimeSinceStartup - startTime > 10.0f ) {
                    if ( loadedCallback != null ) {
                        loadedCallback("fail");
                        loadedCallback = null;
                    }
                }
                else {
                    Debugger.Assert(false, "VungleInterstitialImpl.CoCheckAdLoaded elp(" + (Time.realtimeSinceStartup - startTime) + ") avail:" + global::Vungle.isAdvertAvailable());
                }
            }
        }
    
    }
}
