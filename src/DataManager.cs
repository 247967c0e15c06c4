/*
 * Keeps the player's UserData and moves it between the game managers and storage: the save methods
 * first let managers write into userData, then serialize it to JSON through Net_ST. Loading reads
 * that JSON or, if it is empty, a file in persistentDataPath, and feeds the result back to the
 * managers.
 */
using System.IO;
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
    public enum GameState { BeforeShoot = 0, Aiming = 1, Shooting = 2, GameOver = 3 }

    public UserData userData;

    StringReader reader;

    TextAsset asset;

    public bool loadTry = false;
    public bool loadSuccess = false;

    #region 유저 데이터(Save, Load) Start


    /// <summary>
    /// Only player fields are refreshed before saving; ball and block data keep whatever userData
    /// last held.
    /// </summary>
    public void Save_playerData()
    {
        Singleton<PlayerManager>.Instance.SaveUserdata(ref userData);
        Save_nowData();
    }

    /// <summary>
    ///  현재 데이터만 세이브 PC용
    /// </summary>
    public void Save_nowData()
    {
        Net_ST.I.SAVETEXT("userData", JsonUtility.ToJson(userData, true).Trim());
    }

    /// <summary>
    /// 유저 데이터를 저장합니다.
    /// </summary>
    public void Save_userdata()
    {
        Singleton<BallManager>.Instance.SaveUserdata(ref userData);
        Singleton<BlockManager>.Instance.SaveUserdata(ref userData);
        Singleton<PlayerManager>.Instance.SaveUserdata(ref userData);
        STD.I.PLAYING_STAGE = Singleton<BlockManager>.Instance.stage.ToString();
        Save_nowData();
    }

    /// <summary>
    /// 유저 데이터를 불러옵니다.
    /// </summary>
    public void LoadUserData()
    {
        Load_userData();
    }

    /// <summary>
    /// 유저 데이터를 불러옵니다.
    /// </summary>
    public void Load_userData()
    {
        // Loading is attempted once per instance; later calls return even if the first one failed,
        // so check loadSuccess for the outcome.
        if (loadTry)
            return;

        loadTry = true;

        string _userdata = Net_ST.I.LOADTEXT("userData", string.Empty);
        if (string.IsNullOrEmpty(_userdata))
        {
            string path = string.Empty;
            path = Application.persistentDataPath + "/SaveData" + "_data.json";
            if (File.Exists(path) == false)
                return;
            _userdata = G.ResourceManager.LoadText(path, true);
        }
        if (_userdata == string.Empty)
            return;
        // Only the ball and player managers receive the loaded data here; BlockManager does not.
        userData = JsonUtility.FromJson<UserData>(_userdata);
        Singleton<BallManager>.Instance.LoadUserdata(userData);
        Singleton<PlayerManager>.Instance.LoadUserdata(userData);

        loadSuccess = true;
    }
    #endregion
}
