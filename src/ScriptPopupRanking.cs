/*
 * Shows a ranking popup. It loads the saved weekly score and nickname, uploads a better local
 * score when there is one, then requests reward rules and a page of rank rows from the server.
 * Init starts the load; in GameScene RankCall compares scores first, while elsewhere the requests
 * go out directly. Replies come back through Event: RANK_INFO fills m_listReward via
 * Parsing_Reward, and RANK_MY builds rows via Parsing_Rank, which calls Set_ICON to pick each
 * row's reward from that list. Update repaints the table after rows are added and unlocks touch
 * once the shadow fade ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Globalization;

public class ScriptPopupRanking : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED
    }

    public enum ROW_TYPE
    {
        ITEM,
        MSG,
        VISIT
    }

    public UI_STATE m_UI_SATATE;
    public enum REWARD_TYPE
    {
        PER_UP,
        POINT_UP,
        RANK_UP,
        RANK_DOWN
    }

    public UILabel m_titleLabel;
    public UILabel m_finishDayLabel;

    public UILabel m_myRankLabel;

    public GameObject m_sprite_shadow;
    public GameObject m_item_panel;
    public GameObject m_item_table;
    public GameObject m_row_rank;

    public UILabel m_info_full_user;

    public UILabel m_my_rank;
    public UILabel m_my_nick;
    public UILabel m_my_point;

    public UILabel m_my_rank_mr;
    public UILabel m_my_nick_mr;
    public UILabel m_my_point_mr;

    public GameObject m_my_reward;

    /// <summary>
    /// Offset of the requested page; Parsing_Rank adds it to each row index to number the rows.
    /// </summary>
    int m_mail_startPos;
    int m_mail_length;

    /// <summary>
    /// Set by Parsing_Rank and consumed on the next Update, so the table is repositioned after the
    /// new rows are parented.
    /// </summary>
    bool m_tableRepaint;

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

    Dictionary<string, item_obj> m_dicProduct = new Dictionary<string, item_obj>();

    public struct reward_obj
    {
        public REWARD_TYPE type;
        public int a_val;
        public int item_row;
        public int item_count;
    }

    /// <summary>
    /// Reward rules in server order; Set_ICON picks the first one that a rank or score satisfies.
    /// </summary>
    List<reward_obj> m_listReward = new List<reward_obj>();

    string m_click_rank_type = string.Empty;
    /// <summary>
    /// Raw reward message text kept for Show_RewardList, whose detail popup parses it again from
    /// the start.
    /// </summary>
    string m_reward_info = string.Empty;
    /// <summary>
    /// Weekly score from the saved data, replaced by the local high score when that is higher.
    /// </summary>
    int m_net_highscore;

    // 새롭게 초기화
    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        m_row_rank.SetActive(false);
    }

    /// <summary>
    /// The title is set at once; everything else runs when the saved-data load completes.
    /// </summary>
    public void Init(string _title, string _type)
    {
        m_click_rank_type = _type;

        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            // Both keys are added before the load because the callback reads them back by indexer.
            Dictionary<string, string> netdata = new Dictionary<string, string>();
            netdata.Add("score_week", "0");
            netdata.Add("nick", string.Empty);

            StartCoroutine(Net_ST.I.OFF_Load(netdata, () =>
            {
                string net = "[GET]";
                foreach (string kv in netdata.Keys)
                {
                    net += "  [" + kv + ":" + netdata[kv] + "]";
                }
                Debug.LogWarning(net);

                string s = netdata["score_week"];

                // An empty value counts as 0; a non-numeric one makes int.Parse throw inside the
                // callback.
                if (!string.IsNullOrEmpty(s))
                {
                    m_net_highscore = int.Parse(s);
                }
                else
                {
                    m_net_highscore = 0;
                }

                s = netdata["nick"];
                if (!string.IsNullOrEmpty(s))
                {
                    // A stored nickname replaces the current one, which Parsing_Rank uses to
                    // highlight the player's own rows.
                    STD.I.m_myNick = s;
                }

                RankCall();
            }));
        }
        else
        {
            // Outside GameScene no score is compared or uploaded; the reward rules and the first
            // 100 ranks are requested right after the load.
            Dictionary<string, string> netdata = new Dictionary<string, string>();
            netdata.Add("score_week", "0");
            netdata.Add("nick", string.Empty);

            StartCoroutine(Net_ST.I.OFF_Load(netdata, () =>
            {
                string net = "[GET]";
                foreach (string kv in netdata.Keys)
                {
                    net += "  [" + kv + ":" + netdata[kv] + "]";
                }
                Debug.LogWarning(net);

                string s = netdata["score_week"];

                if (!string.IsNullOrEmpty(s))
                {
                    m_net_highscore = int.Parse(s);
                }
                else
                {
                    m_net_highscore = 0;
                }

                s = netdata["nick"];
                if (!string.IsNullOrEmpty(s))
                {
                    STD.I.m_myNick = s;
                }

                Net_ST.I.Call_RankInfo(this, m_click_rank_type);

                LoadRank(0, 100);

            }));
        }

        m_titleLabel.GetComponent<UILabel>().text = _title;
    }

    /// <summary>
    /// 최고 스테이지 비교해서 높으면 랭킹스코어 올리고 랭킹 가져오기 ㄱㄱ
    /// </summary>
    private void RankCall()
    {
        // The local high score is first raised to the current stage when the stage is higher.
        if (Singleton<PlayerManager>.Instance.highscore < (int)Singleton<BlockManager>.Instance.stage)
            Singleton<PlayerManager>.Instance.highscore = (int)Singleton<BlockManager>.Instance.stage;

        // If the local score beats the saved one, it is reported to the leaderboard and saved, and
        // the rank requests wait for the save. For example, saved 12 and local 15 uploads 15.
        if (m_net_highscore < Singleton<PlayerManager>.Instance.highscore)
        {
            m_net_highscore = Singleton<PlayerManager>.Instance.highscore;

            Dictionary<string, string> netdata = new Dictionary<string, string>();
            netdata.Add("score_week", Singleton<PlayerManager>.Instance.highscore.ToString());

            G.Platform.Game.ReportLeaderboardScore("LeaderboardId", Singleton<PlayerManager>.Instance.highscore);

            StartCoroutine(Net_ST.I.OFF_Save(netdata, () =>
            {
                string net = "[GET]";
                foreach (string kv in netdata.Keys)
                {
                    net += "  [" + kv + ":" + netdata[kv] + "]";
                }
                Debug.LogWarning(net);

                Net_ST.I.Call_RankInfo(this, m_click_rank_type);

                LoadRank(0, 100);

            }));
        }
        else
        {
            // Otherwise the saved value wins: saved 20 and local 15 sets the local high score to
            // 20, and the requests go out at once.
            Singleton<PlayerManager>.Instance.highscore = m_net_highscore;

            Net_ST.I.Call_RankInfo(this, m_click_rank_type);

            LoadRank(0, 100);
        }
    }

    // CALL
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        switch (_type)
        {
            case "ok_방문":
                break;
        }
    }

    // 동기화 임시 공유방법임.
    void Update()
    {
        if (m_tableRepaint)
        {
            m_tableRepaint = false;
            m_item_table.GetComponent<UITable>().Reposition();
            m_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // Touch is blocked until the shadow fade-in component has disabled itself.
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;

            case UI_STATE.READY_TOUCH:
                break;
        }

        // 인터렉션 가능 상태에서만 BACK 버튼 입력 처리
        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            Close();
        }
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.RANK_INFO:
                Parsing_Reward(_msg);
                break;
            // A rank reply, or any other message, also unlocks touch, even if the fade has not
            // finished.
            case MSG_TYPE.RANK_MY:
                Parsing_Rank(_msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
            default:
                STM.I.Default_Event(this, transform, _msg_type, _msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }

    private void OnDragFinished()
    {
    }

    /// <summary>
    /// 랭킹 데이터 얻기
    /// </summary>
    /// <param name="_startPos"></param>
    /// <param name="_length"></param>
    void LoadRank(int _startPos, int _length)
    {
        // The offset is stored so Parsing_Rank can number the returned rows.
        m_mail_startPos = _startPos;
        m_mail_length = _length;

        Net_ST.I.Call_RankMy(this, m_click_rank_type, m_mail_startPos, m_mail_length, null);
    }

    /// <summary>
    /// Expects a count, then per rule a condition type, a threshold and a comma list of id:count
    /// items, then two time tokens, of which the second is used as the reset time.
    /// </summary>
    void Parsing_Reward(MSG_paser msg)
    {
        m_reward_info = msg.GetText();

        string countText = msg.NextToken();
        int count = int.Parse(countText);

        m_listReward.Clear();
        for (int i = 0; i < count; i++)
        {
            try
            {
                reward_obj obj = new reward_obj();
                string conditionType = msg.NextToken();                
                obj.a_val = int.Parse(msg.NextToken());
                // Gold, gem and heart map to fixed rows 0 to 2. Other ids must be numeric and are
                // looked up in the item table; non-numeric ones are skipped.
                string[] itemList = msg.NextToken().Split(',');

                foreach (string temp in itemList)
                {
                    string item_id = temp.Split(':')[0];
                    // The count is stored before the row is checked, so a skipped item's count is
                    // overwritten by the next item's.
                    obj.item_count = int.Parse(temp.Split(':')[1]);

                    int item_row = -1;
                    switch (item_id)
                    {
                        case "gold": item_row = 0; break;
                        case "gem": item_row = 1; break;
                        case "heart": item_row = 2; break;
                        default:
                            int parse = 0;
                            if (!int.TryParse(item_id, out parse))
                            {
                                continue;
                            }
                            item_row = STM.I.Table_FindRow("item", 0, parse.ToString());
                            break;
                    }

                    if (item_row == -1)
                    {
                        Debug.LogError("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + item_id + "]}");
                        continue;
                    }

                    obj.item_row = item_row;

                    // The percent condition and any unknown type map to PER_UP; the other three
                    // types map to POINT_UP, RANK_UP and RANK_DOWN.
                    switch (conditionType)
                    {
                        case "A% 이내":
                        default: obj.type = REWARD_TYPE.PER_UP; break;
                        case "A점 이상": obj.type = REWARD_TYPE.POINT_UP; break;
                        case "A위 이내": obj.type = REWARD_TYPE.RANK_UP; break;
                        case "A위 이외": obj.type = REWARD_TYPE.RANK_DOWN; break;
                    }
                    // Only the first item that resolves to a row is kept; for "gold:100,5:2" the
                    // rule gets row 0 and count 100.
                    break;
                }

                m_listReward.Add(obj);
            }
            catch(Exception e)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + e.Message);
                // Logging and then rethrowing aborts the remaining rules and skips the reset-time
                // parsing.
                throw;
            }
        }

        // 초기화 시간
        try
        {
            string finishTime = msg.NextToken();
            finishTime = msg.NextToken();

            if (!string.IsNullOrEmpty(finishTime))
            {
                // The reset time is shown as time left: 1 day 3 hours 20 minutes gives "1d 3h 20m
                // ". Zero days or hours are left out, but minutes always appear.
                TimeSpan ts = DateTime.ParseExact(finishTime, "yyyy-MM-dd-HH", CultureInfo.InvariantCulture) - DateTime.Now;

                finishTime = string.Empty;
                if (ts.Days > 0)
                {
                    finishTime = finishTime + ts.Days + "d ";
                }
                if (ts.Hours > 0)
                {
                    finishTime = finishTime + ts.Hours + "h ";
                }

                finishTime = finishTime + ts.Minutes + "m ";
            }

            m_finishDayLabel.text = finishTime;
        }
        catch (Exception e)
        {
            // A reset time that fails to parse leaves the label unchanged.
            Debug.Log("랭킹 초기화가 없는 영구테이블:" + e.Message);
        }
    }

    /// <summary>
    /// Reads "rank:points" for the player, then the total user count and the row count, then a
    /// nickname and score for each row.
    /// </summary>
    void Parsing_Rank(MSG_paser msg)
    {
        m_tableRepaint = true;

        string myInfo = msg.NextToken();
        // These two parses sit outside any try, so a bad count throws out before any row is built.
        int userCount = int.Parse(msg.NextToken());
        int rowCount = int.Parse(msg.NextToken());

        try
        {
            m_info_full_user.text = userCount.ToString();
            m_my_nick.text = STD.I.m_myNick;

            // A summary without ':' fails here and leaves the remaining summary labels and the
            // reward icon as they were.
            int rank = int.Parse(myInfo.Split(':')[0]);
            int point = int.Parse(myInfo.Split(':')[1]);

            m_my_rank.text = rank.ToString();
            m_my_point.text = point.ToString();

            Set_ICON(userCount, rank, point, m_my_reward.transform);
        }
        catch
        {
        }

        for (int i = 0; i < rowCount; i++)
        {
            try
            {
                GameObject tempObj = Instantiate(m_row_rank);

                string nick = msg.NextToken();
                // Rows are numbered from the page offset: offset 0 gives 1, 2, 3 and so on.
                int num = m_mail_startPos + 1 + i;
                int point = int.Parse(msg.NextToken());

                tempObj.transform.Find("Label_순위").GetComponent<UILabel>().text = num.ToString();
                // Rows whose nickname equals the player's are drawn yellow; all others are white.
                tempObj.transform.Find("Label_순위").GetComponent<UILabel>().color = nick == STD.I.m_myNick ? Color.yellow : Color.white;
                tempObj.transform.Find("Sprite_본문박스").Find("Label_닉네임").GetComponent<UILabel>().text = nick;
                tempObj.transform.Find("Sprite_본문박스").Find("Label_닉네임").GetComponent<UILabel>().color = nick == STD.I.m_myNick ? Color.yellow : Color.white;
                tempObj.transform.Find("Sprite_본문박스").Find("Label_점수").GetComponent<UILabel>().text = point.ToString();
                tempObj.transform.Find("Sprite_본문박스").Find("Label_점수").GetComponent<UILabel>().color = nick == STD.I.m_myNick ? Color.yellow : Color.white;

                Set_ICON(userCount, num, point, tempObj.transform.Find("Sprite_보상박스"));

                // The row template is hidden in Start, so each copy is activated after parenting.
                tempObj.transform.parent = m_item_table.transform;
                tempObj.transform.localScale = m_item_table.transform.localScale;
                tempObj.SetActive(true);
            }
            catch (Exception e)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + e.Message);
                // Rethrowing stops the loop, so rows after a bad one are not built.
                throw;
            }
        }

        try
        {
            m_my_nick_mr.text = STD.I.m_myNick;
            // The second summary uses the raw strings and is filled only when the separator is
            // present.
            if (myInfo.Contains(":"))
            {
                m_my_rank_mr.text = myInfo.Split(':')[0];
                m_my_point_mr.text = myInfo.Split(':')[1];
            }
        }
        catch { }
    }

    /// <summary>
    /// Walks m_listReward in order and shows the first rule the rank or score meets; if none does,
    /// the icon is hidden.
    /// </summary>
    public void Set_ICON(int _userCount, int _rank, int _point, Transform _icon)
    {
        try
        {
            int index = 0;
            // An empty list throws here, and the catch leaves the icon untouched; a zero user
            // count in the percent test ends the same way.
            reward_obj obj = m_listReward[index];

            bool isCheck = true;
            while (isCheck)
            {
                switch (obj.type)
                {
                    case REWARD_TYPE.PER_UP:
                        // Percent uses integer division: rank 5 of 200 users gives 500/200 = 2,
                        // which matches any threshold of 2 or more.
                        if (_rank * 100 / _userCount <= obj.a_val)
                        {
                            isCheck = false;
                        }
                        break;
                    case REWARD_TYPE.POINT_UP:
                        if (_point >= obj.a_val)
                        {
                            isCheck = false;
                        }
                        break;
                    case REWARD_TYPE.RANK_UP:
                        if (_rank <= obj.a_val)
                        {
                            isCheck = false;
                        }
                        break;
                    case REWARD_TYPE.RANK_DOWN:
                        if (_rank > obj.a_val)
                        {
                            isCheck = false;
                        }
                        break;
                }

                if (isCheck == false)
                {
                    _icon.Find("Label_갯수").GetComponent<UILabel>().text = "x" + obj.item_count;

                    // Column 2 of the item row names the atlas under NguiAtlas, and column 3 names
                    // the sprite.
                    string path = "NguiAtlas/" + STM.I.Table_Text("item", 2, obj.item_row);
                    _icon.Find("Sprite_아이콘").GetComponent<UISprite>().atlas = Resources.Load(path, typeof(UIAtlas)) as UIAtlas;
                    _icon.Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, obj.item_row);
                    break;
                }

                index++;
                if (m_listReward.Count <= index)
                {
                    _icon.gameObject.SetActive(false);
                    break;
                }

                obj = m_listReward[index];
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// The detail popup takes this popup's parent and scale, sits one unit nearer on z and shares
    /// its panel depth. This popup then closes, but only if it is in READY_TOUCH.
    /// </summary>
    public void Show_RewardList()
    {
        // 보상리스트창 생성
        GameObject _PopupMail = Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupRanking_Detail"));
        _PopupMail.GetComponent<ScriptPopupRanking_Detail>().Init("랭킹 보상", m_reward_info);
        _PopupMail.SetActive(true);
        _PopupMail.transform.parent = transform.parent;
        _PopupMail.transform.localScale = transform.localScale;
        _PopupMail.transform.localPosition = transform.localPosition + new Vector3(0, 0, -1);

        _PopupMail.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth;

        // 창 닫기
        Close();
    }

    GameObject Design_Init(GameObject _row, item_obj _obj)
    {
        // 수신일자 연결
        _row.transform.Find("Label_수신일자").GetComponent<UILabel>().text = _obj.date.ToString("yyyy/MM/dd");

        // 새메일 표시 연결
        _row.transform.Find("Sprite_새메일").gameObject.SetActive(_obj.is_new);

        // 읽음 표시 연결
        Color _color = _row.transform.Find("Button_확인").GetComponent<UISprite>().color;
        _color.a = _obj.is_new == true ? 1.0f : 0.5f;
        _row.transform.Find("Button_확인").GetComponent<UISprite>().color = _color;

        switch (_obj.type)
        {
            case ROW_TYPE.VISIT:
                _row.transform.Find("Label_발송자").GetComponent<UILabel>().text = _obj.sander_nick;
                break;
            case ROW_TYPE.ITEM:
                _row.transform.Find("Label_타이틀").GetComponent<UILabel>().text = _obj.title;
                break;
            case ROW_TYPE.MSG:
                _row.transform.Find("Label_타이틀").GetComponent<UILabel>().text = _obj.title;
                _row.transform.Find("Label_발송자").GetComponent<UILabel>().text = _obj.sander_nick;
                break;
        }

        return _row;
    }

    public void Click_ViewDetail(GameObject _val_1)
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_click_rank_type = m_dicProduct[_val_1.name].mail_id;

        Net_ST.I.Call_MailGet(this, m_click_rank_type);
    }

    /// <summary>
    /// 리더보드 호출
    /// </summary>
    public void Click_LeaderBoard()
    {
        G.Platform.Game.ShowLeaderboardUi("LeaderboardId");
    }

    private IEnumerator ProcessStartAuth(ServiceType serviceType, System.Action<AuthResult> completeAction = null)
    {
        var authResult = new AuthResult();
        yield return StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));

        if (completeAction != null)
        {
            completeAction(authResult);
        }
    }

    /// <summary>
    /// Only plays the close tween; the state change makes repeat calls no-ops.
    /// </summary>
    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_UI_SATATE = UI_STATE.CLOSE_ANI;

        GetComponent<UIPlayTween>().Play(true);

        Debug.Log("랭킹 닫기 요청");
    }

    public void Closed()
    {
        // Destroys only once the shadow alpha is below 0.1.
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
