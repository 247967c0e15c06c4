/*
 * Keeps device options and the last play results in one lazily created object reached through I.
 * Each value is cached in a field loaded at construction from Net_ST.I.LOADTEXT with a default.
 * Each setter updates the field and writes text back through Net_ST.I.SAVETEXT, so later reads
 * come from memory; MAINMENU_POLICY alone reads storage on every get. Setting OPTION_NOTI rebuilds
 * the local reminders through Local_Push and FourWeekPush, which schedule them via STM.
 */
using EasyMobile;
using System;
using UnityEngine;
using UnityEngine.U2D;

using Newtonsoft.Json;            //NewtonWebSocket 추가
using Newtonsoft.Json.Linq;       //NewtonWebSocket 추가

public class STD
{
    #region Const String
    public string m_skeleton_json = string.Empty;     // GAME MainScene DownloadScene CIScene에서 사용중
    public string m_myNewMail = "0";
    #endregion


    #region Static Member Variable
    private static STD instance = null;   // 싱글턴에서 사용되는 정적변수
    #endregion


    #region Public Member Variable
    public VIEW_STATE m_isView_MainPolicy;          // MainScene에 계류중인 액션
    public VIEW_STATE m_isView_MainNotice;          // MainScene에 계류중인 액션
    public VIEW_STATE m_isView_MainAttendance;      // MainScene에 계류중인 액션
    public VIEW_STATE m_isView_MainOthergame;       // MainScene에 계류중인 액션
    public string m_myNick = string.Empty;          // UICanvas.cs 에서 사용중
    public int m_attendanceCount = 0;               // MainScene에서 사용중 

    public int m_server_app_ver;                    // ImgageDownload.cs코드 사용중
    #endregion


    #region Private Member Variable
    private bool m_isBGM = true;                    // OPTION_BGM 에서 사용중
    private bool m_isFX = true;                     // OPTION_FX 에서 사용중
    private bool m_isNOTI = true;                   // OPTION_NOTI 에서 사용중

    private string m_textSTAGE = string.Empty;      // PLAYING_STAGE 에서 사용중
    private int m_textRANK = 0;                     // PLAYING_RANK 에서 사용중
    private int m_textPOINT = 0;                    // PLAYING_POINT 에서 사용중
    #endregion


    #region Getter, Setter
    /// <summary>
    /// Has no cached field, so each get calls LOADTEXT. Anything other than the exact text "true"
    /// reads as false, and that includes a missing key, whose default is "false".
    /// </summary>
    public bool MAINMENU_POLICY   // UIMain 에서 사용중. 
    {
        set { Net_ST.I.SAVETEXT("MAINMENU_POLICY", value ? "true" : "false"); }
        get { return Net_ST.I.LOADTEXT("MAINMENU_POLICY", "false") == "true" ? true : false; }
    }

    public bool OPTION_BGM      // 여러개에서 사용중
    {
        set { m_isBGM = value; Net_ST.I.SAVETEXT("OPTION_BGM", value ? "true" : "false"); }
        get { return m_isBGM; }
    }
    public bool OPTION_FX       // 여러개에서 사용중
    {
        set { m_isFX = value; Net_ST.I.SAVETEXT("OPTION_FX", value ? "true" : "false"); }
        get { return m_isFX; }
    }
    public bool OPTION_NOTI     // UIOption.cs 에서
    {
        // The field is stored before Local_Push runs because Local_Push reads OPTION_NOTI back.
        // Setting false only cancels pending notifications; setting true cancels them and then
        // schedules all 28 again.
        set { m_isNOTI = value; Net_ST.I.SAVETEXT("OPTION_NOTI", value ? "true" : "false"); Local_Push(); }
        get { return m_isNOTI; }
    }

    public string PLAYING_STAGE // STD.cs 에서 OPTION 초반에 선언

    {
        set { m_textSTAGE = value; Net_ST.I.SAVETEXT("PLAYING_STAGE", value); }
        get { return m_textSTAGE; }
    }
    public int PLAYING_RANK     // MainScene에서 초반에 선언 및 ScriptInGame에서 사용중
    {
        set { m_textRANK = value; Net_ST.I.SAVETEXT("PLAYING_RANK", value.ToString()); }
        get { return m_textRANK; }
    }
    public int PLAYING_POINT    // ScriptInGame.cs 에서 사용
    {
        set { m_textPOINT = value; Net_ST.I.SAVETEXT("PLAYING_POINT", value.ToString()); }
        get { return m_textPOINT; }
    }
    #endregion


