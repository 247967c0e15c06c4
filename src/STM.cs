/*
 * Gathers shared client helpers in one object created by a static initializer and reached through
 * I. Each popup builder loads a prefab from Resources, initialises its script, parents it under a
 * given transform and raises its panel depth ten above that parent; Default_Event turns server
 * error codes into such popups. CSV tables are read synchronously from streaming assets into a
 * cache keyed by file name. Trans uses the "lang" table, with the column chosen by Lang_X, to
 * translate text. It also wraps local notifications, toasts and PlayerPrefs, and loads textures
 * through a disk cache.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine.SocialPlatforms;
using EasyMobile;
using System.Collections;
using UnityEngine.XR.iOS;

public class STM {

    /// <summary>
    /// Looked up once, in the constructor. If no GUI_Mgr object exists at that moment, it stays
    /// null and GetSOCKET returns null from then on.
    /// </summary>
    private NetSocket NET_SOCKET = null;

    #region Member Variables
    /// <summary>
    /// Created by a static initializer rather than lazily, so the GUI_Mgr lookup happens only once,
    /// whenever the runtime initialises STM.
    /// </summary>
    private static STM instance = new STM();        // 싱글톤 패턴
    /// <summary>
    /// Parsed tables keyed by file name; each grid is indexed [row][column].
    /// </summary>
    private Dictionary<string, string[][]> Dic_DataTable = new Dictionary<string, string[][]>();        // ReadCsvTable 에서 내부적으로 사용중  

    private bool m_pre_press_back = false;
    private object m_last_press_popup = null;
    #endregion

    #region Property
    /// <summary>
    /// -1 means not resolved yet; Lang_X fills it in on the first read.
    /// </summary>
    private int m_lang_x = -1;
    #endregion


    #region 생성자
    private STM()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;      // disable screen dimming

        try
        {
            // Find returns null when the object is absent, and GetComponent on null throws; the
            // empty catch then leaves NET_SOCKET null.
            NET_SOCKET = GameObject.Find("GUI_Mgr").GetComponent<NetSocket>();
        }
        catch { }
    }
    #endregion

    #region Getter, Setter
    public static STM I
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// A back-key handshake across two calls by the same owner. On the frame Escape is released, it
    /// records _obj and returns false. On a later call from that same object, while Escape is not
    /// being released, it returns true once and clears the state. Example: a popup calling this in
    /// each Update gets false on the release frame and true on the next frame. Calls from any other
    /// object return false.
    /// </summary>
    public bool Is_PRESS_BACK(object _obj)
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            m_pre_press_back = true;
            m_last_press_popup = _obj;
            return false;
        }
        else
        {
            if (m_pre_press_back == true && m_last_press_popup == _obj)
            {
                m_last_press_popup = null;
                m_pre_press_back = false;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resolves once and then caches the result. It starts at 0, switches to the enum value named
    /// EN if there is one, then switches to the value whose name equals Net_ST.I.m_LANG, ignoring
    /// case; an unknown language therefore falls back to EN. The result is used as a column index
    /// of the lang table. Setting -1 makes the next read resolve again.
    /// </summary>
    public int Lang_X
    {
        get
        {
            if (m_lang_x != -1)
            {
                return m_lang_x;
            }
            else
            {
                m_lang_x = 0;

                foreach (TABLE_LANG_X aNum in System.Enum.GetValues(typeof(TABLE_LANG_X)))
                {
                    if (aNum.ToString().ToUpper() == "EN")
                    {
                        m_lang_x = (int)aNum;
                    }
                }
                foreach (TABLE_LANG_X aNum in System.Enum.GetValues(typeof(TABLE_LANG_X)))
                {
                    if (aNum.ToString().ToUpper() == Net_ST.I.m_LANG.ToUpper())
                    {
                        m_lang_x = (int)aNum;
                    }
                }
            }

            return m_lang_x;
        }
        set { m_lang_x = value; }
    }





    #endregion


    #region Public method - NCM (Not Changing Methodname)

    // For Popup making easy
    public GameObject PopupEyecatch(Transform _parent, bool _IsFadeOut, string _moveScene)
    {
        // In this overload the popup is activated before Init, whereas the overload taking a
        // callback calls Init first. Assigning transform.parent keeps the world position, and the
        // scale is then set to the parent's own localScale.
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupEyeCatch"));

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;

        child_popup.GetComponent<ScriptPopupEyeCatch>().Init(_IsFadeOut, _moveScene);
        return child_popup;
    }

    // For Popup making easy
    public GameObject PopupEyecatch(Transform _parent, bool _IsFadeOut, System.Action _completeCallback = null)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupEyeCatch"));

        child_popup.GetComponent<ScriptPopupEyeCatch>().Init(_IsFadeOut, _completeCallback);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;

        return child_popup;
    }

    /// <summary>
    /// Has no script init and no depth change; the caller is left to remove the returned object.
    /// </summary>
    public GameObject PopupLoading(Transform _parent)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupLoading"));

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;

        return child_popup;
    }


    /// <summary>
    /// Parents the item to the sender itself, offsets z by -1 from the sender's localPosition and
    /// sets its panel depth ten above the sender's. The sender must carry a UIPanel, or the depth
    /// read throws.
    /// </summary>
    public GameObject FlyItem(MonoBehaviour _sender, Vector3 _pos_start, Vector3 _pos_end, string _item_id, EventDelegate _end_ED)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/FlyItem"));

        child_popup.SetActive(true);
        child_popup.transform.parent = _sender.transform;
        child_popup.transform.localScale = _sender.transform.localScale;
        child_popup.transform.localPosition = _sender.transform.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _sender.GetComponent<UIPanel>().depth + 10;
        child_popup.GetComponent<ScriptFlyItem>().init_fly(_sender, _pos_start, _pos_end, _item_id, _end_ED);

        return child_popup;
    }

    /// <summary>
    /// Init runs before activation and parenting. The -1 z offset and a panel depth ten above the
    /// parent place the popup over that panel; a parent without a UIPanel makes the depth line
    /// throw.
    /// </summary>
    public GameObject PopupExit(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method, string _Ok_return, string _Cancel_method = null, string _Cancel_return = null, ScriptPopupExit.POPUP_TYPE _view_type = ScriptPopupExit.POPUP_TYPE.EXIT)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupExit"));

        child_popup.GetComponent<ScriptPopupExit>().init_yes_no(_sender, _Ok_method, _Ok_return, _Cancel_method, _Cancel_return, _title, _text, _view_type);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;
        child_popup.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return child_popup;
    }


    /// <summary>
    /// Follows the same steps as PopupExit but with the pause prefab; the method names and return
    /// values default to null.
    /// </summary>
    public GameObject PopupPause(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method = null, string _Ok_return = null, string _Cancel_method = null, string _Cancel_return = null, ScriptPopupPause.POPUP_TYPE _view_type = ScriptPopupPause.POPUP_TYPE.EXIT)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupPause"));

        child_popup.GetComponent<ScriptPopupPause>().init_yes_no(_sender, _Ok_method, _Ok_return, _Cancel_method, _Cancel_return, _title, _text, _view_type);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;
        child_popup.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return child_popup;
    }

    public GameObject PopupPauseHasMain(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method = null, string _Ok_return = null, string _Cancel_method = null, string _Cancel_return = null, ScriptPopupPause.POPUP_TYPE _view_type = ScriptPopupPause.POPUP_TYPE.EXIT)
    {
        // Differs from PopupPause only in the prefab it loads; both are driven by
        // ScriptPopupPause.
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupPause_hasMain"));

        child_popup.GetComponent<ScriptPopupPause>().init_yes_no(_sender, _Ok_method, _Ok_return, _Cancel_method, _Cancel_return, _title, _text, _view_type);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;
        child_popup.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return child_popup;
    }

    /// <summary>
    /// The callback is given as a method name and a return string, both passed on to
    /// ScriptPopupOk.init_ok.
    /// </summary>
    public GameObject PopupOk(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method = null, string _Ok_return = null)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupOk"));

        child_popup.GetComponent<ScriptPopupOk>().init_ok(_sender, _Ok_method, _Ok_return, _title, _text);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;
        child_popup.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return child_popup;
    }

    /// <summary>
    /// The callback is given as an EventDelegate; Default_Event uses this overload for login
    /// errors.
    /// </summary>
    public GameObject PopupOk(MonoBehaviour _sender, Transform _parent, string _title, string _text, EventDelegate _ok_ED)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupOk"));

        child_popup.GetComponent<ScriptPopupOk>().init_ok(_sender, _ok_ED, _title, _text);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;
        child_popup.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return child_popup;
    }

    public GameObject PopupYesNo(MonoBehaviour _sender, Transform _parent, string _title, string _text, string _Ok_method = null, string _Ok_return = null, string _Cancel_method = null, string _Cancel_return = null)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupYesNo"));

        // Loads the yes/no prefab but drives it through the same ScriptPopupOk component, using
        // its init_yes_no.
        child_popup.GetComponent<ScriptPopupOk>().init_yes_no(_sender, _Ok_method, _Ok_return, _Cancel_method, _Cancel_return, _title, _text);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;
        child_popup.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return child_popup;
    }

    /// <summary>
    /// Unlike the other builders, the callback name and return value come before the title and
    /// text. _order and _isMultiLine are passed through to ScriptPopupText.
    /// </summary>
    public GameObject PopupText(MonoBehaviour _sender, Transform _parent, string _Ok_method, string _Ok_return, string _title, string _text = "", string _order = "", bool _isMultiLine = true)
    {
        GameObject child_popup = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupText"));

        child_popup.GetComponent<ScriptPopupText>().init_ok(_sender, _Ok_method, _Ok_return, _title, _text, _order, _isMultiLine);

        child_popup.SetActive(true);
        child_popup.transform.parent = _parent;
        child_popup.transform.localScale = _parent.localScale;
        child_popup.transform.localPosition = _parent.localPosition + new Vector3(0, 0, -1);

        child_popup.GetComponent<UIPanel>().depth = _parent.GetComponent<UIPanel>().depth + 10;

        return child_popup;
    }

    /// <summary>
    /// Returns without a popup when the sender or parent is null or the code is not listed (the
    /// default case), so callers can route every message here. Codes flagged as login errors get an
    /// OK button that loads CiScene through MoveCi. The rest get an OK with no callback.
    /// </summary>
    public void Default_Event(MonoBehaviour _sender, Transform _parent, MSG_TYPE _msg_type, MSG_paser _msg)
    {
        if (_sender == null) return;
        if (_parent == null) return;

        string orderString = string.Empty;
        bool loginErrorCheck = false;

        switch (_msg_type)
        {
            case MSG_TYPE.SERVER_MSG_BAD_CHUNK: orderString = "청크값이 틀렸음"; loginErrorCheck = true; break;
            case MSG_TYPE.SERVER_MSG_TYPE_NOT_FOUND: orderString = "없는 형식을 요청"; break;
            case MSG_TYPE.SERVER_MSG_EMPTY_PACKET: orderString = "빈 메세지를 보냈음"; break;
            case MSG_TYPE.SERVER_MSG_SERVER_BUSY: orderString = "서버 혼잡, 20초 뒤에 재시도 바람"; break;
            case MSG_TYPE.SERVER_MSG_DUPLICATE_LOGIN: orderString = "다른 기기에서 해당 계정으로 접속을 하였습니다.\n게임을 종료 합니다."; loginErrorCheck = true; break;
            case MSG_TYPE.SERVER_MSG_BLOCK_USER:
                {
                    // Reads two tokens in order. The first is the end of the block, which must
                    // match yyyy-MM-dd-HH-mm exactly or ParseExact throws out of this method. The
                    // second is the reason text.
                    DateTime blockDateTime = DateTime.ParseExact(_msg.NextToken(), "yyyy-MM-dd-HH-mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
                    orderString = "시스템에 의해 " + blockDateTime.ToString("[yyyy년 MM월 dd일 HH시]") + " 까지\n 게임 접속을 제한 합니다.\n사유 : " + _msg.NextToken();
                }
                break;
            case MSG_TYPE.SERVER_MSG_FAIL: orderString = "실패"; break;
            case MSG_TYPE.SERVER_MSG_LOGIN_FIRST: orderString = "로그인 먼저 해야함"; break;
            case MSG_TYPE.SERVER_MSG_REQ_INVALID_VAL: orderString = "잘못된 값을 요청하였음"; break;
            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID: orderString = "아이디를 찾을 수 없습니다."; break;
            case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST: orderString = "로그아웃을 먼저 해야함"; loginErrorCheck = true; break;
            case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL: orderString = "이미 등록된 값 [유니크 Value]"; break;
            case MSG_TYPE.SERVER_MSG_NO_PUSH_ID: orderString = "Push 값 미등록"; break;
            case MSG_TYPE.SERVER_MSG_NO_OS_TYPE: orderString = "OS 타입(1:and,2:ios) 값 미등록"; break;
            case MSG_TYPE.SERVER_MSG_PASSWORD_WRONG: orderString = "패스워드 틀렸음"; break;
            case MSG_TYPE.SERVER_MSG_NO_TASK_PERMISSION: orderString = "작업 권한이 없음"; break;
            case MSG_TYPE.SERVER_MSG_SOCIAL_TOKENS_EXPIRE: orderString = "Social 엑세스토큰 이 유효하지않음"; break;
            case MSG_TYPE.SERVER_MSG_DB_MAINTENANCE: orderString = "서버 점검중\n" + _msg.NextToken(); break;
            default: return;
        }

        if (loginErrorCheck == true)
        {
            PopupOk(_sender, _parent, "오류", orderString, new EventDelegate(MoveCi));
        }
        else
        {
            PopupOk(_sender, _parent, "오류", orderString, null, null);
        }
    
    }

    /// <summary>
    /// Loads the scene by name, so CiScene must be in the build's scene list.
    /// </summary>
    public void MoveCi()
    {
        SceneManager.LoadScene("CiScene");
    }

    public string PATH_SA(string _filePath)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return Application.streamingAssetsPath + "/" + _filePath;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "file://" + Application.streamingAssetsPath + "/" + _filePath;
        }
        else
        {
            return "file://" + Application.streamingAssetsPath + "/" + _filePath;
        }
    }


    public void RequestLocalNotificationPermissions()
    {
        NotificationManager.RequestPermissions();
    }

    /// <summary>
    /// Schedules a single notification _sec seconds from now, with no repeat. Weekly repeats come
    /// from callers scheduling several IDs, as STD.FourWeekPush does.
    /// </summary>
    public void Local_PUSH(string _id , string _title, string _msg, int _sec)
    {

        NotificationManager.ScheduleLocalNotification(_id, _title, _msg, _sec, null, eNotificationRepeatInterval.NONE);
        
    }

    public void Local_PUSH_CancelAll()
    {
        NotificationManager.CancelAllLocalNotifications();
    }




    // 테이블 관련 함수
    public int Table_Num(string _u8csv_fileName, int _x, int _y)
    {
        // Parses the cell at column _x, row _y as an integer. A table that failed to load, an
        // index out of range or non-numeric text all throw.
        string[][] u8str = Table_Load(_u8csv_fileName);
        return int.Parse(u8str[_y][_x]);
    }

    public string Table_Text(string _u8csv_fileName, int _x, int _y)
    {
        string[][] u8str = Table_Load(_u8csv_fileName);
        return u8str[_y][_x];
    }
    
    public int Table_FindRow(string _u8csv_fileName, int _targetX, string _findVal)
    {
        string[][] u8str = Table_Load(_u8csv_fileName);

        // Drops every CR, then turns each LF into CRLF, so "a\nb" and "a\r\nb" both compare as
        // "a\r\nb". Returns the first matching row, or -1; a row shorter than _targetX + 1 makes
        // the indexer throw.
        string checkValue = _findVal.Replace("\r", string.Empty).Replace("\n", "\r\n");
        for (int i = 0; i < u8str.Length; i++)
        {
            if (checkValue.Equals(u8str[i][_targetX]))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the cached grid when there is one; a null entry is removed and reloaded. Otherwise
    /// it reads table/&lt;name&gt;.u8csv from streaming assets synchronously, spinning until WWW
    /// finishes, which holds up the calling frame. Any error is logged and null is returned without
    /// caching, so the next call retries.
    /// </summary>
    private string[][] Table_Load(string _u8csv_fileName)
    {
        try
        {
            if (Dic_DataTable.ContainsKey(_u8csv_fileName) == true)   // ContainsKey는 키값이 있는지 없는지 true, false 로 반환
            {
                if (Dic_DataTable[_u8csv_fileName] == null)
                {
                    Dic_DataTable.Remove(_u8csv_fileName);
                }
                else
                {
                    return Dic_DataTable[_u8csv_fileName];
                }
            }

            using WWW www = new WWW(STM.I.PATH_SA("table/" + _u8csv_fileName + ".u8csv"));
            while (!www.isDone) { }

            CsvParser csvParser = new CsvParser();
            using (StringReader textStream = new StringReader(www.text))
            {
                string[][] grid = csvParser.Parse(textStream);
                Dic_DataTable.Add(_u8csv_fileName, grid);
                return Dic_DataTable[_u8csv_fileName];
            }
        }
        catch (Exception e)
        {
            Debug.LogError("TableLoad 에러 : " + e.ToString());
        }

        return null;
    }

    /// <summary>
    /// Blocks in the same way as Table_Load until the request finishes, then returns the body text.
    /// </summary>
    public string GetResource_String(string _filePath)
    { 
        using WWW www = new WWW(_filePath);
        while (!www.isDone){ }
        
        return www.text;
    }

    /// <summary>
    /// Uses the same blocking wait, then builds an AudioClip from the response.
    /// </summary>
    public AudioClip GetResource_Sound(string _filePath)
    {
        WWW www = new WWW(_filePath);
        while (!www.isDone) { }

        return www.GetAudioClip();
    }

    public void SaveString(string _key, string _val)
    {
        PlayerPrefs.SetString(_key, _val);
    }

    /// <summary>
    /// PlayerPrefs returns an empty string for a missing key.
    /// </summary>
    public string LoadString(string _key)
    {
        return PlayerPrefs.GetString(_key);
    }
    public NetSocket GetSOCKET()
    {
        return NET_SOCKET;
    }

    /// <summary>
    /// Replaces each &lt;...&gt; tag with replaceStr, then collapses runs of CRLF in three passes
    /// of four, three and two. Example: six CRLFs become three after the first pass and one after
    /// the second; five become two, then one.
    /// </summary>
    public string ReplaceHtmlTag(string orgText, string replaceStr)
    {
        string regexPattern = "<[^>]+>";
        Regex rex = new Regex(regexPattern);
        string resultText = rex.Replace(orgText, replaceStr);

        // 공백 제거
        resultText = resultText.Replace("\r\n\r\n\r\n\r\n", "\r\n");
        resultText = resultText.Replace("\r\n\r\n\r\n", "\r\n");
        resultText = resultText.Replace("\r\n\r\n", "\r\n");
        resultText = resultText.Replace("&nbsp;", " ");

        return resultText;
    }


    /// <summary>
    /// Always logs. A short native toast appears only on iOS and Android; other platforms just log.
    /// The title is used only in the log line.
    /// </summary>
    public void ShowToast(string messgae, string title = "")
    {
        Debug.Log("SHOW TOAST : " + messgae + " - " + title);

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    NPBinding.UI.ShowToast(messgae, eToastMessageLength.SHORT); 
                } break;
            case RuntimePlatform.Android:
                {
                    NPBinding.UI.ShowToast(messgae, eToastMessageLength.SHORT);
                } break;
        }

        return;
    }

    // For Localization  ==========================================================
    public string Trans(string _origin_text)
    {
        // Looks up the row of the lang table whose first column equals the text, takes column
        // Lang_X of that row and reverses its Arabic runs. Example: text found in row 5 with
        // Lang_X 2 yields cell [5][2]. With no match, the input is returned unchanged. An
        // exception is logged, and whatever value is held at that point is returned.
        try
        {
            int table_N = STM.I.Table_FindRow("lang", 0, _origin_text);

            if (table_N >= 0)
            {
                _origin_text = STM.I.Table_Text("lang", STM.I.Lang_X, table_N);
                _origin_text = Invert_ArabicText(_origin_text);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Localization 에러:" + ex.Message);
        }

        return _origin_text;
    }

    /// <summary>
    /// Reverses each run of consecutive Arabic characters in place, keeping the runs in their
    /// original order. Encoding.Unicode is little-endian UTF-16, so odd bytes are high bytes, and a
    /// high byte of 6 marks U+0600 to U+06FF. The char index is the byte index divided by 2.
    /// </summary>
    static string Invert_ArabicText(string s)
    {
        // From Wikipedia: Each Arabic letter in Unicode occupies two positions:
        // one for Isolated and Final letter forms, the other for Initial and Medial letter forms.

        byte[] chars = System.Text.Encoding.Unicode.GetBytes(s);

        for (int i = 1; i < chars.Length; i += 2)
        {
            if (chars[i] == 6)
            {  // if the symbol in the Arabic Unicode area
                char[] cc = s.ToCharArray();
                int end = i;     // determine the length of this Arabic word
                while (end + 2 < chars.Length)
                {
                    if (chars[end + 2] != 6) break;
                    end += 2;
                }
                // Swaps half of the run. Example: Arabic chars at indices 3 to 5 give i = 7 and
                // end = 11, so the count is ((11 - 7) / 2 + 1) / 2 = 1, which swaps cc[3] and
                // cc[5].
                for (int j = 0; j < ((end - i) / 2 + 1) / 2; j++)  // reverse the order of this Arabic word
                {
                    char temp = cc[i / 2 + j];
                    cc[i / 2 + j] = cc[end / 2 - j];
                    cc[end / 2 - j] = temp;
                }
                s = new String(cc);
                // Skips past the run; the loop's += 2 then moves on to the next character.
                i = end;
            }
        }
        return s;
    }


    // 일반 텍스쳐 로드
    public class Texture2DResult
    {
        /// <summary>
        /// Lets the callback receive a result even when the download fails, in which case m_texture
        /// is null.
        /// </summary>
        public UnityEngine.Texture2D m_texture;
    }

    // 일반 텍스쳐 로드
    public IEnumerator Load_Texture(string _textureUrl, System.Action<Texture2DResult> completeAction = null)
    {
        // Runs as a coroutine. The cache file is persistentDataPath/Banner/<URL hash code>. When
        // that file exists, its bytes are decoded with LoadImage, which resizes the 1x1 texture,
        // and returned without any network access. Read errors are swallowed and fall through to
        // the download.
        Debug.Log("[Load_Texture - 인터넷 경로] : " + _textureUrl);

        string _findPath = System.IO.Path.Combine(PathHelper.persistentDataPath, "Banner/" + _textureUrl.GetHashCode());

        Texture2DResult _textureResult = new Texture2DResult();
        Debug.Log("[Load_Texture - 저장 경로] : " + _findPath);
        try
        {
            if (File.Exists(_findPath) == true)
            {
                Byte[] _bytes = File.ReadAllBytes(_findPath);

                _textureResult.m_texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                _textureResult.m_texture.LoadImage(_bytes);

                if (completeAction != null)
                    completeAction(_textureResult);
                yield break;
            }
        }
        catch { }

        if (_textureResult.m_texture == null)
        {
            using (WWW www = new WWW(_textureUrl))
            {
                // Yields to Unity instead of spinning, unlike the synchronous loaders above.
                while (www.isDone == false)
                    yield return www;

                // On error, the callback gets a null texture and nothing is written to the cache.
                if (www.error != null)
                {
                    if (completeAction != null)
                        completeAction(_textureResult);

                    yield break;
                }

                _textureResult.m_texture = www.texture;
            }

            // 다운로드에 성공했으면 로컬에 저장.
            System.IO.FileInfo file = new System.IO.FileInfo(_findPath);
            // Creates the Banner folder if needed; Create does nothing when the folder already
            // exists.
            file.Directory.Create();

            // Stores a PNG re-encoding, which the cache branch reads back on later calls.
            File.WriteAllBytes(_findPath, _textureResult.m_texture.EncodeToPNG());

            if (completeAction != null)
                completeAction(_textureResult);
        }
    }


    #endregion
}
