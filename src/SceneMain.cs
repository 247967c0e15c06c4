/*
 * Runs the main-menu scene as a state machine that walks a first-launch sequence: terms, big
 * banner, social or guest login, account linking, recommended games, attendance, offline data
 * load, and then the touch-ready menu. Update re-enters the current state every frame while no
 * popup is open, and SetState does the work that happens once on entry, often chaining straight
 * into the next state. Popups are built under m_PopupParent and report back through CallBack with
 * a string key, which records progress in the shared view flags on STD.I so the next frame's
 * Update can move on. Network replies arrive through Event or through Receive_Coroutine inside the
 * coroutines, and the menu buttons open their popups only once the state is READY_TOUCH.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class SceneMain : MonoBehaviour, MonoBehaviour_Event {
	/// <summary>
	/// The declared order matters: Update compares the integer values of these states to find the
	/// range that falls back to GET_DATA when offline, so inserting a member shifts that range.
	/// </summary>
	public enum UI_STATE {
		CREATED,
		CHECK_POLICY,
		CHECK_NOTICE,
		CHECK_LOGIN_SOCIAL,
		CHECK_JOIN,
		CHECK_LOGIN,
		CHECK_SOCIAL,
		CHECK_OTHRTGAME,
		CHECK_ATTENDANCE,
		GET_DATA,
		WAIT_BUTTON,
		READY_TOUCH,
	};
	public enum TYPE_MEDIA {
		NONE,
		FACEBOOK,
		YOUTUBE,
	}
	/// <summary>
	/// Current step of the startup flow; change it only through SetState so that the entry actions
	/// run, except where Start and SceneInit reset it to CREATED.
	/// </summary>
	public UI_STATE m_UI_SATATE = UI_STATE.CREATED;
	public TYPE_MEDIA m_MEDIA = TYPE_MEDIA.NONE;

	/// <summary>
	/// Starts at -1 so that any other rank in STD.I.PLAYING_RANK differs on the first frame and
	/// triggers the suffix step in Update.
	/// </summary>
	private int m_rank = -1;
	//
	public GameObject			m_PopupParent;
	//
	public GameObject			m_PopupAttendance;
	public GameObject			m_PopupInven;
	public GameObject			m_PopupShop;
	public GameObject			m_PopupCoupon;
	public GameObject			m_PopupGacha;
    public GameObject           m_PopupRanking;
	public GameObject			m_PopupLeaveAccount;
	public GameObject			m_PopupMail;
	public GameObject			m_PopupBigBanner;
	public GameObject			m_PopupOption;
	public GameObject			m_PopupPolicy;
    public GameObject			m_PopupTutorial;
    public GameObject           m_PopupFiveStar;
    public GameObject           m_PopupSocial;
	//
	public GameObject			m_Eyecatch;
	public GameObject			m_MoneyPanel;
	public GameObject			m_top_message;
	public GUITexture			m_flag;
	public UILabel				m_nickname;
	public UILabel				m_stage_now;
	public GameObject			m_Gem;
	public FbNativeAdCoverNgui  FbNativeAdCover;
	//
	public GameObject       m_Media_FB; // 미디어 버튼 FACEBOOK
	public GameObject       m_Media_YT; // 미디어 버튼 YOUTUBE
	public AF_SPRITE_ANI    m_RewardBox_Time;
	public AF_SPRITE_ANI    m_RewardBox_Per;
	
	/// <summary>
	/// Connection state from the previous frame, used by Update to notice the offline-to-online
	/// edge.
	/// </summary>
	bool m_lastConnectState = false;

	bool m_PopupOpened = false;

	private static Dictionary<string, int> rw;
    

    /// <summary>
    /// The network connection and alert registration come first, so that replies reach Event while
    /// the scene is still building. Resetting the policy view flag to NONE makes Show_Policy decide
    /// again on every entry to this scene.
    /// </summary>
    void Start () {
        //
        G.Init();
        Net_ST.I.Connect(true, this);
        Net_ST.I.Regist_AlertForm(this);

        //
        STD.I.m_isView_MainPolicy = VIEW_STATE.NONE;
        //
        Singleton<PlayerManager>.Instance.Set_Tapjoy();


		//
		m_UI_SATATE = UI_STATE.CREATED;

		//
		if (STD.I.PLAYING_STAGE.Equals("- / -") == false) {
			m_stage_now.gameObject.SetActive (true);
			m_stage_now.text = STD.I.PLAYING_STAGE;
		}
		//----------------------------
		STM.I.PopupEyecatch (m_PopupParent.transform, false);


        // On the first call m_MEDIA is NONE, so this only picks a random media button and opens no
        // page.
        Click_Media();

		G.Ads.BannerAd.Start();

	}

	/// <summary>
	/// Sending the state back to CREATED makes the next Update restart the whole sequence at
	/// CHECK_POLICY.
	/// </summary>
	public void SceneInit () {
		//----------------------------
		m_UI_SATATE = UI_STATE.CREATED;
		STM.I.PopupEyecatch (m_PopupParent.transform, false);
	}

	/// <summary>
	/// Handles pushed server messages. Any type not matched here goes to STM.I.Default_Event.
	/// </summary>
	public void Event(MSG_TYPE _msg_type, MSG_paser _msg) { 
		switch(_msg_type) {
		// The first token of the reply is "ok" on success, and any other value shows the failure
		// popup.
		case MSG_TYPE.MAIL_ADMIN:
			string text = _msg.NextToken();
			switch(text) {
			case "ok":
				STM.I.PopupOk(this, m_PopupParent.transform, "문의메일 발송성공", "빠른시일내 답변 드리겠습니다.");
				break;
			default:
				STM.I.PopupOk(this, m_PopupParent.transform, "메일발송 실패", "서버에 문의 메일이 설정되어있지 않습니다.");
				break;
			}
			break;
		// The tween is reset and played again so that a new alert slides in even if the previous
		// one is still showing, and the label gets the next token as its text.
		case MSG_TYPE.SERVER_ALERT: 
			m_top_message.GetComponent<TweenPosition>().PlayForward(); 
			m_top_message.GetComponent<TweenPosition>().ResetToBeginning(); 
			m_top_message.GetComponent<TweenPosition>().Play(); 
			m_top_message.transform.Find ("Label").GetComponent<UILabel>().text = _msg.NextToken();
			break;
		// These three types are handled here with no action, so they never reach Default_Event;
		// the coroutines read these codes from their own replies.
		case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID: {
			break;
		} 
		case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST: {
			break;
		}
		case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL : {
			break;
		}
		default:
			STM.I.Default_Event (this, m_PopupParent.transform, _msg_type, _msg);
			break;
		}
	}

	/// <summary>
	/// Popup buttons call this with a key, optionally followed by '|' and a payload. Only the part
	/// before the first '|' selects the case.
	/// </summary>
	public void CallBack(string _type) {
		Debug.Log ("CallBack: "+_type);
        if(string.IsNullOrEmpty(_type)) return;
        //
        switch (_type.Split('|')[0]) {
            //
            case "ok_추천게임창닫음":
				STD.I.m_isView_MainOthergame = VIEW_STATE.OPENED;
                break;
            //
            case "ok_튜토리얼종료":
				STM.I.PopupEyecatch (m_PopupParent.transform, true);
                SetState(UI_STATE.READY_TOUCH);
                SceneController.GetInstance().SwitchSceneWithEyeCatch(m_PopupParent.transform, SceneController.SceneList.InGame, null);
                //
                break;
            //
			case "ok_게임종료": 
				Net_ST.I.Exit();
				Application.Quit();
				break;
            //
            case "ok_게임종료취소":
                break;
            //
            case "ok_로고로이동":
                UnityEngine.SceneManagement.SceneManager.LoadScene("CiScene");
                break;
            //
            case "ok_탈퇴한다":
                Make_Popup(m_PopupLeaveAccount, true);// 계정탈퇴 ,off
                break;
            //
            case "ok_문의한다":
                break;
            //
            case "ok_건의한다": 
                // Substring after the first '|', for example "ok_건의한다|slow loading" gives "slow
                // loading". With no '|', IndexOf returns -1 and the whole key is sent.
                string msg = _type.Substring(_type.IndexOf('|') + 1);
				Debug.Log ("내용전달 : "+msg);
                Net_ST.I.Call_MailAdmin (this, "건의합니다", msg, "신고");
                break;
            //
            case "ok_닉네임변경_입력":
				// The OK key of this text popup comes back to the nickname-change case below with
				// the typed name as its payload.
				STM.I.PopupText (this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("랭킹에 등록할 닉네임 설정"), false);
                break;
            //
            case "ok_닉네임변경_요청":
                string nick = _type.Substring(_type.IndexOf('|') + 1);
				StartCoroutine (Call_NickChange (nick));
                break;
            //
            case "ok_약관동의":
				STD.I.m_isView_MainPolicy = VIEW_STATE.OPENED;
				STD.I.MAINMENU_POLICY = true;
                break;
            //
            case "ok_약관거부":
				// Refusing the terms resets the view flag and shows a popup whose OK loads the
				// logo scene, so the flow cannot go on without agreement.
				STM.I.PopupOk (this, m_PopupParent.transform, "게임진행 안내", "약관 동의가 필요합니다.\r\n게임을 종료합니다.", "CallBack", "ok_로고로이동");
				STD.I.m_isView_MainPolicy = VIEW_STATE.NONE;
                break;
            //
            case "ok_전면팝업종료":
				STD.I.m_isView_MainNotice = VIEW_STATE.OPENED;
                break;
            //
            case "ok_출석보상팝업종료":
                // Today's date string is stored so that Show_Attendence skips the popup for the
                // rest of the day.
                Net_ST.I.SAVETEXT("ATTENDANCE_DATE", DateTime.Now.Date.ToString());
				STD.I.m_isView_MainAttendance = VIEW_STATE.OPENED;
                break;
            //
            case "ok_내부오퍼월팝업종료":
				STD.I.m_isView_MainOthergame = VIEW_STATE.OPENED;
                break;
            //
            case "ok_소셜로그인시도":
				SetState (UI_STATE.CHECK_LOGIN_SOCIAL);
                break;
            //
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the new state and runs its one-time entry action. Several cases call SetState again
    /// at once, so one call can pass through several states in the same frame.
    /// </summary>
    private void SetState(UI_STATE _satate)
    {
        if(Debug.isDebugBuild) STM.I.ShowToast(_satate.ToString(), string.Empty);
        //
        m_UI_SATATE = _satate;
		switch (m_UI_SATATE) {
		case UI_STATE.CREATED:
			break;
		case UI_STATE.CHECK_POLICY:
			break;
		case UI_STATE.CHECK_NOTICE:
			try {
				// A false flag skips the banner and goes straight to social login. If the key is
				// missing or not a bool, the exception is logged and the state stays CHECK_NOTICE,
				// so Update then shows the banner.
				if ((bool)JsonMapper.ToObject (STD.I.m_skeleton_json) ["view_bigbanner"] == false) {
					SetState (UI_STATE.CHECK_LOGIN_SOCIAL);
				}
			} catch {
				Debug.LogError ("SetState 오류: skeleton_json 에 view_bigbanner 값이 없음");
			}
			break;
		case UI_STATE.CHECK_LOGIN_SOCIAL:
			StartCoroutine(Check_Login_Social());
			break;
		case UI_STATE.CHECK_JOIN:
			//// 비동기 방식 처리 
			StartCoroutine(Net_ST.I.QUICK_JOIN (
				(result) => {
					// A successful quick join goes on to the normal login, and a failed one drops
					// to GET_DATA, which plays from local data.
					SetState (result.IsSuccess ? UI_STATE.CHECK_LOGIN : UI_STATE.GET_DATA);
				}
			));
			break;
		case UI_STATE.CHECK_LOGIN:
        	StartCoroutine(Check_Login());
			break;
		case UI_STATE.CHECK_SOCIAL:
			StartCoroutine(Check_Social());
			break;
		case UI_STATE.CHECK_OTHRTGAME:
			try {
				if ((bool)JsonMapper.ToObject (STD.I.m_skeleton_json) ["view_moregame"] == false) {
					SetState (UI_STATE.CHECK_ATTENDANCE);
				}
			} catch {
				Debug.LogError ("SetState 오류: skeleton_json 에 view_moregame 값이 없음");
			}
			break;
		case UI_STATE.CHECK_ATTENDANCE:
			try {
				if ((bool)JsonMapper.ToObject (STD.I.m_skeleton_json) ["view_attendance"] == false) {
					SetState (UI_STATE.READY_TOUCH);
				}
			} catch {
				Debug.LogError ("SetState 오류: skeleton_json 에 view_attendance 값이 없음");
			}
			break;
		case UI_STATE.READY_TOUCH:
			break;
		// Marks that the first play has happened, loads offline values asynchronously, and enters
		// READY_TOUCH before the rating check, so the rating popup opens with the menu already
		// usable.
		case UI_STATE.GET_DATA:
			Net_ST.I.SAVETEXT("IS_FIRST_PLAY", "false");
			Debug.Log ("get death stage");
			Show_OffLine_GET ();
			SetState (UI_STATE.READY_TOUCH);
			Show_FiveStar ();
			break;

		default:
			break;
		}
    }

    /// <summary>
    /// m_PopupOpened mirrors whether any popup is a child of m_PopupParent this frame.
    /// </summary>
    void Update () { 
		m_PopupOpened = m_PopupParent.transform.childCount > 0;

		#region # 인터넷 상태가 오프라인에서 온라인으로 변경시 다이아 및 플레이어 스테이지 정보 갱신하기 위함
		// When the connection comes back while the menu is ready, the inventory money is requested
		// again. The request is sent only on the frame where the state changes from false to true.
		bool state = Net_ST.I.IsConnect ();
		if (state == true) {
			if (m_lastConnectState == false) {
				if (m_UI_SATATE == UI_STATE.READY_TOUCH) {
					Net_ST.I.Call_InvenMoney (null);
				}
			}
		}
		m_lastConnectState = state;
		#endregion

		// Picks an ordinal suffix from the last digit when the rank changes, for example 22 gives
		// "nd" and 3 gives "rd", while 11, 12 and 13 are forced to "th".
		if (m_rank != STD.I.PLAYING_RANK) {
			string th = "th";
			m_rank = STD.I.PLAYING_RANK;
			if (m_rank % 10 == 1) { th = "st"; }
			if (m_rank % 10 == 2) { th = "nd"; }
			if (m_rank % 10 == 3) { th = "rd"; }
			if (m_rank == 11 || m_rank == 12 || m_rank == 13) { th = "th"; }
		}
		// The flow steps below wait while any popup is open, so each Show_ method runs only when
		// m_PopupParent has no children, and their Make_Popup calls are not refused.
		if (m_PopupParent.transform.childCount != 0) {
			return;
		}
		// Covers states strictly between CHECK_POLICY (1) and GET_DATA (9), that is CHECK_NOTICE
		// through CHECK_ATTENDANCE. Losing the connection in any of them jumps to GET_DATA so that
		// the player reaches the menu offline.
		if ((int)UI_STATE.CHECK_POLICY < (int)m_UI_SATATE && (int)m_UI_SATATE < (int)UI_STATE.GET_DATA && Net_ST.I.IsConnect () == false) {
			if(Debug.isDebugBuild) STM.I.ShowToast ("[오프라인 감지] READY_TOUCH 상태로 변환", string.Empty);
			SetState (UI_STATE.GET_DATA);
		}
		//
		switch (m_UI_SATATE) {
		case UI_STATE.CREATED:
				SetState (UI_STATE.CHECK_POLICY);
				break;
		case UI_STATE.CHECK_POLICY:
				Show_Policy ();
				break;
		case UI_STATE.CHECK_NOTICE:
				Show_BigBanner ();
				break;
		case UI_STATE.CHECK_LOGIN_SOCIAL:
				break;
		case UI_STATE.CHECK_JOIN:
				break;
		case UI_STATE.CHECK_LOGIN:
				break;
		case UI_STATE.CHECK_SOCIAL:
				break;
		case UI_STATE.CHECK_OTHRTGAME:
				Show_Othergame ();
				break;
		case UI_STATE.CHECK_ATTENDANCE:
				Show_Attendence ();
				break;
		case UI_STATE.READY_TOUCH:
				break;
		default:
				break;
		}

		// The back key offers to quit only in the ready menu. The exit popup is added only when no
		// other popup is open.
		if(m_UI_SATATE == UI_STATE.READY_TOUCH) {
			if (STM.I.Is_PRESS_BACK (this)) {
				for(int i=0; i<m_PopupParent.transform.childCount; i++) {
					if(Debug.isDebugBuild) STM.I.ShowToast (i+ " : "+m_PopupParent.transform.GetChild(i).name, string.Empty);
				}
				if (m_PopupParent.transform.childCount == 0) {
					STM.I.PopupExit(this, m_PopupParent.transform, "게임 종료", "게임을 종료 하시겠습니까?", 
						"CallBack", "ok_게임종료", 
						"CallBack", "ok_게임종료취소"); 
				} 
			}
		}
		//
		if (STD.I.m_myNick != m_nickname.text) {
			m_nickname.enabled = false;
			m_nickname.text = STD.I.m_myNick;
			m_nickname.enabled = true;
		}
    }

	/// <summary>
	/// Tries to log in with a saved or newly found Google or Game Center identity. With no social
	/// identity it falls back to the guest login.
	/// </summary>
	IEnumerator Check_Login_Social() {
		#region # 소셜로그인	
		string _s_type = Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty);
		string _s_id = Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);
		// 이전로그인 정보가 발견 안됨
		if(string.IsNullOrEmpty(_s_type)) {
			// A stored guest UID takes priority over a new social sign-in, so an existing guest
			// account is not replaced by a fresh join.
			string _uid1 = Net_ST.I.LOADTEXT("LOGIN_UID", string.Empty);
			if(!string.IsNullOrEmpty(_uid1)) {
				Debug.LogWarning("Check_Login_Social 진행중에 소셜이 빈값이라 조인하려했지만 게스트계정이발견되어 로그인으로 이동");
				SetState (UI_STATE.CHECK_LOGIN);
				yield break;
			}
			// On Android and iOS, signs in to the platform service when needed and saves its ID if
			// it differs from the stored one. On other platforms _s_type stays empty and the guest
			// login is used.
			switch(Application.platform) {
				case RuntimePlatform.Android:
					if (G.Platform.IsAuth(ServiceType.Google) == false) {
						yield return StartCoroutine(ProcessStartAuth(ServiceType.Google, (result) => {
							Debug.Log("구글 로그인:"+result.IsSuccess);
						}));
					}
					if(G.Platform.IsAuth(ServiceType.Google)) {
						SocialInfo info = new SocialInfo();
						yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Google, info));
						//
						if(_s_id != info.Id) {
							_s_type = "google";
							_s_id = info.Id;
							Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
							Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
						}					
					}
				break;
				case RuntimePlatform.IPhonePlayer:
					//
					if (G.Platform.IsAuth(ServiceType.GameCenter) == false) {
						yield return StartCoroutine(ProcessStartAuth(ServiceType.GameCenter, (result) => {
							Debug.Log("게임센터 로그인:"+result.IsSuccess);
						}));
					}
					//
					if(G.Platform.IsAuth(ServiceType.GameCenter)) {
						SocialInfo info = new SocialInfo();
						yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.GameCenter, info));
						//
						if(_s_id != info.Id) {
							_s_type = "gamecenter";
							_s_id = info.Id;
							Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
							Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
						}
					}
				break;
			}
		}
		if(string.IsNullOrEmpty(_s_type)) {
			SetState(UI_STATE.CHECK_LOGIN);
		} else {
			// apkType tells the server the client platform: "android_free", "ios_free", or
			// "pc_web" for every other platform.
			string apkType = string.Empty;
			switch(Application.platform) {
				case RuntimePlatform.Android:
				apkType = "android_free";
				break;
				case RuntimePlatform.IPhonePlayer:
				apkType = "ios_free";
				break;
				default:
				apkType = "pc_web";
				break;
			}
			
			Net_ST.QueueObj r = new Net_ST.QueueObj();
			// The request is sent first and Receive_Coroutine then waits for its reply into r;
			// every network call in this class follows that order.
			Net_ST.I.Call_SocialLogin (this, _s_type, _s_id, string.Empty, apkType);
			yield return StartCoroutine (Net_ST.I.Receive_Coroutine (this, r));
			//
			if (r.IsError != Net_ST.QueueObj.TYPE.NONE) {
				// The server has no account for this social ID, so the saved social values are
				// cleared and a new guest join is made instead.
				if(r.m_netType == MSG_TYPE.SERVER_MSG_NOT_FOUND_ID) {
					SetState(UI_STATE.CHECK_JOIN);
					//
					if(Debug.isDebugBuild) STM.I.ShowToast ("네트워크 에러 Check_Login  - 소셜정보가 있지만 서버에는 없으므로 소셜정보를지운다", string.Empty);
					Net_ST.I.SAVETEXT("SOCIAL_TYPE", string.Empty);
					Net_ST.I.SAVETEXT("SOCIAL_ID", string.Empty);
				} else {
					Debug.LogError ("네트워크 에러 Check_Login_2: "+r.m_netType+"["+r.m_msg_sand+"]");
					STM.I.Default_Event (this, m_PopupParent.transform, r.m_netType, r.m_msg_receive);
					STM.I.PopupOk (this, m_PopupParent.transform, "소셜 로그인 실패", "게임을 재시작 합니다.", 
						"CallBack", "ok_로고로이동");
				}
			} else { 
				Debug.Log ("로그인 - "+r.m_msg_receive.GetText());
				// Reply layout as read here: four tokens are skipped, the next one is the
				// nickname, and six more are skipped.
				r.m_msg_receive.Skip (4);
				STD.I.m_myNick = r.m_msg_receive.NextToken ();
				r.m_msg_receive.Skip (6);	// wtime

				SetState (UI_STATE.CHECK_OTHRTGAME);
			}
		}
		#endregion

		yield break;
    }

    /// <summary>
    /// Starts the quick login and the offline load side by side without waiting. A failed login
    /// moves to CHECK_JOIN, and finishing the offline load moves to CHECK_SOCIAL, so whichever
    /// callback runs last sets the state.
    /// </summary>
    IEnumerator Check_Login() {
        #region # 로그인
        // 얘는 Off_Load 겸용 로그인기 때문에 오프라인일 경우 알아서 Off_Load 실행함
		StartCoroutine (Net_ST.I.QUICK_LOGIN (
			(result) => {
				if(result.IsSuccess == false) {
					SetState (UI_STATE.CHECK_JOIN);
				}
			}
		));
		StartCoroutine (Net_ST.I.OFF_Load(null, () => {
			// OFF_LOAD 되면 소셜 확인
			SetState (UI_STATE.CHECK_SOCIAL);
		}));
        #endregion
        yield break;
    }

    /// <summary>
    /// After a guest login, checks whether the signed-in platform account differs from the saved
    /// one and, if so, tries to link it to the current account.
    /// </summary>
    IEnumerator Check_Social() {
		#region # 소셜로그인
		// 첨부터 게임을 시작한 사람
		string _s_type = Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty);
		string _s_id = Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);
		//
		SocialInfo info = new SocialInfo();
		bool isLinkNow = false;
		switch(Application.platform) {
			case RuntimePlatform.Android:
				if (G.Platform.IsAuth(ServiceType.Google) == false) {
					yield return StartCoroutine(ProcessStartAuth(ServiceType.Google, (result) => {
						Debug.Log("구글 로그인:"+result.IsSuccess);
					}));
				}
				//
				if(G.Platform.IsAuth(ServiceType.Google)) {
					yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Google, info));
					//
					if(_s_id != info.Id) {
						isLinkNow = true;
						_s_type = "google";
						_s_id = info.Id;
					}
				}
				break;
			case RuntimePlatform.IPhonePlayer:
				//
				if (G.Platform.IsAuth(ServiceType.GameCenter) == false) {
					yield return StartCoroutine(ProcessStartAuth(ServiceType.GameCenter, (result) => {
						Debug.Log("구글 로그인:"+result.IsSuccess);
					}));
				}
				//
				if(G.Platform.IsAuth(ServiceType.GameCenter)) {
					yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.GameCenter, info));
					//
					if(_s_id != info.Id) {
						isLinkNow = true;
						_s_type = "gamecenter";
						_s_id = info.Id;
					}
				}
				break;
		}
		//
		if(isLinkNow) {
            // The link is requested with false as its last argument, and the reply decides whether
            // the new social ID is saved.
            Net_ST.QueueObj r = new Net_ST.QueueObj();
            Net_ST.I.Call_SocialLink(this, _s_type, _s_id, false);
			yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, r));
			if (r.IsError != Net_ST.QueueObj.TYPE.NONE) {
				// The social ID already belongs to another account. After a successful logout the
				// local account is reset, the new social ID is saved, and the flow restarts at
				// CHECK_LOGIN_SOCIAL so that it logs in to that account.
				if(r.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL) {
					Net_ST.I.Call_Logout(this);
					yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, r));
                    if (r.IsError == Net_ST.QueueObj.TYPE.NONE) {
                        Net_ST.I.ACCOUNT_Init ();
                        Net_ST.I.Call_Logout(this);
                        Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
                        Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
                        CallBack("ok_소셜로그인시도");
                        yield break;
                    }
				} else {
					Debug.LogError ("네트워크 에러 Check_Social: "+r.m_netType+"["+r.m_msg_sand+"]");
					STM.I.Default_Event (this, m_PopupParent.transform, r.m_netType, r.m_msg_receive);
				} 
			} else { 
				//
				string resultMsg = r.m_msg_receive.NextToken ();
				if(resultMsg == "ok"){
					Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
					Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
				} else {
					Debug.Log ("소셜 연결 실패:"+resultMsg);
				}
				//
			}
		}
		// Every path except the account switch above ends here, including failed links and a
		// failed logout, so the flow always continues to the recommended-games step.
		SetState (UI_STATE.CHECK_OTHRTGAME);
		#endregion
    }
        

    /// <summary>
    /// Wraps the platform auth coroutine so that callers get the AuthResult through a callback once
    /// authentication ends; the callback may be null.
    /// </summary>
    IEnumerator ProcessStartAuth(ServiceType serviceType, Action<AuthResult> completeAction = null) {
        AuthResult authResult = new AuthResult();
        yield return StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));
        if (completeAction != null) completeAction(authResult);
    }

    IEnumerator Call_NickFind() {
		if (Net_ST.I.IsConnect () == false) {
			yield break;
		}
        Net_ST.QueueObj r = new Net_ST.QueueObj();
        Net_ST.I.Call_PrivateValGet (this, "nick");
		yield return StartCoroutine (Net_ST.I.Receive_Coroutine (this, r));
        if (r.IsError != Net_ST.QueueObj.TYPE.NONE) {
            Debug.LogError ("네트워크 에러 Check_PrivateVal_FOR_TEST: "+r.m_netType+"["+r.m_msg_sand+"]");
            STM.I.Default_Event (this, m_PopupParent.transform, r.m_netType, r.m_msg_receive);
        } else { 
            string nick = r.m_msg_receive.NextToken ();
        }
    }

	/// <summary>
	/// Only names 2 to 10 characters long pass the length check. Every rejection reopens the
	/// nickname popup with the same callback key, so the player can try again.
	/// </summary>
	IEnumerator Call_NickChange(string _nick) {
        if (_nick.Length > 10 || _nick.Length < 2) {
			STM.I.PopupText (this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("잘못된 닉네임입니다. (2~8 글자)"));
			yield break;
        }
        //
        if (NickNameChecker.badNameCheck(_nick)) {
			STM.I.PopupText (this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("금지된 단어를 사용한 닉네임입니다."));
			yield break;
        }
        Debug.Log ("변경할 닉네임 : "+_nick);
        //
        Net_ST.QueueObj r = new Net_ST.QueueObj();
        Net_ST.I.Call_PrivateValSet (this, "nick", _nick);
		yield return StartCoroutine (Net_ST.I.Receive_Coroutine (this, r));
        if (r.IsError != Net_ST.QueueObj.TYPE.NONE) {
			// A name already in use reopens the input popup; other errors go to Default_Event.
			if(r.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL) {
				STM.I.PopupText (this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("중복된 닉네임입니다."));
			} else {
            	STM.I.Default_Event (this, transform, r.m_netType, r.m_msg_receive);
			}
			yield break;
        }
        STD.I.m_myNick = _nick;
		Debug.Log ("변경한 닉네임 : "+_nick);

		// The ranking popup is forced open even if another popup is present, because the name
		// change is usually started from ranking.
		GameObject go = Make_Popup (m_PopupRanking, true);
		go.GetComponent<ScriptPopupMultiRanking>().Init(m_PopupParent.transform);


		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("nick", STD.I.m_myNick);
		// The new nickname is also written through OFF_Load so that local data matches the server.
		StartCoroutine (Net_ST.I.OFF_Load (data, () => {
			var log = "[닉네임이 제대로 저장되었나, 확인해보세요]";
			foreach(var k in data.Keys) {
				log += "  ["+k+":"+data[k]+"]";
			}
			Debug.LogWarning (log);
		} ));
	}

	// 스테이지 보상시간 갱신
	private void PushReward() {
		// A missing "last_week" value parses as 0, and new DateTime(0) lies in the past, so the
		// first run always enters the block below.
		long time_tick = 0l;
		time_tick = long.Parse (Net_ST.I.LOADTEXT ("last_week", "0"));

		DateTime time = new DateTime (time_tick);
		if(Debug.isDebugBuild) STM.I.ShowToast (time.ToString(), string.Empty);
		if (time <= DateTime.Now) {
			DateTime trueTime = DateTime.Now;
			// After 12:30 on a Wednesday or Saturday, today's reset has passed, so the search
			// starts from tomorrow. For example, Wednesday at 13:00 becomes Thursday, the loop
			// then advances to Saturday, and the result is Saturday at 12:30.
			if (trueTime.DayOfWeek == DayOfWeek.Wednesday || trueTime.DayOfWeek == DayOfWeek.Saturday) {
				if (trueTime.Hour > 12 || (trueTime.Hour == 12 && trueTime.Minute >= 30)) {
					trueTime = trueTime.AddDays (1);
				}
			}
			// At most seven steps are needed to reach the next Wednesday or Saturday from any
			// weekday.
			for (int i = 0; i < 7; i++) {
				if (trueTime.DayOfWeek == DayOfWeek.Wednesday) {
					break;
				}
				if (trueTime.DayOfWeek == DayOfWeek.Saturday) {
					break;
				}
				trueTime = trueTime.AddDays (1);
			}
			DateTime resetTime = new DateTime (trueTime.Year, trueTime.Month, trueTime.Day, 12, 30, 00);
			// On the first run only the next reset time is stored. Later, once the stored time has
			// passed, 100 gems are added through OFF_Save and a popup is shown.
			if (time_tick <= 0l) {
				// tick값이 없으면 그냥 리턴.  초기 타임 셋팅
				Net_ST.I.SAVETEXT ("last_week", resetTime.Ticks.ToString ());
			} else {
				// 보상 지급후 셋팅
				Net_ST.I.SAVETEXT ("last_week", resetTime.Ticks.ToString ());

				Dictionary<string, string> data = new Dictionary<string, string> ();
				data.Add ("gem", ((int)Net_ST.I.INVEN_GEM + 100).ToString ());
				StartCoroutine (Net_ST.I.OFF_Save (data, () => {
					STM.I.PopupOk (this, m_PopupParent.transform, STM.I.Trans("보상 받기"), "100"+STM.I.Trans("별"));
				}));
			}
		}


	}


	/// <summary>
	/// SHOWING has no case, so nothing happens while the terms popup is open. The flow advances
	/// only after the callback sets OPENED.
	/// </summary>
	public void Show_Policy() {
		switch (STD.I.m_isView_MainPolicy) {
		case VIEW_STATE.NONE :
			// The terms popup appears only on Korean systems and only until the agreement has been
			// recorded in MAINMENU_POLICY.
			if (Application.systemLanguage == SystemLanguage.Korean && STD.I.MAINMENU_POLICY == false) {
				Make_Popup (m_PopupPolicy)
					.GetComponent<ScriptPopupPolicy> ().Init_Callback (this, "CallBack", "ok_약관동의", "ok_약관거부");
				STD.I.m_isView_MainPolicy = VIEW_STATE.SHOWING;
			} else {
				SetState (UI_STATE.CHECK_NOTICE);
			}
			break;
		case VIEW_STATE.OPENED:
			SetState (UI_STATE.CHECK_NOTICE);
			break;
		}
	}

	/// <summary>
	/// NONE shows the banner once and marks it SHOWING. The closing callback sets OPENED, which
	/// moves the flow to social login on the next free frame.
	/// </summary>
	public void Show_BigBanner() {
		switch (STD.I.m_isView_MainNotice) {
			case VIEW_STATE.NONE :
				Make_Popup (m_PopupBigBanner)
					.GetComponent<ScriptPopupBannerBig> ().Init_Callback (this, "CallBack", "ok_전면팝업종료");
				STD.I.m_isView_MainNotice = VIEW_STATE.SHOWING;
				break;
			case VIEW_STATE.OPENED:
				SetState (UI_STATE.CHECK_LOGIN_SOCIAL);
				break;
		}
	}

    /// <summary>
    /// Works only from the ready menu. WAIT_BUTTON blocks other menu buttons until the tutorial-end
    /// callback switches to the in-game scene.
    /// </summary>
    public void Show_Tutorial() {
		if (m_UI_SATATE != UI_STATE.READY_TOUCH) return; SetState (UI_STATE.WAIT_BUTTON);
		CallBack("ok_튜토리얼종료");
		Net_ST.I.SAVETEXT ("TUTORIAL_VIEW", "true");
    }

    /// <summary>
    /// The stored counter counts menu entries. For example, "4" becomes 5 and opens the rating
    /// popup, while "5" becomes 6 and is reset to "0". Any value that is not a number is replaced
    /// by "end", and "end" never shows the popup.
    /// </summary>
    public void Show_FiveStar() {
        string _val = Net_ST.I.LOADTEXT("FIVE_STAR_VIEW", "0");
        if(_val == "end") {
            CallBack("ok_별점평가종료");
        } else { 
            int _val2 = 0;
            if(int.TryParse(_val, out _val2)) {
                _val2 += 1;
                Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", _val2.ToString());
                if(_val2 == 5) {
                    Make_Popup (m_PopupFiveStar, false)
                        .GetComponent<ScriptPopupFiveStar>().Init_Callback (this, "CallBack", "ok_별점평가종료");
                    return;
                } else if(_val2 > 5) {
                    Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", "0");
                }
            } else {
                Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", "end");
            }
            CallBack("ok_별점평가종료");
        }
    }

    /// <summary>
    /// Both buttons of the recommended-games popup send the same key, which sets OPENED, so closing
    /// the popup either way moves on to attendance.
    /// </summary>
    public void Show_Othergame() {
        switch (STD.I.m_isView_MainOthergame) {
            case VIEW_STATE.NONE :
                Show_Othergame_Must ();
                STD.I.m_isView_MainOthergame = VIEW_STATE.SHOWING;
                break;
            case VIEW_STATE.OPENED:
                SetState (UI_STATE.CHECK_ATTENDANCE);
                break;
        }
    }

	public void Show_Othergame_Must() {
		STM.I.PopupExit(this, m_PopupParent.transform, "추천 게임", "---", 
			"CallBack", "ok_추천게임창닫음", "CallBack", "ok_추천게임창닫음", ScriptPopupExit.POPUP_TYPE.OTHERS);
	}

	/// <summary>
	/// Attendance is shown at most once a day, based on the stored date. Every path ends in
	/// GET_DATA.
	/// </summary>
	public void Show_Attendence() {
		switch (STD.I.m_isView_MainAttendance) {
		case VIEW_STATE.NONE : // 시작 
			if (Net_ST.I.LOADTEXT ("ATTENDANCE_DATE", string.Empty) == DateTime.Now.Date.ToString ()) {
				STD.I.m_isView_MainAttendance = VIEW_STATE.OPENED;
				SetState (UI_STATE.GET_DATA);
			} else {
				Make_Popup (m_PopupAttendance)
					.GetComponent<ScriptPopupAttendance> ().Init_Callback (this, "CallBack", "ok_출석보상팝업종료");
				STD.I.m_isView_MainAttendance = VIEW_STATE.SHOWING;
			}
			break;
		// Reached when the attendance popup is no longer a child but its callback has not set
		// OPENED; the flow moves on anyway.
		case VIEW_STATE.SHOWING: // 출석팝업창
			STD.I.m_isView_MainAttendance = VIEW_STATE.OPENED;
			SetState (UI_STATE.GET_DATA);
			break;
		case VIEW_STATE.OPENED: // 출석팝업창 보여줌
				// 팝업없이 넘어감
			SetState (UI_STATE.GET_DATA);
			break;
		}
	}

	public void Show_Mail() {
        if(m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup (m_PopupMail);
	}

    public void Show_Inven() {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup (m_PopupInven);
    }

    public void Show_Coupon() {
        if(m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup (m_PopupCoupon);//쿠폰 ,off
    }

    /// <summary>
    /// The shop also needs a live connection, and it gets the gem label so that it can update the
    /// displayed balance.
    /// </summary>
    public void Show_Shop() {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        if (Net_ST.I.IsConnect () == false) return;
        GameObject go = Make_Popup (m_PopupShop);
		go.GetComponent<ScriptPopupShopLite> ().Link_Label (m_Gem);
    }

    public void Show_Option() {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup (m_PopupOption); 
    }
		
	public void Show_Message() {
		Debug.Log ("메세지보내기 팝업");
		Device.ShareText(STM.I.Trans("Brick Mania"), STM.I.Trans("일상에 지친 당신을 힐링의 세계로 초대합니다!") + "\r\n" + G.BuildSettings.ShareLink);
	}
    
    public void Show_Gacha_Per() {//비디오 뽑기
        if(m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        // The box opens only when its sprite plays the animation ID checked here.
        if (m_RewardBox_Per != null && m_RewardBox_Per.GetAnimationID () == 40009) {
            GameObject go = Make_Popup (m_PopupGacha, false);
            go.GetComponent<ScriptPopupGacha> ().Init ("동영상 뽑기 (바꿔줄것)", "normal");
        }
    }

    public void Show_Gacha_Time() {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
		if (m_RewardBox_Time != null && m_RewardBox_Time.GetAnimationID () == 40009) {
			GameObject _loading = STM.I.PopupLoading (transform);

            // In the Windows editor the ad is skipped and the reward is granted at once. Both
            // paths remove the loading popup.
            if (Application.platform == RuntimePlatform.WindowsEditor) {
                StartCoroutine (Dec_Heart2_AD ());
                Destroy (_loading);
            } else {
                Debug.Log ("OnRewardVideoAdButtonClicked");

				StartCoroutine(G.Ads.RewardAd.ProcessShow((result) => {
					STM.I.PopupOk(this, transform, "광고 보상", result.GetAdResultMessage(50));
					if(result.IsSuccess) {
						StartCoroutine(Dec_Heart2_AD());
					}
					Destroy(_loading);
				}, "동영상 광고 - 무료상자 Time"));
            }
        }

    }


	#region #  광고 보상
	/// <summary>
	/// Spends one "heart2" first and adds 50 gems only if that succeeds, then refreshes the money
	/// display.
	/// </summary>
	private IEnumerator Dec_Heart2_AD () {
		Net_ST.QueueObj r = new Net_ST.QueueObj();
		// Clears this owner's pending network coroutine before the new request, so that
		// Receive_Coroutine reads the reply to this call.
		Net_ST.I.Clear_Coroutine (this);
		Net_ST.I.Call_PrivateValAdd (this, "heart2", -1);
		yield return StartCoroutine (Net_ST.I.Receive_Coroutine (this, r));
		if (r.IsError != Net_ST.QueueObj.TYPE.NONE) {
			Debug.LogError ("네트워크 에러 Dec_Heart2: "+r.m_netType+"["+r.m_msg_sand+"]");
			STM.I.Default_Event (this, transform, r.m_netType, r.m_msg_receive);
		} else { 
			Net_ST.I.Call_PrivateValAdd (this, "gem", 50);
			//
			Net_ST.I.Call_InvenMoney (this);
		}
		yield break;
	}
	#endregion


    /// <summary>
    /// Without a nickname, the player is asked for one first; setting it then opens ranking through
    /// Call_NickChange.
    /// </summary>
    public void Show_Ranking() {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
		if (Net_ST.I.IsConnect () == false) return;
		if (string.IsNullOrEmpty(STD.I.m_myNick)) {
			CallBack ("ok_닉네임변경_입력");
		} else {
            GameObject go = Make_Popup(m_PopupRanking, false);
			go.GetComponent<ScriptPopupMultiRanking>().Init(m_PopupParent.transform);
        }
    }

    /// <summary>
    /// The loading popup is removed in every branch, after the auth result arrives if sign-in was
    /// needed.
    /// </summary>
    public void Show_Social() {
        Debug.Log ("소셜 팝업창 호출");
        GameObject _loading = STM.I.PopupLoading (transform);
		if (G.Platform.IsAuth (G.Platform.GameType)) {
			Make_Popup (m_PopupSocial);
			Destroy (_loading);
		} else {
			StartCoroutine (ProcessStartAuth (G.Platform.GameType, (result) => {
				Debug.Log (G.Platform.GameType.ToString () + " 로그인:" + result.IsSuccess);
				Destroy (_loading);
				if (result.IsSuccess) {
					Make_Popup(m_PopupSocial);
				} else {
					if (result.IsGameCenterFail) {
						STM.I.PopupOk (this, m_PopupParent.transform, "연결 실패", "Game Center 로그인을 해주세요.");
					}
					else
						STM.I.PopupOk (this, m_PopupParent.transform, "연결 실패", "소셜 연동에 실패했습니다.");
				}
			}));
		}
     }

	public void Show_Back() {
		if (m_PopupParent.transform.childCount == 0) {
			STM.I.PopupExit (this, m_PopupParent.transform, "게임 종료", "게임을 종료 하시겠습니까?",
				"CallBack", "ok_게임종료", 
				"CallBack", "ok_게임종료취소");
		}
	}


	public void Show_Test() {
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainTestScene");
	}
		
	/// <summary>
	/// The values put in the dictionary are the defaults that OFF_Load fills in. The callback then
	/// copies them to the nickname, the gems and, when not empty, the death stage. A gem value that
	/// is not a number makes int.Parse throw.
	/// </summary>
	public void Show_OffLine_GET(System.Action callback = null) {
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("nick", string.Empty);
		data.Add ("gem", "0");
		data.Add ("death_stage", "0");

		StartCoroutine (Net_ST.I.OFF_Load (data, () => {
			STD.I.m_myNick = data["nick"];
			Net_ST.I.INVEN_GEM = int.Parse(data["gem"]);
			if(data["death_stage"] != string.Empty) {
				Net_ST.I.death_stage = int.Parse(data["death_stage"]);
			}
			var log = "[GET]";
			foreach(var k in data.Keys) {
				log += "  ["+k+":"+data[k]+"]";
			}
			Debug.LogWarning (log);
			if (callback != null) {
				callback ();
			}
		} ));
	}
	/// <summary>
	/// Pre-incremented, so the first test save writes 2 for both gem and gold.
	/// </summary>
	private int ss = 1;
	public void Show_Test_OffLine_SET() {
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("gem", (++ss).ToString());
		data.Add ("gold", ss.ToString ());
		
		StartCoroutine (Net_ST.I.OFF_Save (data, () => {
			var log = "[SET]";
			foreach(var k in data.Keys) {
				log += "  ["+k+":"+data[k]+"]";
			}
			Debug.LogWarning (log);
		} ));
	}

	/// <summary>
	/// Clears the stored banner-off time.
	/// </summary>
	public void Show_BigBanner_reset() {
		Net_ST.I.SAVETEXT ("BIG_BANNER_OFFTIME", string.Empty);
	}

	#region # 계정탈퇴기

	public void Show_LeaveAccount() {

		STM.I.PopupYesNo (this, m_PopupParent.transform, "안내", "계정 탈퇴를 진행하시겠습니까?\n탈퇴를 결정하신 이후 철회는 불가능합니다.", "CallBack", "ok_탈퇴한다");
	}

	#endregion

	#region # 문의하기
	public void Show_SandMail() {
		STM.I.PopupText (this, m_PopupParent.transform, "CallBack", "ok_건의한다", "신고및 건의", "이런점이 불만 입니다.", "신고및 건의사항을 적어주세요", true);
	}
	#endregion




	/// <summary>
	/// Each click opens the page of the media type currently shown and then switches to the other
	/// type. The button left visible is always the one that the next click opens.
	/// </summary>
	public void Click_Media() {
		switch (m_MEDIA) {
		case TYPE_MEDIA.NONE:
			// Range(0, 2) with ints returns 0 or 1, so each type has an even chance.
			m_MEDIA = (UnityEngine.Random.Range (0, 2) == 0 ? TYPE_MEDIA.FACEBOOK : TYPE_MEDIA.YOUTUBE);

			break;
		case TYPE_MEDIA.FACEBOOK:
                switch(G.BuildSettings.PublisherType) {
                    case PublisherType.Beltenex:
                    case PublisherType.Beltenexmolpay:
                        Application.OpenURL ("https://www.facebook.example/publisher-a/");
                        break;
                    case PublisherType.Lanlarel:
                        Application.OpenURL ("https://www.facebook.example/publisher-b");
                        break;
					case PublisherType.Pelnono: default:
						Application.OpenURL ("https://www.facebook.example/publisher-c");
						break;
                } 
			m_MEDIA = TYPE_MEDIA.YOUTUBE;
			break;
		case TYPE_MEDIA.YOUTUBE:
			switch(G.BuildSettings.PublisherType) {
                case PublisherType.Lanlarel: 
                    Application.OpenURL ("https://www.youtube.example/channel/publisher-b");
                    break;
				case PublisherType.Beltenex:
                case PublisherType.Beltenexmolpay:
                    Application.OpenURL ("https://www.youtube.example/channel/publisher-a");
                    break;
				case PublisherType.Pelnono: default:
					Application.OpenURL ("https://www.youtube.example/channel/publisher-c");
					break;
            }
			m_MEDIA = TYPE_MEDIA.FACEBOOK;
			break;
		}
		m_Media_FB.SetActive ((m_MEDIA == TYPE_MEDIA.FACEBOOK ? true : false));
		m_Media_YT.SetActive ((m_MEDIA == TYPE_MEDIA.YOUTUBE ? true : false));
	}



    /// <summary>
    /// A popup that is not marked must is refused and null is returned while any popup is open.
    /// Callers that chain GetComponent rely on Update opening popups only when m_PopupParent is
    /// empty.
    /// </summary>
    GameObject Make_Popup(GameObject _Prefab, bool _isMust = false) {
        if (_isMust == false && m_PopupParent.transform.childCount != 0) {
            for(int i=0; i<m_PopupParent.transform.childCount; i++) {
                if(Debug.isDebugBuild) STM.I.ShowToast (i+ " : "+m_PopupParent.transform.GetChild(i).name, string.Empty);
            }
            return null;
        }
        GameObject go = Instantiate (_Prefab);
        go.SetActive (true);
        go.transform.parent = m_PopupParent.transform;
        // Copies the parent's local scale onto the new popup so that it matches the UI root's
        // scale.
        go.transform.localScale = m_PopupParent.transform.localScale;
        return go;
    }

    /// <summary>
    /// Clears resources through AF_STM.I when the scene object is destroyed.
    /// </summary>
    void OnDestroy () {
        AF_STM.I.Resource_Clear ();
    }
}
