/*
 * Runs the options popup. It shows toggle states for music, sound effects and notifications, the
 * client and server versions and the current flag, and it opens child popups for the tutorial,
 * language and flag. Settings live in STD.I: each toggle flips one setting there, and ResetState
 * redraws all three On/Off pairs from it. The support button composes a localized mailto link with
 * user and device details. The social button runs a coroutine chain that authenticates with
 * Facebook, fetches the account id and asks the server to link it, routing failures and the relink
 * choice through CallBack.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScriptPopupOption : MonoBehaviour, MonoBehaviour_Event
{
	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}

	public ScriptPopupOption.UI_STATE m_UI_SATATE = ScriptPopupOption.UI_STATE.CREATED;

	public UILabel m_Label_title;

	public UILabel m_Label_version;

	public GameObject m_sprite_shadow;

	public GameObject m_group_BGM;

	public GameObject m_group_SFX;

	public GameObject m_group_NOTI;

	public GameObject m_PopupTutorial;

	public GameObject m_PopupLanguage;

	public GameObject m_PopupFlag;

	public UISprite m_Flag;

	/// <summary>
	/// Chooses the support mailbox by build publisher type. Two publisher types share one mailbox,
	/// and all others, including the default, share the other.
	/// </summary>
	private string GetSupportMail()
	{
		switch (G.BuildSettings.PublisherType)
		{
			case PublisherType.Garrono:
				return "support@studio.example";
			case PublisherType.Lanlarel:
				return "support@studio.example";
			case PublisherType.Beltenex:
			case PublisherType.Beltenexmolpay:
				return "support@publisher.example";
			default:
				return "support@studio.example";
		}
	}

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupOption.UI_STATE.CREATED;
		// Toggles are drawn from the saved settings before the first frame, so the popup opens
		// showing the correct On/Off states.
		this.ResetState();
		RuntimePlatform platform = Application.platform;
		// Every platform other than iOS shows the Google build version, so the editor does too;
		// the server app version is appended in parentheses.
		if (platform != RuntimePlatform.IPhonePlayer)
		{
			this.m_Label_version.text = "Ver." + G.BuildSettings.ApkVersion_GOOGLE.ToString() + " (sv." + STD.I.m_server_app_ver + ")";
		}
		else
		{
			this.m_Label_version.text = "Ver." + G.BuildSettings.ApkVersion_APPLE.ToString() + " (sv." + STD.I.m_server_app_ver + ")";
		}
	}

	private void Update()
	{
		switch (this.m_UI_SATATE)
		{
		case ScriptPopupOption.UI_STATE.CREATED:
			if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
			{
				this.m_UI_SATATE = ScriptPopupOption.UI_STATE.READY_TOUCH;
			}
			break;
		case ScriptPopupOption.UI_STATE.READY_TOUCH:
			break;
		}
		// Polled every frame, so any change to Net_ST.I.m_FLAG shows up here within a frame.
		if (this.m_Flag.spriteName != Net_ST.I.m_FLAG)
		{
			this.m_Flag.spriteName = Net_ST.I.m_FLAG;
		}
		// The back key closes this popup directly rather than clicking a button.
		if (this.m_UI_SATATE == ScriptPopupOption.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			this.Close();
		}
	}

	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
	}

	/// <summary>
	/// Dispatches on the text before the first '|'; later fields carry data. Unknown keys are
	/// ignored.
	/// </summary>
	public void CallBack(string _type)
	{
		Debug.Log("CallBack: " + _type);
		string[] array = _type.Split(new char[]
		{
			'|'
		});
		string key = array[0];
		switch (key)
		{
			case "ok_소셜_연동실패":
				STM.I.PopupOk(this, base.transform, "연결 실패", "소셜 연동에 실패했습니다.", null, null);
				break;
			case "ok_소셜_연동실패_GameCenter":
				STM.I.PopupOk(this, base.transform, "연결 실패", "Game Center 로그인을 해주세요.", null, null);
				break;
			// Relink path, which expects at least three '|' fields, with the social type and the
			// id after the key. The local account is reset and logged out, and the pair is saved
			// before CiScene is loaded.
			case "ok_소셜로_재그인":
			{
				Net_ST.I.ACCOUNT_Init();
				Net_ST.I.Call_Logout(this);
				string text = _type.Split(new char[]
				{
					'|'
				})[1];
				string text2 = _type.Split(new char[]
				{
					'|'
				})[2];
				Net_ST.I.SAVETEXT("SOCIAL_TYPE", text);
				Net_ST.I.SAVETEXT("SOCIAL_ID", text2);
				SceneManager.LoadScene("CiScene");
				break;
			}
		}
	}

	public void Button_BGM()
	{
		// Each toggle flips its stored setting and then redraws all three groups.
		STD.I.OPTION_BGM = !STD.I.OPTION_BGM;
		this.ResetState();
	}

	public void Button_FX()
	{
		STD.I.OPTION_FX = !STD.I.OPTION_FX;
		this.ResetState();
	}

	public void Button_NOTI()
	{
		STD.I.OPTION_NOTI = !STD.I.OPTION_NOTI;
		this.ResetState();
	}

	/// <summary>
	/// Language and flag popups are created as children drawn above this one.
	/// </summary>
	public void Button_Language()
	{
		this.Make_Popup(this.m_PopupLanguage);
	}

	public void Button_Flag()
	{
		this.Make_Popup(this.m_PopupFlag);
	}

	public void Button_Support()
	{
		string str = string.Empty;
		string str2 = string.Empty;
		// The mail identifies the user by login UID. When no UID is saved, it falls back to the
		// social type and id joined by ' - '.
		string text = Net_ST.I.LOADTEXT("LOGIN_UID", string.Empty);
		if (string.IsNullOrEmpty(text))
		{
			text = Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty) + " - " + Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);
		}
		// A Korean system language gets the Korean template and all other languages get the
		// English one. The payment line is added only on Android.
		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			str = this.EscapeURL("버그 리포트 / 기타 문의사항");
			str2 = this.EscapeURL(string.Concat(new string[]
			{
				"________\n\n유저 ID : ",
				text,
				"\n\n유저 정보: 유저 닉네임 / 이용 국가\n\nDevice Model : ",
				SystemInfo.deviceModel,
				"\n\nDevice OS : ",
				SystemInfo.operatingSystem,
				"\n\n",
				(Application.platform == RuntimePlatform.Android) ? "결제 문제: 구글 결제 영수증 번호를 적어주세요.\n\n" : string.Empty,
				"요청 사항: \n\n________"
			}));
		}
		else
		{
			str = this.EscapeURL("Bug report / Other inquiry");
			str2 = this.EscapeURL(string.Concat(new string[]
			{
				"________\n\n※ Contents in only English writing\n\nUser ID : ",
				text,
				"\n\nUser info: Nickname  / country \n\nDevice Model : ",
				SystemInfo.deviceModel,
				"\n\nDevice OS : ",
				SystemInfo.operatingSystem,
				"\n\n",
				(Application.platform == RuntimePlatform.Android) ? "Payment issue: Attach a google wallet receipt number.\n\n" : string.Empty,
				"Requests : \n\n________"
			}));
		}
		// Subject and body pass through EscapeURL, so spaces arrive as %20, since mailto links do
		// not read '+' as a space.
		Application.OpenURL(string.Concat(new string[]
		{
			"mailto:",
			this.GetSupportMail(),
			"?subject=",
			str,
			"&body=",
			str2
		}));
	}

	public void Button_Tutorial()
	{
		this.Make_Popup(this.m_PopupTutorial);
	}

	public void Button_Social()
	{
		// Runs as a coroutine because login, profile lookup and the link request each wait on
		// asynchronous work.
		base.StartCoroutine(this.Check_Social());
	}

	private IEnumerator Check_Social()
	{
		string _s_type = "facebook";
		string _s_id = string.Empty;
		// Tries a Facebook login only when not already authenticated, and only on Android, iOS or
		// the Windows editor. Elsewhere the check below finds no login and the coroutine ends
		// quietly.
		if (!G.Platform.IsAuth(ServiceType.Facebook))
		{
			RuntimePlatform platform = Application.platform;
			if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WindowsEditor)
			{
				yield return base.StartCoroutine(this.ProcessStartAuth(ServiceType.Facebook, delegate(AuthResult result)
				{
					Debug.Log("페북 로그인:" + result.IsSuccess);
				}));
			}
		}
		// Checked again after the login attempt. A failed login has already been reported through
		// ProcessStartAuth, so nothing more happens here.
		if (G.Platform.IsAuth(ServiceType.Facebook))
		{
			SocialInfo info = new SocialInfo();
			yield return base.StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Facebook, info));
			_s_id = info.Id;
			if (Debug.isDebugBuild)
			{
				STM.I.ShowToast("페북아이디 : " + _s_id, string.Empty);
			}
			// An empty id counts as a link failure.
			if (string.IsNullOrEmpty(_s_id))
			{
				this.CallBack("ok_소셜_연동실패");
			}
			else
			{
				Net_ST.QueueObj _result = new Net_ST.QueueObj();
				ScriptNet _sander = new ScriptNet();
				Net_ST.I.Call_SocialLink(_sander, _s_type, _s_id, false);
				yield return base.StartCoroutine(Net_ST.I.Receive_Coroutine(_sander, _result));
				// When the server says the id is already in use, the user is asked whether to load
				// that account. The yes return value packs the relink key with the type and id for
				// CallBack.
				if (_result.IsError != Net_ST.QueueObj.TYPE.NONE)
				{
					if (_result.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL)
					{
						STM.I.PopupYesNo(this, base.transform, "알림", "연결된 계정을 불러올까요?\n주의:현재 진행중인 게임은 소실됩니다.", "CallBack", "ok_소셜로_재그인|" + _s_type + "|" + _s_id, null, null);
					}
					else
					{
						Debug.LogError("네트워크 에러 Check_Social: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
						STM.I.Default_Event(this, base.transform, _result.m_netType, _result.m_msg_receive);
					}
				}
				else
				{
					// Success needs the first reply token to be 'ok'; only then is the social pair
					// saved locally.
					string text = _result.m_msg_receive.NextToken();
					if (text == "ok")
					{
						Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
						Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
						STM.I.PopupOk(this, base.transform, "연결 성공", "소셜 계정이 등록되었습니다.", null, null);
					}
					else
					{
						this.CallBack("ok_소셜_연동실패");
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Wraps platform authentication. It passes the result to the optional callback first, then on
	/// failure shows either the Game Center failure popup or the generic one through CallBack.
	/// </summary>
	private IEnumerator ProcessStartAuth(ServiceType serviceType, Action<AuthResult> completeAction = null)
	{
		AuthResult authResult = new AuthResult();
		yield return base.StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));
		if (completeAction != null)
		{
			completeAction(authResult);
		}
		if (!authResult.IsSuccess)
		{
			if (authResult.IsGameCenterFail)
			{
				this.CallBack("ok_소셜_연동실패_GameCenter");
			}
			else
			{
				this.CallBack("ok_소셜_연동실패");
			}
		}
		yield break;
	}

	private string EscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	/// <summary>
	/// Instantiates a prefab as an active child with this popup's scale, one unit lower on z and 10
	/// panel depths higher. For example, a parent panel at depth 20 puts the child at 30. The
	/// prefab needs a UIPanel.
	/// </summary>
	private GameObject Make_Popup(GameObject _Prefab)
	{
		GameObject result = UnityEngine.Object.Instantiate<GameObject>(_Prefab);
		result.SetActive(true);
		result.transform.parent = base.transform;
		result.transform.localScale = base.transform.localScale;
		result.transform.localPosition = base.transform.localPosition + new Vector3(0f, 0f, -1f);
		result.GetComponent<UIPanel>().depth = base.GetComponent<UIPanel>().depth + 10;
		return result;
	}

	/// <summary>
	/// Each group has On and Off children; one of each pair is shown to match its stored flag.
	/// </summary>
	private void ResetState()
	{
		this.m_group_BGM.transform.Find("On").gameObject.SetActive(STD.I.OPTION_BGM);
		this.m_group_BGM.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_BGM);
		this.m_group_SFX.transform.Find("On").gameObject.SetActive(STD.I.OPTION_FX);
		this.m_group_SFX.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_FX);
		this.m_group_NOTI.transform.Find("On").gameObject.SetActive(STD.I.OPTION_NOTI);
		this.m_group_NOTI.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_NOTI);
	}

	public void Close()
	{
		// Only a READY_TOUCH popup can start closing, so repeated back presses do not replay the
		// tween.
		if (this.m_UI_SATATE != ScriptPopupOption.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupOption.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("옵션 닫기 요청");
	}

	public void Closed()
	{
		// Destroys the popup only after the shadow has faded below 0.1 alpha.
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupOption.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
