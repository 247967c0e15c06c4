/*
 * Runs the ranking popup, with a weekly tab and a best-score tab, and switches between online and
 * offline layouts based on Net_ST connectivity. Selecting a tab online first claims any pending
 * weekly reward mail (weekly only), then loads saved scores through OFF_Load; in the InGame scene
 * it merges them with local and stage scores, saves them, and reports the best score. It then
 * requests the reward table and a page of ranks. The Event callback routes the RANK_INFO and
 * RANK_MY replies into parsers that fill m_listReward and build the rank rows. Update drives the
 * tab highlight tween, the weekly countdown, table repositioning and the open/close state machine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ScriptPopupMultiRanking : MonoBehaviour, MonoBehaviour_Event
{
    /// <summary>
    /// Row categories; nothing shown in this class switches on them.
    /// </summary>
    public enum ROW_TYPE
    {
        ITEM,
        MSG,
        VISIT
    }

    /// <summary>
    /// Reward condition kinds parsed from the server's condition text and tested in Set_ICON:
    /// PER_UP is a top-percent cut, POINT_UP a minimum score, RANK_UP a rank at or above a limit,
    /// and RANK_DOWN a rank below a limit.
    /// </summary>
    public enum REWARD_TYPE
    {
        PER_UP,
        POINT_UP,
        RANK_UP,
        RANK_DOWN
    }

    /// <summary>
    /// NONE is only the starting value; GetTabTypeToRankType throws for it, so a real tab must be
    /// set through SetTab before any rank request.
    /// </summary>
    public enum TAB_TYPE
    {
        NONE,
        WEEKLY,
        BEST
    }

    /// <summary>
    /// Lifecycle of the popup: CREATED until the shadow fade-in ends, READY_TOUCH while it accepts
    /// input, CLOSE_ANI while the close tween plays, and CLOSED just before the object is
    /// destroyed.
    /// </summary>
    public enum UI_STATE
    {
        CREATED,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED
    }

    public struct item_obj
    {
        public ROW_TYPE type;

        public string mail_id;

        public DateTime date;

        public bool is_new;

        public string sander_id;

        public string sander_nick;

        public string title;

        public string text;

        public string attach;
    }

    /// <summary>
    /// One reward tier: a_val is the threshold compared against percent, points or rank according
    /// to type; item_row is the resolved item table row; item_count is the amount shown on the
    /// reward icon.
    /// </summary>
    public struct reward_obj
    {
        public REWARD_TYPE type;

        public int a_val;

        public int item_row;

        public int item_count;
    }

    /// <summary>
    /// Gates Close and the back-button check; Close acts only in READY_TOUCH.
    /// </summary>
    public UI_STATE m_UI_SATATE;

    public UILabel m_finishDayLabel;

    /// <summary>
    /// Remaining time until the weekly reset, set in Parsing_Reward and counted down one second at
    /// a time in Update.
    /// </summary>
    private TimeSpan m_leftTime;

    /// <summary>
    /// Stays false until a reset date has been parsed, so no countdown runs before the first
    /// RANK_INFO reply.
    /// </summary>
    private bool m_leftTimeInited;

    /// <summary>
    /// Accumulates scaled frame time; each whole second is subtracted as it is applied to
    /// m_leftTime, so any fraction carries over.
    /// </summary>
    private float m_leftTimeTimer;

    public GameObject m_sprite_shadow;

    public GameObject m_item_panel;

    public GameObject m_item_table;

    public GameObject m_row_rank;

    public GameObject m_my_box;

    public UILabel m_info_full_user;

    public UILabel m_my_rank;

    public UILabel m_my_nick;

    public UILabel m_my_point;

    public GameObject m_my_body;

    public GameObject m_my_reward;

    public UITable m_tab_table;

    public UILabel m_weekly_tab;

    public UILabel m_best_tab;

    // 온라인 UI 리스트
    public GameObject OnlineRoot;
    // 오프라인 UI 리스트
    public GameObject OfflineRoot;

    // 온라인 1줄 UI
    public GameObject ListLine2;
    // 오프라인 1줄 UI
    public GameObject ListLine3;
    // 오프라인 랭킹 UI
    public GameObject ListLine4;

    public GameObject MyBoxLine1;
    public GameObject MyBoxLine2;

    public Color m_rank_emphasis;

    public Color m_rank_base;

    public UILabel m_title_label;

    /// <summary>
    /// Reward tiers in server order; Set_ICON uses the first tier whose condition matches.
    /// </summary>
    private List<reward_obj> m_listReward = new List<reward_obj>();

    /// <summary>
    /// Raw RANK_INFO text, kept so Show_RewardList can pass it unchanged to the detail popup.
    /// </summary>
    private string m_reward_info = string.Empty;

    /// <summary>
    /// Number of rank rows requested per page, starting from position 0.
    /// </summary>
    private int m_rank_count = 100;

    /// <summary>
    /// Start offset of the requested page; Parsing_Rank adds it to the row index to number each
    /// row.
    /// </summary>
    private int m_mail_startPos;

    private int m_mail_length;

    /// <summary>
    /// Set when new rows are built, so that the next Update repositions the table and resets the
    /// scroll view once.
    /// </summary>
    private bool m_tableRepaint;

    /// <summary>
    /// Weekly and best scores read back from OFF_Load; an empty stored value becomes 0.
    /// </summary>
    private int m_net_highscore;

    private int m_net_bestscore;

    private GameObject m_loading;

    private Transform PopParent;

    /// <summary>
    /// Set once the reward mail scan gets past its first list request; until then, selecting the
    /// weekly tab online runs RewardCheck first.
    /// </summary>
    private bool rewardChecked;

    /// <summary>
    /// Starts as NONE so that the first SetTab from Init is never skipped by the same-tab check.
    /// </summary>
    private TAB_TYPE m_tab_type = TAB_TYPE.NONE;
    private bool m_is_popup;
    /// <summary>
    /// Connectivity at the last tab switch; a change in it forces a rebuild even when the same tab
    /// is selected again.
    /// </summary>
    private bool m_lastNetConnected = false;

    /// <summary>
    /// Requests one tab table Reposition in Update; set on every frame of the tab animation because
    /// font sizes change the label widths.
    /// </summary>
    private bool m_isTabTableRepaint;
    private bool m_isTapAnimation;

    /// <summary>
    /// The tab animation blends label, sprite and button colours between these two colours.
    /// </summary>
    public Color tapEnableColor = new Color(1f, 0.8117647f, 0.03921569f);
    public Color tapDisableColor = new Color(0.627451f, 0.627451f, 0.627451f);
    
    /// <summary>
    /// Font sizes the active and inactive tab labels are interpolated between.
    /// </summary>
    private int tapEnableFontSize = 54;
    private int tapDisableFontSize = 40;
    
    /// <summary>
    /// Time scale of the exponential ease-out used for the tab highlight.
    /// </summary>
    private float tapDuration = 0.4f;
    /// <summary>
    /// Base is elapsed unscaled time since the animation started; Time is the eased 0 to 1 progress
    /// computed from it.
    /// </summary>
    private float tapAnimationTimeBase;
    private float tapAnimationTime;

    private UILabel weeklyTapLabel;
    private UILabel bestTabLabel;
    
    private UISprite weeklyTapSprite;
    private UISprite bestTabSprite;

    private UIButton weeklyTapButton;
    private UIButton bestTabButton;
    
    /// <summary>
    /// Hides the row template, which Parsing_Rank clones for each rank entry, and caches the label,
    /// sprite and button under each tab for the Update animation.
    /// </summary>
    private void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        m_row_rank.SetActive(false);

        weeklyTapLabel = m_weekly_tab.GetComponentInChildren<UILabel>();
        weeklyTapSprite = m_weekly_tab.GetComponentInChildren<UISprite>();
        weeklyTapButton = m_weekly_tab.GetComponentInChildren<UIButton>();
        
        bestTabLabel = m_best_tab.GetComponentInChildren<UILabel>();
        bestTabSprite = m_best_tab.GetComponentInChildren<UISprite>();
        bestTabButton = m_best_tab.GetComponentInChildren<UIButton>();
    }

    /// <summary>
    /// Stores the parent used for the loading and OK popups and whether the back button may close
    /// this popup, then opens the weekly tab.
    /// </summary>
    public void Init(Transform _popParent, bool isPopup = true)
    {
        PopParent = _popParent;
        m_is_popup = isPopup;
        SetTab(TAB_TYPE.WEEKLY);
    }

    public void OnWeeklyTabClicked()
    {
        SetTab(TAB_TYPE.WEEKLY);
    }

    public void OnBestTabClicked()
    {
        SetTab(TAB_TYPE.BEST);
    }

    /// <summary>
    /// Skips all work when both the tab and the connection state are unchanged. Otherwise it shows
    /// the online or offline root. Online, weekly goes through RewardCheck on the first visit and
    /// otherwise straight to StartLoad. Offline, it clears the rows and shows local scores with
    /// placeholder values. In every case that passes the early return it restarts the tab
    /// animation.
    /// </summary>
    private void SetTab(TAB_TYPE tabType)
    {
        if(m_tab_type == tabType && m_lastNetConnected == Net_ST.I.IsConnect()) {
            return;
        }
        
        m_tab_type = tabType;
        // Cached before branching, so the next call can tell whether connectivity has changed.
        m_lastNetConnected = Net_ST.I.IsConnect();

        OnlineRoot.SetActive(m_lastNetConnected);
        OfflineRoot.SetActive(!m_lastNetConnected);
        
        if(m_lastNetConnected) {
            if(tabType == TAB_TYPE.WEEKLY) {
                if(rewardChecked) {
                    StartLoad();
                }
                else {
                    // A loading popup covers the mail scan and is destroyed by RewardCheck on each
                    // exit path.
                    m_loading = STM.I.PopupLoading(PopParent);
                    m_loading.transform.localPosition = Vector3.zero;
                    m_loading.transform.localScale = Vector3.one;
                    this.StartCoroutine(RewardCheck());
                }
            }
            else {
                StartLoad();
            }
        }
        else {
            // 네트워크 없는 창으로 갈 경우
            for(var i = 1; i < m_item_table.transform.childCount; i++) {
                Destroy(m_item_table.transform.GetChild(i).gameObject);
            }

            m_finishDayLabel.text = string.Empty;
            m_info_full_user.text = "?";
            m_my_nick.text = STD.I.m_myNick;
            m_my_rank.text = "N/A";

            if(tabType == TAB_TYPE.WEEKLY) {
                // Offline, the weekly tab shows the local highscore and the best tab the local
                // bestscore, with the rank shown as N/A.
                m_my_point.text = string.Format("{0}", Singleton<PlayerManager>.Instance.highscore);
            } else {
                m_my_point.text = string.Format("{0}", Singleton<PlayerManager>.Instance.bestscore);
            }

            UILabel boxLabel = m_my_reward.transform.Find("Label_갯수").GetComponent<UILabel>();
            boxLabel.text = "?";
        }
        
        StartTapAnimation();
    }

    /// <summary>
    /// Claims pending mail before the weekly ranking loads. It lists one mail at a time from offset
    /// 0 and reads the mail id, skips four tokens and reads the title. Mail without the rank marker
    /// title is fetched, deleted and followed by a new list request, so the loop moves on to the
    /// next mail. The first rank-marker mail grants its star reward, is deleted, and ends the scan.
    /// The scan also ends on an empty id, an empty list or a network error.
    /// </summary>
    private IEnumerator RewardCheck()
    {
        Net_ST.QueueObj _result = new Net_ST.QueueObj();
        Net_ST.I.Call_MailList(this, 0, 1);
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
        // If the first list request fails, rewardChecked stays false, so the next weekly selection
        // while online tries the scan again; the ranking still loads now.
        if(_result.IsError != Net_ST.QueueObj.TYPE.NONE) {
            Debug.LogError(string.Concat("네트워크 에러 mList : ", _result.m_netType, "[", _result.m_msg_sand, "]"));
            Destroy(m_loading);
            StartLoad();
            yield break;
        }

        rewardChecked = true;
        // The first token is the mail count; with zero mail the scan is skipped and rewardChecked
        // is still set.
        if(int.Parse(_result.m_msg_receive.NextToken()) > 0) {
            for(;;) {
                string m_rewardMailId = _result.m_msg_receive.NextToken();
                if(string.IsNullOrEmpty(m_rewardMailId))
                {
                    break;
                }

                _result.m_msg_receive.Skip(4);
                string title = _result.m_msg_receive.NextToken();
                if(title != "$@#__Rank~Mail__!%&")
                {
                    _result = new Net_ST.QueueObj();
                    Net_ST.I.Call_MailGet(this, m_rewardMailId);
                    yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
                    if(_result.IsError != Net_ST.QueueObj.TYPE.NONE)
                    {
                        Debug.LogError(string.Concat("네트워크 에러 mGet : ", _result.m_netType, "[", _result.m_msg_sand, "]"));
                        break;
                    }

                    _result = new Net_ST.QueueObj();
                    Net_ST.I.Call_MailDel(this, m_rewardMailId);
                    yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
                    if(_result.IsError != Net_ST.QueueObj.TYPE.NONE)
                    {
                        Debug.LogError(string.Concat("네트워크 에러 mList : ", _result.m_netType, "[", _result.m_msg_sand,
                            "]"));
                        break;
                    }
                }
                else
                {
                    try
                    {
                        string se_string = string.Empty;
                        int _starAmount = 0;
                        // The body is a comma list of key:amount pairs. It is walked from the end
                        // and only the last non-empty pair is used; for example "a:1,b:5," trims
                        // to "a:1,b:5", and 5 stars are granted.
                        string[] tokens = _result.m_msg_receive.NextToken().Trim().Trim(',').Split(',');
                        for(int i = tokens.Length-1; i >= 0; i--)
                        {
                            if(string.IsNullOrEmpty(tokens[i]))
                            {
                                continue;
                            }

                            Debug.Log(tokens[i].Trim());
                            se_string = tokens[i].Trim().Split(':')[0];
                            _starAmount = int.Parse(tokens[i].Trim().Split(':')[1]);
                            Debug.Log(string.Concat("ser : ", se_string, "|", tokens[i]));
                            break;
                        }

                        // The OK popup and the gem grant both use the parsed amount; if parsing
                        // throws, neither runs, but the mail is still deleted below.
                        STM.I.PopupOk(this, PopParent, STM.I.Trans("랭킹 보상"), string.Concat(_starAmount, " ", STM.I.Trans("별")),
                            null, null);

                        AddStar(_starAmount);
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError(ex.Message);
                    }

                    Net_ST.I.Call_MailDel(this, m_rewardMailId);
                    yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
                    // Only one rank reward mail is processed per scan.
                    break;
                }

                Net_ST.I.Call_MailList(this, 0, 1);
                yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
                if(_result.IsError != Net_ST.QueueObj.TYPE.NONE)
                {
                    Debug.LogError(string.Concat("네트워크 에러 mList : ", _result.m_netType, "[", _result.m_msg_sand, "]"));
                    break;
                }
                // A new list reply with a count of 0 means no mail remains.
                if(!(int.Parse(_result.m_msg_receive.NextToken()) > 0))
                {
                    break;
                }
            }
        }

        Destroy(m_loading);
        StartLoad();
    }

    /// <summary>
    /// Adds the value to the current INVEN_GEM total and saves the new total as "gem"; the save
    /// callback only logs the saved pairs.
    /// </summary>
    private void AddStar(int _value)
    {
        Dictionary<string, string> netdata = new Dictionary<string, string>();
        netdata.Add("gem", ((int) Net_ST.I.INVEN_GEM + _value).ToString());
        this.StartCoroutine(Net_ST.I.OFF_Save(netdata,
            delegate
            {
                string text = "[SET]";
                foreach(string text2 in netdata.Keys)
                {
                    string text3 = text;
                    text = string.Concat(text3, "  [", text2, ":", netdata[text2], "]");
                }

                Debug.LogWarning(text);
            }));
    }

    /// <summary>
    /// Maps a tab to the rank key used for the RankInfo and RankMy requests.
    /// </summary>
    private string GetTabTypeToRankType(TAB_TYPE tabType)
    {
        switch(tabType) {
        case TAB_TYPE.WEEKLY:
            return "score_week";
        case TAB_TYPE.BEST:
            return "score_best";
        default:
            throw new ArgumentOutOfRangeException("tabType", tabType, null);
        }
    }

    /// <summary>
    /// Weekly shows the two list-line objects and best shows the third.
    /// </summary>
    private void SetPopupLine(TAB_TYPE tabType)
    {
        ListLine2.gameObject.SetActive(tabType == TAB_TYPE.WEEKLY);
        ListLine3.gameObject.SetActive(tabType == TAB_TYPE.WEEKLY);
        ListLine4.gameObject.SetActive(tabType == TAB_TYPE.BEST);
    }

    /// <summary>
    /// Loads the saved weekly score, best score and nickname. Missing values default to "0" or
    /// empty, and empty values become 0 or leave the current nickname in place. Inside the InGame
    /// scene it continues to RankCall, which merges and saves scores before ranking. In any other
    /// scene it goes straight to RankEnd without saving.
    /// </summary>
    private void StartLoad()
    {
        if(SceneController.GetInstance().CurrentScene == SceneController.SceneList.InGame)
        {
            Dictionary<string, string> netdata = new Dictionary<string, string>();
            netdata.Add("score_week", "0");
            netdata.Add("score_best", "0");
            netdata.Add("nick", string.Empty);
            this.StartCoroutine(Net_ST.I.OFF_Load(netdata,
                delegate
                {
                    string text = "[GET]";
                    foreach(string text2 in netdata.Keys)
                    {
                        string text3 = text;
                        text = string.Concat(text3, "  [", text2, ":", netdata[text2], "]");
                    }

                    Debug.LogWarning(text);
                    string text4 = netdata["score_week"];
                    if(!string.IsNullOrEmpty(text4))
                    {
                        m_net_highscore = int.Parse(text4);
                    }
                    else
                    {
                        m_net_highscore = 0;
                    }

                    text4 = netdata["score_best"];
                    if(!string.IsNullOrEmpty(text4))
                    {
                        m_net_bestscore = int.Parse(text4);
                    }
                    else {
                        m_net_bestscore = 0;
                    }

                    text4 = netdata["nick"];
                    if(!string.IsNullOrEmpty(text4))
                    {
                        STD.I.m_myNick = text4;
                    }

                    RankCall();
                }));
        }
        else
        {
            Dictionary<string, string> netdata = new Dictionary<string, string>();
            netdata.Add("score_week", "0");
            netdata.Add("score_best", "0");
            netdata.Add("nick", string.Empty);
            this.StartCoroutine(Net_ST.I.OFF_Load(netdata,
                delegate
                {
                    string text = "[GET]";
                    foreach(string text2 in netdata.Keys)
                    {
                        string text3 = text;
                        text = string.Concat(text3, "  [", text2, ":", netdata[text2], "]");
                    }

                    Debug.LogWarning(text);
                    string text4 = netdata["score_week"];
                    if(!string.IsNullOrEmpty(text4))
                    {
                        m_net_highscore = int.Parse(text4);
                    }
                    else
                    {
                        m_net_highscore = 0;
                    }

                    text4 = netdata["score_best"];
                    if(!string.IsNullOrEmpty(text4))
                    {
                        m_net_bestscore = int.Parse(text4);
                    }
                    else {
                        m_net_bestscore = 0;
                    }

                    text4 = netdata["nick"];
                    if(!string.IsNullOrEmpty(text4))
                    {
                        STD.I.m_myNick = text4;
                    }

                    RankEnd();
                }));
        }
    }

    /// <summary>
    /// Raises each local score to at least the current stage and combines it with the stored value,
    /// keeping the larger. For example, with stage 12, local highscore 10 and stored 15, the local
    /// score becomes 12 and then 15, and 15 is saved. The best score is reported to the platform
    /// leaderboard, and RankEnd runs only once the save completes.
    /// </summary>
    private void RankCall()
    {
        if((int) Singleton<PlayerManager>.Instance.highscore <
            (int) Singleton<BlockManager>.Instance.stage)
        {
            Singleton<PlayerManager>.Instance.highscore =
                (int) Singleton<BlockManager>.Instance.stage;
        }

        if(m_net_highscore < (int) Singleton<PlayerManager>.Instance.highscore)
        {
            m_net_highscore = (int) Singleton<PlayerManager>.Instance.highscore;
        }
        Singleton<PlayerManager>.Instance.highscore = m_net_highscore;

        Dictionary<string, string> netdata = new Dictionary<string, string>();
        netdata.Add("score_week", Singleton<PlayerManager>.Instance.highscore.ToString());

        if((int) Singleton<PlayerManager>.Instance.bestscore <
            (int) Singleton<BlockManager>.Instance.stage)
        {
            Singleton<PlayerManager>.Instance.bestscore = (int) Singleton<BlockManager>.Instance.stage;
        }

        if(m_net_bestscore > (int) Singleton<PlayerManager>.Instance.bestscore)
        {
            Singleton<PlayerManager>.Instance.bestscore = m_net_bestscore;
        }

        netdata.Add("score_best", Singleton<PlayerManager>.Instance.bestscore.ToString());
        
        // Only the best score goes to the platform leaderboard; the weekly score is saved but not
        // reported.
        G.Platform.Game.ReportLeaderboardScore("LeaderboardId", (int) Singleton<PlayerManager>.Instance.bestscore);
        
        this.StartCoroutine(Net_ST.I.OFF_Save(netdata,
            delegate
            {
                string text = "[GET]";
                foreach(string text2 in netdata.Keys)
                {
                    string text3 = text;
                    text = string.Concat(text3, "  [", text2, ":", netdata[text2], "]");
                }

                RankEnd();
            }));
    }

    /// <summary>
    /// Requests the reward table first, clears the old rows except the first child, and then
    /// requests the first page of ranks. The replies arrive through Event as RANK_INFO and RANK_MY.
    /// </summary>
    private void RankEnd()
    {
        Net_ST.I.Call_RankInfo(this, GetTabTypeToRankType(m_tab_type));
        for(var i = 1; i < m_item_table.transform.childCount; i++)
        {
            Destroy(m_item_table.transform.GetChild(i).gameObject);
        }

        LoadRank(0, m_rank_count);
    }

    /// <summary>
    /// Handles popup button callbacks; the one case listed performs no action.
    /// </summary>
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        switch(_type)
        {
            case "ok_방문":
                break;
        }
    }

    /// <summary>
    /// Resets the ease so that Update animates the newly selected tab from inactive to active.
    /// </summary>
    private void StartTapAnimation()
    {
        m_isTapAnimation = true;
        tapAnimationTime = 0;
        tapAnimationTimeBase = 0;
    }

    /// <summary>
    /// Runs once per frame: tab highlight tween, deferred table repositioning, the weekly
    /// countdown, the CREATED to READY_TOUCH switch, and closing on the back button.
    /// </summary>
    private void Update()
    {
        if(m_isTapAnimation)
        {
            // The animation stops on the frame after progress reaches 0.99, and that frame still
            // applies the values. The ease reaches 0.99 after about 0.27 s of base time, since 1 -
            // 2^(-25t) >= 0.99 needs t >= log2(100)/25.
            if(tapAnimationTime >= 0.99f) {
                m_isTapAnimation = false;
            }

            // The target is the newly selected tab, which grows and turns to the enable colour;
            // the inverse is the other tab, which fades back to the inactive style.
            UILabel targetLabel = m_tab_type == TAB_TYPE.WEEKLY ? weeklyTapLabel : bestTabLabel;
            UILabel inverseLabel = m_tab_type != TAB_TYPE.WEEKLY ? weeklyTapLabel : bestTabLabel;
            
            targetLabel.fontSize = (int)Mathf.Lerp(tapDisableFontSize, tapEnableFontSize, tapAnimationTime);
            inverseLabel.fontSize = (int)Mathf.Lerp(tapEnableFontSize, tapDisableFontSize, tapAnimationTime);
            // Font size changes need ProcessText so that the label dimensions are correct before
            // the tab table is repositioned.
            targetLabel.ProcessText(forceUpdate: false, shouldBeVisible: true);
            inverseLabel.ProcessText(forceUpdate: false, shouldBeVisible: true);

            targetLabel.color = Color.Lerp(tapDisableColor, tapEnableColor, tapAnimationTime);
            inverseLabel.color = Color.Lerp(tapEnableColor, tapDisableColor, tapAnimationTime);
            
            UISprite targetSprite = m_tab_type == TAB_TYPE.WEEKLY ? weeklyTapSprite : bestTabSprite;
            UISprite inverseSprite = m_tab_type != TAB_TYPE.WEEKLY ? weeklyTapSprite : bestTabSprite;

            targetSprite.color = Color.Lerp(tapDisableColor, tapEnableColor, tapAnimationTime);
            inverseSprite.color = Color.Lerp(tapEnableColor, tapDisableColor, tapAnimationTime);
            
            UIButton targetButton = m_tab_type == TAB_TYPE.WEEKLY ? weeklyTapButton : bestTabButton;
            UIButton inverseButton = m_tab_type != TAB_TYPE.WEEKLY ? weeklyTapButton : bestTabButton;

            targetButton.pressed = Color.Lerp(tapDisableColor, tapEnableColor, tapAnimationTime);
            inverseButton.pressed = Color.Lerp(tapEnableColor, tapDisableColor, tapAnimationTime);
            
            targetButton.defaultColor = Color.Lerp(tapDisableColor, tapEnableColor, tapAnimationTime);
            inverseButton.defaultColor = Color.Lerp(tapEnableColor, tapDisableColor, tapAnimationTime);
            
            targetButton.hover = Color.Lerp(tapDisableColor, tapEnableColor, tapAnimationTime);
            inverseButton.hover = Color.Lerp(tapEnableColor, tapDisableColor, tapAnimationTime);
            
            targetButton.UpdateColor(true);
            inverseButton.UpdateColor(true);

            // Progress is computed after it is applied, so the first frame draws at progress 0.
            // Each frame adds at most 0.1 s of unscaled time, so a long frame cannot skip the
            // tween, and the tween still runs while time is paused.
            tapAnimationTime = 1f * (-Mathf.Pow(2f, -10f * tapAnimationTimeBase / tapDuration) + 1f);
            tapAnimationTimeBase += Math.Min(Time.unscaledDeltaTime, 0.1f);
            
            m_isTabTableRepaint = true;
        }
        
        if(m_tableRepaint)
        {
            m_tableRepaint = false;
            // Repositions the rows and returns the scroll view to the top after a new page of rows
            // is built.
            m_item_table.GetComponent<UITable>().Reposition();
            m_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        if(m_isTabTableRepaint)
        {
            m_isTabTableRepaint = false;
            m_tab_table.Reposition();
        }
        
        
        // The countdown runs only on the weekly tab, after a reset date was parsed. For example, 1
        // day, 2 hours, 0 minutes and 5 seconds left shows "1d 2h 5s ", because zero days, hours
        // and minutes are left out while seconds are always shown.
        if(m_leftTimeInited && m_finishDayLabel != null && m_tab_type == TAB_TYPE.WEEKLY)
        {
            m_leftTimeTimer += Time.deltaTime;
            if(m_leftTimeTimer > 1f)
            {
                m_leftTime = m_leftTime.Add(new TimeSpan(0, 0, -1));
                string text = string.Empty;
                if(m_leftTime.Days > 0)
                {
                    text = text + m_leftTime.Days + "d ";
                }

                if(m_leftTime.Hours > 0)
                {
                    text = text + m_leftTime.Hours + "h ";
                }

                if(m_leftTime.Minutes > 0)
                {
                    text = text + m_leftTime.Minutes + "m ";
                }

                text = text + m_leftTime.Seconds + "s ";
                m_finishDayLabel.text = text;
                m_leftTimeTimer -= 1f;
            }
        }

        switch(m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // The popup accepts input once the shadow fade-in component has disabled itself.
                if(!m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }

                break;
        }

        // The back button closes the popup only when it was opened in popup mode and is ready for
        // input.
        if(m_is_popup && m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            Close();
        }
    }

    /// <summary>
    /// Receives server replies. RANK_INFO fills the reward tiers and countdown, RANK_MY builds the
    /// rank rows and enables input, and every other message goes to the shared default handler.
    /// </summary>
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch(_msg_type)
        {
            case MSG_TYPE.RANK_INFO:
                Parsing_Reward(_msg);
                break;
            case MSG_TYPE.RANK_MY:
                Parsing_Rank(_msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
            default:
                STM.I.Default_Event(this, base.transform, _msg_type, _msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }

    private void OnDragFinished()
    {
    }

    /// <summary>
    /// Stores the page start and length so that Parsing_Rank can number rows, then requests that
    /// page of ranks for the current tab.
    /// </summary>
    private void LoadRank(int _startPos, int _length)
    {
        m_mail_startPos = _startPos;
        m_mail_length = _length;
        Net_ST.I.Call_RankMy(this, GetTabTypeToRankType(m_tab_type), m_mail_startPos, m_mail_length, null);
    }

    /// <summary>
    /// Reply layout: a tier count, then for each tier a condition text, a threshold and a comma
    /// list of key:count pairs, followed by an optional reset date. Only the first pair in a tier
    /// that resolves to an item row is used. The keys gold, gem and heart map to rows 0, 1 and 2,
    /// and numeric keys are looked up in the item table. Any parse error in a tier is logged and
    /// rethrown.
    /// </summary>
    private void Parsing_Reward(MSG_paser msg)
    {
        m_reward_info = msg.GetText();
        string text = msg.NextToken();
        int num = int.Parse(text);
        m_listReward.Clear();
        for(int i = 0; i < num; i++)
        {
            try
            {
                reward_obj item = default(reward_obj);
                item.type = REWARD_TYPE.PER_UP;
                string value = msg.NextToken();
                item.a_val = int.Parse(msg.NextToken());
                string[] array = msg.NextToken().Split(',');
                string[] array2 = array;
                // Pairs whose key is neither a known name nor a number, or whose id is not found
                // in the item table, are skipped and the next pair is tried.
                foreach(string text2 in array2)
                {
                    string key = text2.Split(':')[0];
                    item.item_count = int.Parse(text2.Split(':')[1]);
                    int num2 = -1;
                    switch(key)
                    {
                        case "gold":
                            num2 = 0;
                            break;
                        case "gem":
                            num2 = 1;
                            break;
                        case "heart":
                            num2 = 2;
                            break;
                        default:
                            int result;
                            if(!int.TryParse(key, out result))
                            {
                                continue;
                            }

                            num2 = STM.I.Table_FindRow("item", 0, result.ToString());
                            break;
                    }

                    if(num2 == -1)
                    {
                        Debug.LogError("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + key + "]}");
                        continue;
                    }

                    item.item_row = num2;
                    // Unrecognised condition texts fall into the default case, which is the same
                    // as top-percent.
                    switch(value)
                    {
                        case "A% 이내":
                        default:
                            item.type = REWARD_TYPE.PER_UP;
                            break;
                        case "A점 이상":
                            item.type = REWARD_TYPE.POINT_UP;
                            break;
                        case "A위 이내":
                            item.type = REWARD_TYPE.RANK_UP;
                            break;
                        case "A위 이외":
                            item.type = REWARD_TYPE.RANK_DOWN;
                            break;
                    }
                    break;
                }

                m_listReward.Add(item);
            }
            catch(Exception ex)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + ex.Message);
                throw;
            }
        }

        try
        {
            string text3 = msg.NextToken();
            if(!string.IsNullOrEmpty(text3))
            {
                // The date is read in "yyyy-MM-dd-HH" invariant format and compared with local
                // DateTime.Now. The same d/h/m/s text as in Update is written once here, so the
                // label is filled before the first countdown tick.
                TimeSpan ts = DateTime.ParseExact(text3, "yyyy-MM-dd-HH", CultureInfo.InvariantCulture) - DateTime.Now;
                m_leftTime = ts;
                m_leftTimeInited = true;
                text3 = string.Empty;
                if(ts.Days > 0)
                {
                    text3 = text3 + ts.Days + "d ";
                }

                if(ts.Hours > 0)
                {
                    text3 = text3 + ts.Hours + "h ";
                }

                if(ts.Minutes > 0)
                {
                    text3 = text3 + ts.Minutes + "m ";
                }

                text3 = text3 + ts.Seconds + "s ";
            }
            m_finishDayLabel.text = text3;
        }
        catch(Exception ex2)
        {
            // A missing or unparseable date is caught here, and the countdown stays in its earlier
            // state.
            Debug.Log("랭킹 초기화가 없는 영구테이블:" + ex2.Message);
        }
    }

    /// <summary>
    /// Reply layout: own "rank:point", participant count, row count, then a nickname and point for
    /// each row. Header errors are swallowed, so rows are still built, but a row parse error is
    /// rethrown. Rows matching the player's nickname use the emphasis colour. Weekly rows show a
    /// reward box filled by Set_ICON, while best rows hide it and widen the body.
    /// </summary>
    private void Parsing_Rank(MSG_paser msg)
    {
        m_tableRepaint = true;
        string text = msg.NextToken(); //첫페이지 첫값:(본인등급?)
        int num = int.Parse(msg.NextToken()); //참가자수
        int num2 = int.Parse(msg.NextToken()); //게시할목록
        try //게시목록 업데이트
        {
            m_info_full_user.text = num.ToString();
            m_my_nick.text = STD.I.m_myNick;
            string[] array = text.Split(':');
            int num3 = int.Parse(array[0]);
            int num4 = int.Parse(array[1]);
            m_my_rank.text = num3.ToString();
            m_my_point.text = num4.ToString();
            if(m_tab_type == TAB_TYPE.WEEKLY)
            {
                // The weekly rank is also stored globally as PLAYING_RANK.
                STD.I.PLAYING_RANK = num3;
                m_my_body.GetComponent<UIWidget>().rightAnchor.absolute = -100;
                m_my_reward.gameObject.SetActive(true);
                Set_ICON(num, num3, num4, m_my_reward.transform);
            }
            else
            {
                m_my_body.GetComponent<UIWidget>().rightAnchor.absolute = 0;
                m_my_reward.gameObject.SetActive(false);
            }
            
            SetPopupLine(m_tab_type);
        }
        catch
        {
        }

        for(int i = 0; i < num2; i++)
        {
            try
            {
                GameObject gameObject = Instantiate(m_row_rank);
                string text2 = msg.NextToken();
                // Displayed ranks are 1-based and page-relative: with a start of 0, row index 4
                // shows rank 5.
                int num5 = m_mail_startPos + 1 + i;
                int num6 = int.Parse(msg.NextToken());
                bool flag = !string.IsNullOrEmpty(text2) && text2 == STD.I.m_myNick;
                gameObject.transform.Find("Label_순위").GetComponent<UILabel>().text = num5.ToString();
                gameObject.transform.Find("Label_순위").GetComponent<UILabel>().color = flag ? m_rank_emphasis : m_rank_base;
                Transform transform = gameObject.transform.Find("Sprite_본문박스");
                transform.Find("Label_닉네임").GetComponent<UILabel>().text = string.IsNullOrEmpty(text2) ? "no name" : text2;
                transform.Find("Label_닉네임").GetComponent<UILabel>().color = flag ? m_rank_emphasis : m_rank_base;
                // An empty nickname is shown as "no name" in gray, and the gray replaces the
                // emphasis or base colour set on the line before.
                transform.Find("Label_닉네임").GetComponent<UILabel>().color = string.IsNullOrEmpty(text2) ? Color.gray : transform.Find("Label_닉네임").GetComponent<UILabel>().color;
                transform.Find("Label_점수").GetComponent<UILabel>().text = num6.ToString();
                transform.Find("Label_점수").GetComponent<UILabel>().color = flag ? m_rank_emphasis : m_rank_base;
                Transform transform2 = gameObject.transform.Find("Sprite_보상박스");
                if(m_tab_type == TAB_TYPE.WEEKLY)
                {
                    transform.GetComponent<UIWidget>().rightAnchor.absolute = -91;
                    transform2.gameObject.SetActive(true);
                    Set_ICON(num, num5, num6, transform2);
                }
                else
                {
                    transform.GetComponent<UIWidget>().rightAnchor.absolute = 0;
                    transform2.gameObject.SetActive(false);
                }

                // The clone is reparented under the table and activated, because the template was
                // hidden in Start.
                gameObject.transform.parent = m_item_table.transform;
                gameObject.transform.localScale = m_item_table.transform.localScale;
                gameObject.SetActive(true);
            }
            catch(Exception ex)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + ex.Message);
                throw;
            }
        }
    }

    /// <summary>
    /// Walks the reward tiers in order and shows the item_count of the first tier whose condition
    /// holds for this rank, point and user count. The percent test uses integer division: rank 15
    /// of 200 users gives 1500/200 = 7, which matches a tier value of 10. Running past the last
    /// tier hides the icon, and the exception from reading past the list is caught, which ends the
    /// walk. An empty list is also caught and leaves the icon unchanged.
    /// </summary>
    public void Set_ICON(int _userCount, int _rank, int _point, Transform _icon)
    {
        try
        {
            int index = 0;
            reward_obj item_info = m_listReward[index];
            bool flag = true;
            while(flag)
            {
                switch(item_info.type)
                {
                    case REWARD_TYPE.PER_UP:
                        if((_rank * 100) / _userCount <= item_info.a_val)
                        {
                            flag = false;
                        }

                        break;
                    case REWARD_TYPE.POINT_UP:
                        if(_point >= item_info.a_val)
                        {
                            flag = false;
                        }

                        break;
                    case REWARD_TYPE.RANK_UP:
                        if(_rank <= item_info.a_val)
                        {
                            flag = false;
                        }

                        break;
                    case REWARD_TYPE.RANK_DOWN:
                        if(_rank > item_info.a_val)
                        {
                            flag = false;
                        }

                        break;
                }

                if(!flag)
                {
                    _icon.Find("Label_갯수").GetComponent<UILabel>().text = string.Format("{0}", item_info.item_count);
                    return;
                }

                index++;
                if(m_listReward.Count <= index)
                {
                    _icon.gameObject.SetActive(false);
                }

                item_info = m_listReward[index];
            }

            return;
        }
        catch
        {
            return;
        }
    }

    /// <summary>
    /// Opens the platform's own leaderboard UI for the same id that RankCall reports to.
    /// </summary>
    public void Show_LeaderBoard()
    {
        G.Platform.Game.ShowLeaderboardUi("LeaderboardId");
    }

    /// <summary>
    /// Opens the reward detail popup with the raw RANK_INFO text. It is placed as a sibling of this
    /// popup, one unit closer on z and at the same panel depth, and then this popup is closed.
    /// </summary>
    public void Show_RewardList()
    {
        GameObject gameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupRanking_Detail"));
        gameObject.GetComponent<ScriptPopupRanking_Detail>().Init("보상 받기", m_reward_info);
        gameObject.SetActive(true);
        gameObject.transform.parent = base.transform.parent;
        gameObject.transform.localScale = base.transform.localScale;
        gameObject.transform.localPosition = base.transform.localPosition + new Vector3(0f, 0f, -1f);
        gameObject.GetComponent<UIPanel>().depth = base.transform.GetComponent<UIPanel>().depth;
        Close();
    }

    /// <summary>
    /// Ignored unless the popup is ready, so repeated taps or back presses start the close tween
    /// only once.
    /// </summary>
    public void Close()
    {
        if(m_UI_SATATE == UI_STATE.READY_TOUCH)
        {
            m_UI_SATATE = UI_STATE.CLOSE_ANI;
            base.GetComponent<UIPlayTween>().Play(true);
            Debug.Log("랭킹 닫기 요청");
        }
    }

    /// <summary>
    /// Destroys the popup only once the shadow sprite's alpha has dropped below 0.1; at any higher
    /// alpha the call does nothing.
    /// </summary>
    public void Closed()
    {
        if(m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(base.gameObject);
        }
    }
}
