// Stand-in for the sign-in and game-services plug-in behind G.Platform (Google Play Games,
// Game Center, Facebook login). Sign-in always succeeds for a local player with a stable id;
// achievements and leaderboard scores are logged, the UIs asked for are kept in a public field.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum ServiceType
{
    Google,
    GameCenter,
    Facebook,
}

public class AuthResult
{
    public bool IsSuccess;
    public bool IsGameCenterFail;
}

public class SocialInfo
{
    public string Id;
}

public class PlatformManager
{
    public static string LocalPlayerId = "local_player";    // the signed-in player's id (per service, see ProcessGetSocialInfo)

    public GameServices Game = new GameServices();
    public List<ServiceType> SignedIn = new List<ServiceType>();

    // The platform's own game service.
    public ServiceType GameType
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? ServiceType.GameCenter : ServiceType.Google; }
    }

    public bool IsAuth(ServiceType _type)
    {
        return SignedIn.Contains(_type);
    }

    public IEnumerator ProcessAuth(ServiceType _type, AuthResult _result)
    {
        yield return null;
        if (!SignedIn.Contains(_type))
            SignedIn.Add(_type);
        _result.IsSuccess = true;
        _result.IsGameCenterFail = false;
        Debug.Log("[Platform] signed in: " + _type);
    }

    public IEnumerator ProcessGetSocialInfo(ServiceType _type, SocialInfo _info)
    {
        yield return null;
        _info.Id = IsAuth(_type) ? _type.ToString().ToLower() + "_" + LocalPlayerId : string.Empty;
    }
}

public class GameServices
{
    public List<string> UisShown = new List<string>();     // "achievements" or "leaderboard:<id>"

    public void SetAchievementComplete(string _id)
    {
        Debug.Log("[Platform] achievement: " + _id);
    }

    public void ReportLeaderboardScore(string _leaderboardId, int _score)
    {
        Debug.Log("[Platform] leaderboard " + _leaderboardId + ": " + _score);
    }

    public void ShowLeaderboardUi(string _leaderboardId)
    {
        UisShown.Add("leaderboard:" + _leaderboardId);
        Debug.Log("[Platform] leaderboard UI: " + _leaderboardId);
    }

    public void ShowAchievementsUi(Action _callback)
    {
        UisShown.Add("achievements");
        Debug.Log("[Platform] achievements UI");
        if (_callback != null)
            _callback();
    }
}
