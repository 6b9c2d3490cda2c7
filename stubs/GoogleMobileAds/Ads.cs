// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api; the types src/GoogleMobileAds/Api does not declare): no ad network, requests load and shown ads finish at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top = 0, Bottom = 1, TopLeft = 2, TopRight = 3, BottomLeft = 4, BottomRight = 5, Center = 6 }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize SmartBanner = new AdSize(0, 0, true);
        public AdSize(int width, int height) { Width = width; Height = height; }
        AdSize(int width, int height, bool smart) : this(width, height) { IsSmartBanner = smart; }
        public int Width { get; }
        public int Height { get; }
        public bool IsSmartBanner { get; }
    }

    public class AdRequest
    {
        AdRequest(Builder b) { TagForChildDirectedTreatment = b.childDirected; Extras = new Dictionary<string, string>(b.extras); }
        public bool? TagForChildDirectedTreatment { get; }
        public Dictionary<string, string> Extras { get; }

        public class Builder
        {
            internal bool? childDirected;
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { childDirected = tagForChildDirectedTreatment; return this; }
            public Builder AddExtra(string key, string value) { extras[key] = value; return this; }
            public AdRequest Build() => new AdRequest(this);
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>The native template ad CustomNativeEventArgs carries; the game never loads one.</summary>
    public class CustomNativeTemplateAd { }

    /// <summary>
    /// The ads' OnAdFailedToLoad. Its argument type, AdFailedToLoadEventArgs, is declared by the game's own copy of the
    /// plugin (src/GoogleMobileAds/Api), which this assembly cannot name; so the handlers (object sender,
    /// AdFailedToLoadEventArgs args) are kept as delegates, added with += and removed with -= as an event's are, and
    /// each is called with a new object of its own argument type carrying Message.
    /// </summary>
    public sealed class AdFailedToLoadEvent
    {
        readonly List<Delegate> handlers = new List<Delegate>();

        public static AdFailedToLoadEvent operator +(AdFailedToLoadEvent e, Delegate handler)
        {
            e = e ?? new AdFailedToLoadEvent();
            if (handler != null) e.handlers.Add(handler);
            return e;
        }

        public static AdFailedToLoadEvent operator -(AdFailedToLoadEvent e, Delegate handler)
        {
            if (e != null && handler != null) { int i = e.handlers.LastIndexOf(handler); if (i >= 0) e.handlers.RemoveAt(i); }
            return e;
        }

        internal void Raise(object sender, string message)
        {
            foreach (var h in handlers.ToArray())
            {
                var ps = h.Method.GetParameters();
                var argsType = ps.Length == 2 ? ps[1].ParameterType : typeof(EventArgs);
                var args = Activator.CreateInstance(argsType);
                argsType.GetProperty("Message")?.SetValue(args, message);
                try { h.DynamicInvoke(sender, args); }
                catch (System.Reflection.TargetInvocationException ex) { throw ex.InnerException ?? ex; }
            }
        }
    }

    /// <summary>How the stand-in answers a request: on the next frame, loaded unless the device is offline or there is
    /// no ad unit id.</summary>
    internal static class AdNetwork
    {
        /// <summary>A full-screen ad takes the app to the background while it shows, as on a device.</summary>
        internal static void FullScreen(Action show)
        {
            Engine.Broadcast("OnApplicationFocus", false);
            Engine.Broadcast("OnApplicationPause", true);
            show();
            Engine.Broadcast("OnApplicationPause", false);
            Engine.Broadcast("OnApplicationFocus", true);
        }

        internal static void Load(object sender, string adUnitId, AdRequest request, Action loaded, Action<string> failed)
        {
            Engine.RunLater(() =>
            {
                if (request == null || string.IsNullOrEmpty(adUnitId)) failed("Invalid request");
                else if (Application.internetReachability == NetworkReachability.NotReachable) failed("Network Error");
                else { Debug.Log("[Ads] " + sender.GetType().Name + " loaded (" + adUnitId + ")"); loaded(); }
            });
        }
    }

    /// <summary>The rewarded video. Shown while loaded, it plays to its end at once: it rewards, then closes.</summary>
    public class RewardBasedVideoAd
    {
        /// <summary>The reward the ad unit grants (as set on the ad network's side).</summary>
        internal static readonly Reward UnitReward = new Reward { Type = "Reward", Amount = 1 };

        static RewardBasedVideoAd instance;
        bool loaded;
        string unitId;

        static RewardBasedVideoAd() { Engine.OnReset += () => instance = null; }
        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded;
        public AdFailedToLoadEvent OnAdFailedToLoad { get; set; } = new AdFailedToLoadEvent();
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            unitId = adUnitId;
            AdNetwork.Load(this, adUnitId, request, () => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
                e => { loaded = false; OnAdFailedToLoad?.Raise(this, e); });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) { Debug.Log("[Ads] rewarded video not ready"); return; }
            loaded = false;
            Engine.RunLater(() => AdNetwork.FullScreen(() =>
            {
                Debug.Log("[Ads] rewarded video shown (" + unitId + ")");
                OnAdRewarded?.Invoke(this, new Reward { Type = UnitReward.Type, Amount = UnitReward.Amount });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }));
        }
    }

    /// <summary>A full-screen ad. Shown while loaded, it opens and closes at once.</summary>
    public class InterstitialAd
    {
        readonly string unitId;
        bool loaded, destroyed;

        public InterstitialAd(string adUnitId) { unitId = adUnitId; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public AdFailedToLoadEvent OnAdFailedToLoad { get; set; } = new AdFailedToLoadEvent();
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            AdNetwork.Load(this, unitId, request, () => { if (destroyed) return; loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
                e => { if (destroyed) return; loaded = false; OnAdFailedToLoad?.Raise(this, e); });
        }

        public bool IsLoaded() => loaded && !destroyed;

        public void Show()
        {
            if (!IsLoaded()) { Debug.Log("[Ads] interstitial not ready"); return; }
            loaded = false;
            Engine.RunLater(() => AdNetwork.FullScreen(() =>
            {
                Debug.Log("[Ads] interstitial shown (" + unitId + ")");
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }));
        }

        public void Destroy() { destroyed = true; loaded = false; }
    }

    /// <summary>A banner at a screen edge: loads, then shows until hidden or destroyed.</summary>
    public class BannerView
    {
        readonly string unitId;
        bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { unitId = adUnitId; Size = adSize; Position = position; }

        public AdSize Size { get; }
        public AdPosition Position { get; }
        public bool IsShown { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public AdFailedToLoadEvent OnAdFailedToLoad { get; set; } = new AdFailedToLoadEvent();
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            AdNetwork.Load(this, unitId, request, () => { if (destroyed) return; IsShown = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); },
                e => { if (!destroyed) OnAdFailedToLoad?.Raise(this, e); });
        }

        public void Show() { if (!destroyed) IsShown = true; }
        public void Hide() { IsShown = false; }
        public void Destroy() { destroyed = true; IsShown = false; }
    }
}
