/*
 * Holds the player's per-run item usage, escalating item prices, upgrade levels and flags, and
 * reports achievement progress through G.Platform. Gem changes and upgrade levels are written
 * through Net_ST's offline save, and upgrade levels and the weekly score are read back with
 * OFF_Load, whose callback then starts the ball manager. Run state is copied into and out of
 * UserData by SaveUserdata and LoadUserdata, and GameOver resets items, prices and flags for the
 * next run. Tapjoy currency spend events reach this class once Set_Tapjoy has registered the
 * listener.
 */
using System.Collections.Generic;
using Tapjoy;
using UnityEngine;

public class PlayerManager : Singleton<PlayerManager>, MonoBehaviour_Event
{
    public int ballUpgrade = 0;
    public int beamXUpgrade = 0;
    public int beamYUpgrade = 0;
    public int beamCrossUpgrade = 0;

    /// <summary>
    /// Uses of each item kind in this run, indexed 0 to 3 like the price arrays.
    /// </summary>
    public int[] itemUse = new int[4];
    public int dirtyCount = 1;
    public int useReattackChance = 2;
    public int bgKind = -1;
    public bool gameOvered = false;
    public int lastPlayedStage = 0;
    /// <summary>
    /// Starting first and second prices for each of the four item kinds; GameOver restores
    /// itemPrice1 and itemPrice2 from its two columns.
    /// </summary>
    public int[,] itemPrice = new int[,]
    {
        { 10, 20 },
        { 20, 40 },
        { 30, 60 },
        { 50, 100 }
    };

    /// <summary>
    /// Item use count that GameOver does not reset; it is saved in UserData and drives the item
    /// achievements.
    /// </summary>
    int itemUseAchieve = 0;

    /// <summary>
    /// Price of a kind's purchase while it has not been used this run.
    /// </summary>
    public int[] itemPrice1 = new int[]
    {
        10,20,30,50
    };

    /// <summary>
    /// Price of a kind's purchase once it has been used at least once.
    /// </summary>
    public int[] itemPrice2 = new int[]
    {
        20,40,60,100
    };

    /// <summary>
    /// Base cost per upgrade kind; a level costs this base times the next level number.
    /// </summary>
    public int[] upgradePrice = new int[]
{
        50,75,75,100
};

    public int highscore = -1;
    public int bestscore = -1;

    public int shopState = 0;

    public bool offlined = false;

    public bool bestBreak = false;

    bool isListenerSet = false;

    public bool waitStar = false;

    public void Set_Tapjoy()
    {
        // Keeps the same listener from being registered twice.
        if (!isListenerSet)
        {
            isListenerSet = true;
            Debug.Log("탭조이 리스너 등록");
            G.EventSystem.RegisterListener<OnSpendTapjoyCurrency>(OnSpendTapjoyCurrency);
        }
    }

    void OnSpendTapjoyCurrency(OnSpendTapjoyCurrency e)
    {
        // Passes the event's Balance to Net_ST under "gem", then requests the inventory money.
        Net_ST.I.Call_PrivateValAdd(this, "gem", e.Balance);
        Net_ST.I.Call_InvenMoney(this);
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        STM.I.Default_Event(this, this.transform, _msg_type, _msg);
    }

    public void AddStar(int _value)
    {
        var _netdata = new Dictionary<string, string>();
        // The saved total is Net_ST's INVEN_GEM plus _value, so 120 gems and _value 30 save "150";
        // a negative value lowers it.
        _netdata.Add("gem", ((int)Net_ST.I.INVEN_GEM + _value).ToString());

        // The completion callback only logs the saved key-value pairs.
        StartCoroutine(Net_ST.I.OFF_Save(_netdata, () =>
        {
            string _netstr = "[SET]";
            foreach (string key in _netdata.Keys)
            {
                _netstr += "  [" + key + ":" + _netdata[key] + "]";
            }
            Debug.LogWarning(_netstr);
        }));
    }

    public int GetItemPrice(int _kind)
    {
        // The first purchase of a kind in a run uses itemPrice1, later ones itemPrice2.
        if (itemUse[_kind] == 0)
        {
            return itemPrice1[_kind];
        }
        else
        {
            return itemPrice2[_kind];
        }
    }