    #region Constructor
    /// <summary>
    /// Private, so the only instance comes from I. A boolean whose key is missing defaults to true,
    /// and any stored text other than "true" gives false. A stored rank or point that is not an
    /// integer makes int.Parse throw, and that exception escapes the first read of I. Defaults when
    /// unset are stage "- / -", rank 0 and point 100.
    /// </summary>
    STD()
    {
        m_isBGM = Net_ST.I.LOADTEXT("OPTION_BGM", "true") == "true" ? true : false;
        m_isFX = Net_ST.I.LOADTEXT("OPTION_FX", "true") == "true" ? true : false;
        m_isNOTI = Net_ST.I.LOADTEXT("OPTION_NOTI", "true") == "true" ? true : false;

        m_textSTAGE = Net_ST.I.LOADTEXT("PLAYING_STAGE", "- / -");
        m_textRANK = int.Parse(Net_ST.I.LOADTEXT("PLAYING_RANK", "0"));
        m_textPOINT = int.Parse(Net_ST.I.LOADTEXT("PLAYING_POINT", "100"));
    }
    #endregion


    #region Public method - NCM (Not Changing Methodname)

    public static STD I             // 싱글턴 객체 생성
    {
        get
        {
            if (instance == null)
                instance = new STD();

            return instance;
        }
    }

    /// <summary>
    /// Cancelling first means that calling this again, as every OPTION_NOTI set does, replaces the
    /// reminders instead of stacking more. When enabled, the seven calls leave 28 notifications
    /// pending.
    /// </summary>
    public void Local_Push()
    {
        STM.I.Local_PUSH_CancelAll();

        if (OPTION_NOTI == true)
        {
            FourWeekPush(DayOfWeek.Sunday, 12, 30, "부셔줘, 아니면 부셔버릴거야!");
            FourWeekPush(DayOfWeek.Monday, 18, 0, "최고 기록이 추월 당했습니다.");
            FourWeekPush(DayOfWeek.Tuesday, 18, 0, "최고 기록이 추월 당했습니다.");
            FourWeekPush(DayOfWeek.Wednesday, 18, 0, "최고 기록이 추월 당했습니다.");
            FourWeekPush(DayOfWeek.Thursday, 18, 0, "최고 기록이 추월 당했습니다.");
            FourWeekPush(DayOfWeek.Friday, 18, 0, "최고 기록이 추월 당했습니다.");
            FourWeekPush(DayOfWeek.Saturday, 12, 30, "부셔줘, 아니면 부셔버릴거야!");
        }
    }

    /// <summary>
    /// Finds the next date that falls on _dayofWeek at _hour:_minute, then schedules that moment
    /// and the same moment one, two and three weeks later. Example: on a Wednesday at 19:00, a
    /// Wednesday 18:00 target has already passed, so it moves to the following Wednesday. Asking
    /// for Friday from a Wednesday steps forward two days.
    /// </summary>
    public void FourWeekPush(DayOfWeek _dayofWeek, int _hour, int _minute, string _message)
    {
        DateTime obj_now = DateTime.Now;

        if (obj_now.DayOfWeek == _dayofWeek)
        {
            // Reaching the exact minute counts as passed, so that moment moves a week ahead.
            if ((obj_now.Hour > _hour) || (obj_now.Hour == _hour && obj_now.Minute >= _minute))
            { obj_now = obj_now.AddDays(7); }
        }
        else
        {
            while (obj_now.DayOfWeek != _dayofWeek)
            {
                obj_now = obj_now.AddDays(1);
            }
        }

        var system_target_time = new DateTime(obj_now.Year, obj_now.Month, obj_now.Day, _hour, _minute, 0);
        // The ID joins the week index and the day name, for example "weekPush0Sunday", so all 28
        // IDs differ. The delay is measured in seconds from now and truncated by the int cast.
        STM.I.Local_PUSH("weekPush0" + _dayofWeek, "Brick Mania", STM.I.Trans(_message), (int)(system_target_time - System.DateTime.Now).TotalSeconds);
        int intervalSliding = 7 * 24 * 60 * 60;		//일주일
        STM.I.Local_PUSH("weekPush1" + _dayofWeek, "Brick Mania", STM.I.Trans(_message), (int)(system_target_time - System.DateTime.Now).TotalSeconds + (intervalSliding * 1));
        STM.I.Local_PUSH("weekPush2" + _dayofWeek, "Brick Mania", STM.I.Trans(_message), (int)(system_target_time - System.DateTime.Now).TotalSeconds + (intervalSliding * 2));
        STM.I.Local_PUSH("weekPush3" + _dayofWeek, "Brick Mania", STM.I.Trans(_message), (int)(system_target_time - System.DateTime.Now).TotalSeconds + (intervalSliding * 3));
    }

    #endregion
}
