// Stand-in for the ad mediation plug-in behind G.Ads (banner, interstitial and rewarded video).
// No ad network here: each call is logged, an ad "shows" for a few frames, and the outcome is
// what the game would get from a finished ad. A test can make the next reward video fail.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum BannerAdPositionType
{
    Default,
}

public class AdResult
{
    public bool IsSuccess;
}

public class RewardAdResult
{
    public bool IsSuccess;     // the video was watched to its end

    public string GetAdResultMessage(int _reward)
    {
        if (IsSuccess)
            return "별 " + _reward + "개를 받았습니다.";
        return "광고를 끝까지 보지 않아 보상이 없습니다.";
    }
}

public class AdsManager
{
    public BannerAdManager BannerAd = new BannerAdManager();
    public InterstitialAdManager InterstitialAd = new InterstitialAdManager();
    public RewardAdManager RewardAd = new RewardAdManager();
}

public class BannerAdManager
{
    public void Start()
    {
        Debug.Log("[Ads] banner shown");
    }

    public void SetViewStateRef(bool _show, BannerAdPositionType _position)
    {
        Debug.Log("[Ads] banner " + (_show ? "visible" : "hidden"));
    }
}

public class InterstitialAdManager
{
    public const int ShowFrames = 30;                       // how long an ad stays up

    public IEnumerator ProcessShow(string _placement, Action<AdResult> _complete)
    {
        Debug.Log("[Ads] interstitial: " + _placement);
        for (int i = 0; i < ShowFrames; i++)
            yield return null;

        AdResult result = new AdResult();
        result.IsSuccess = true;
        if (_complete != null)
            _complete(result);
    }
}

public class RewardAdManager
{
    public const int ShowFrames = 30;                       // how long a video plays
    public static bool NextShowFails;                       // test hook: the next video is not watched to its end
    public List<string> Shown = new List<string>();         // placement of each video shown

    public IEnumerator ProcessShow(Action<RewardAdResult> _complete, string _placement)
    {
        Shown.Add(_placement);
        Debug.Log("[Ads] reward video: " + _placement);
        for (int i = 0; i < ShowFrames; i++)
            yield return null;

        RewardAdResult result = new RewardAdResult();
        result.IsSuccess = !NextShowFails;
        NextShowFails = false;
        Debug.Log("[Ads] reward video " + (result.IsSuccess ? "finished" : "failed"));
        if (_complete != null)
            _complete(result);
    }
}