    public void UseItem(int _kind)
    {
        itemUseAchieve += 1;

        int achieve = PlayerPrefs.GetInt("AchieveItem", 0);

        // The thresholds add up, so once the count reaches 100 every call reports all three
        // achievements and stores level 3.
        if (itemUseAchieve >= 1)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_1st_Item");
            PlayerPrefs.SetInt("AchieveItem", 1);
            achieve = 1;
        }
        if (itemUseAchieve >= 10)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_ILoveItem");
            PlayerPrefs.SetInt("AchieveItem", 2);
            achieve = 2;
        }
        if (itemUseAchieve >= 100)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Item_Addiction");
            PlayerPrefs.SetInt("AchieveItem", 3);
            achieve = 3;
        }

        // From the second use onward the pair shifts like a Fibonacci step: starting at 10 and 20,
        // the second use gives 20 and 30 and the third 30 and 50, so GetItemPrice returns 10, 20,
        // 30, 50, 80 for successive purchases.
        if (itemUse[_kind] >= 1)
        {
            int _price = itemPrice1[_kind];
            itemPrice1[_kind] = itemPrice2[_kind];
            itemPrice2[_kind] = _price + itemPrice1[_kind];
        }
        Singleton<PlayerManager>.Instance.itemUse[_kind]++;
    }

    public void UpgradeAchieveCheck()
    {
        // The sum of all four upgrade levels drives the achievement tiers at 1, 20 and 40.
        int upgrade = ballUpgrade +
                    beamCrossUpgrade +
                    beamXUpgrade +
                    beamYUpgrade;

        int achieve = PlayerPrefs.GetInt("AchieveUpgrade", 0);

        if (upgrade >= 1)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Upgrade_Start");
            PlayerPrefs.SetInt("AchieveUpgrade", 1);
            achieve = 1;
        }
        if (upgrade >= 20)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Upgrade_InProgress");
            PlayerPrefs.SetInt("AchieveUpgrade", 2);
            achieve = 2;
        }
        if (upgrade >= 40)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Upgrade_Complete");
            PlayerPrefs.SetInt("AchieveUpgrade", 3);
            achieve = 3;

        }
    
    }

    public void SetItemPrice(int _kind, int _use)
    {
        // Replays the price shifts of _use earlier uses the way UseItem makes them: the first use
        // changes nothing and each later one advances the pair once. It starts from the current
        // values, so calling it twice advances the prices twice.
        for (int i = 0; i < _use; i++)
        {
            if (i >= 1)
            {
                int _price = itemPrice1[_kind] ;
                itemPrice1[_kind] = itemPrice2[_kind];
                itemPrice2[_kind] = _price + itemPrice1[_kind];
            }
        }
    }

    public int GetUpgradePrice(int _kind)
    {
        int uplv = 0;
        switch (_kind)
        {
            case 0:
                // -1 means the upgrade is at its maximum and cannot be bought.
                if (ballUpgrade >= GlobalDefines.g_UpgradeBallMax)
                    return -1;
                uplv = ballUpgrade;
                break;
            case 1:
                if (beamXUpgrade >= GlobalDefines.g_UpgradeBeamXMax)
                    return -1;
                uplv = beamXUpgrade;
                break;
            case 2:
                if (beamYUpgrade >= GlobalDefines.g_UpgradeBeamYMax)
                    return -1;
                uplv = beamYUpgrade;
                break;
            case 3:
                if (beamCrossUpgrade >= GlobalDefines.g_UpgradeBeamCrossMax)
                    return -1;
                uplv = beamCrossUpgrade;
                break;
        }
        // Example: kind 1 at level 2 costs (2 + 1) * 75 = 225.
        return (uplv + 1) * upgradePrice[_kind];

    }

    /// <summary>
    /// 게임 오버 되었을 때 호출됩니다.
    /// </summary>
    public void GameOver()
    {
        for (int i = 0; i < 4; i++)
        {
            itemUse[i] = 0;
            itemPrice1[i] = itemPrice[i, 0];
            itemPrice2[i] = itemPrice[i, 1];
        }

        // Reattack chances return to two, while the upgrade levels are kept.
        useReattackChance = 2;
        gameOvered = false;
        offlined = false;
        bestBreak = false;
    }

    /// <summary>
    /// 업그레이드 해준 값을 저장한다
    /// </summary>
    public void UpgradeSave(int _pay)
    {
        var _netdata = new Dictionary<string, string>();
        _netdata.Add("up_ball", ballUpgrade.ToString());
        _netdata.Add("up_beam_x", beamXUpgrade.ToString());
        _netdata.Add("up_beam_y", beamYUpgrade.ToString());
        _netdata.Add("up_beam_cross", beamCrossUpgrade.ToString());
        // The saved gem total is INVEN_GEM plus _pay, so a cost has to be passed as a negative
        // amount to reduce it.
        _netdata.Add("gem", ((int)Net_ST.I.INVEN_GEM + _pay).ToString());
        StartCoroutine(Net_ST.I.OFF_Save(_netdata, () =>
        {
            string _netstr = "[SET]";
            foreach (string key in _netdata.Keys)
            {
                _netstr += "  [" + key + ":" + _netdata[key] + "]";
            }
            Debug.LogWarning(_netstr);
        }));

    }

    #region 유저 데이터(Save, Load) Start

    public void SaveUserdata(ref UserData _data)
    {
        _data.itemUseCount = new int[4];
        for (int i = 0; i < 4; i++)
        {
            _data.itemUseCount[i] = itemUse[i];
        }
        _data.UpgradeLevel = new int[4];
        _data.UpgradeLevel[0] = ballUpgrade;
        _data.UpgradeLevel[1] = beamXUpgrade;
        _data.UpgradeLevel[2] = beamYUpgrade;
        _data.UpgradeLevel[3] = beamCrossUpgrade;
        _data.useReattackChance = useReattackChance;
        _data.itemUseAchieve = itemUseAchieve;
        _data.gameOvered = gameOvered;
        _data.bestBreak = bestBreak;
        // lastPlayedStage is stored in the playGameCount field and read back from it in
        // LoadUserdata.
        _data.playGameCount = lastPlayedStage;
    }


    public void Off_Load()
    {
        var _netdata = new Dictionary<string, string>();
        _netdata.Add("up_ball", "0");
        _netdata.Add("up_beam_x", "0");
        _netdata.Add("up_beam_y", "0");
        _netdata.Add("up_beam_cross", "0");
        _netdata.Add("score_week", "0");

        // The callback reads each key back from the same dictionary once OFF_Load completes; an
        // empty value leaves that field as it is.
        StartCoroutine(Net_ST.I.OFF_Load(_netdata, () =>
        {
            string val = string.Empty;

            val = _netdata["up_ball"];
            if (!string.IsNullOrEmpty(val))
            {
                Singleton<PlayerManager>.Instance.ballUpgrade = int.Parse(val);
                // The loaded ball level is added on top of BallIngre, so running this twice adds
                // it twice.
                Singleton<BallManager>.Instance.BallIngre += Singleton<PlayerManager>.Instance.ballUpgrade;
                Singleton<BallManager>.Instance.IngreLabelRefresh();
            }
            val = _netdata["up_beam_x"];
            if (!string.IsNullOrEmpty(val))
            {
                Singleton<PlayerManager>.Instance.beamXUpgrade = int.Parse(val);
            }

            val = _netdata["up_beam_y"];
            if (!string.IsNullOrEmpty(val))
            {
                Singleton<PlayerManager>.Instance.beamYUpgrade = int.Parse(val);
            }
            val = _netdata["up_beam_cross"];
            if (!string.IsNullOrEmpty(val))
            {
                Singleton<PlayerManager>.Instance.beamCrossUpgrade = int.Parse(val);
            }
            val = _netdata["score_week"];
            if (!string.IsNullOrEmpty(val))
            {
                Singleton<PlayerManager>.Instance.highscore = int.Parse(val);
            }

            // The ball manager is started only after the offline values are in place.
            Singleton<BallManager>.Instance.GameStart1();
        }));
    }

    public void LoadUserdata(UserData _data)
    {
        for (int i = 0; i < 4; i++)
        {
            itemUse[i] = _data.itemUseCount[i];
            // Each kind's prices are advanced according to its saved use count.
            SetItemPrice(i, itemUse[i]);
        }
        useReattackChance = _data.useReattackChance;
        itemUseAchieve = _data.itemUseAchieve;
        gameOvered = _data.gameOvered;
        bestBreak = _data.bestBreak;
        lastPlayedStage = _data.playGameCount;
    }
    #endregion
}
