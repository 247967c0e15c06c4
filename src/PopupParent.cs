/*
 * Builds popups under this transform and handles their results. STM popups get this object and the
 * method name "CallBack"; each result is a string whose part before the first '|' picks the
 * action, and any text after it carries input such as a nickname. The handlers clear ContinueUI's
 * pause flags so its countdown resumes, and handle going home, quitting and opening the shop. For
 * nicknames, RankingPopup asks for one when none is set. Call_NickChange then checks length and
 * banned words, sets it on the server, stores it offline and opens the ranking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupParent : MonoBehaviour, MonoBehaviour_Event
{
	public PauseUI pausePopup;

	public GameObject rankingPop;

	public GameObject m_PopupShop;
	public GameObject m_StarLabel;

	public ContinueUI conPopup;

	void Start()
	{
		Debug.Log(Net_ST.I.LOADTEXT("IS_FIRST_PLAY", "true") != "false");
	}

	public void RankingPopup()
	{
		if (string.IsNullOrEmpty(STD.I.m_myNick) == true)
		{
			// The entered text comes back as "ok_닉네임변경|text".
			STM.I.PopupText(this, transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("랭킹에 등록할 닉네임 설정"));
		}
		else
		{
			GameObject _go = Make_Popup(rankingPop);
			_go.GetComponent<ScriptPopupMultiRanking>().Init(transform, true);
		}
	}

	public void ExitPopup()
	{
		GameObject _go = STM.I.PopupExit(this, transform, "게임 종료", "게임을 종료 하시겠습니까?", "CallBack", "ok_게임종료", "CallBack", "ok_게임종료취소", ScriptPopupExit.POPUP_TYPE.EXIT);
		_go.layer = LayerMask.NameToLayer("UI");
	}

	public void PausePopup()
	{
		GameObject _go = STM.I.PopupPause(this, transform, "일시 정지", "게임을 종료 하시겠습니까?", "CallBack", "ok_홈으로", "CallBack", "ok_일시정지취소", ScriptPopupPause.POPUP_TYPE.EXIT);
		_go.layer = LayerMask.NameToLayer("UI");
	}

	public void PausePopupHasMain()
	{
		GameObject _go = STM.I.PopupPauseHasMain(this, transform, "일시 정지", "게임을 종료 하시겠습니까?", "CallBack", "ok_홈으로", "CallBack", "ok_일시정지취소", ScriptPopupPause.POPUP_TYPE.EXIT);
		_go.layer = LayerMask.NameToLayer("UI");
	}

	public void PausePopupOk()
	{
		GameObject _go = STM.I.PopupOk(this, transform, "일시 정지", "CallBack", "ok_일시정지취소");
		_go.layer = LayerMask.NameToLayer("UI");
	}

	/// <summary>
	/// Returns false offline, after a plain OK message with no shop, and true when the shop offer
	/// is shown; cancelling either one sends "ok_상점가기취소".
	/// </summary>
	public bool PoorPopup()
	{
		GameObject _go = null;
		if (Net_ST.I.IsConnect() == false)
		{
			_go = STM.I.PopupOk(this, transform, "별 부족", "별이 부족합니다.", "CallBack", "ok_상점가기취소");
			_go.layer = LayerMask.NameToLayer("UI");
			return false;
		}

		_go = STM.I.PopupYesNo(this, transform, "별 부족", "상점으로 이동하시겠습니까?", "CallBack", "ok_상점으로", "CallBack", "ok_상점가기취소");
		_go.layer = LayerMask.NameToLayer("UI");
		return true;
	}

	public void ShopLitePopup()
	{
		GameObject _go = Make_Popup(m_PopupShop);
		_go.GetComponent<ScriptPopupShopLite>().Link_Label(m_StarLabel);
	}

	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		switch (_msg_type)
		{
			case MSG_TYPE.VALUE_SET:
				{
					
				} break;
		}
	}

	public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        string _key = _type.Split('|')[0];
        switch (_key)
        {
            case "ok_닉네임변경":
            {
				// Takes everything after the first '|': "ok_닉네임변경|abc" gives "abc". With no '|',
				// IndexOf returns -1 and the whole string is kept.
				string _text = _type.Substring(_type.IndexOf('|') + 1);
				StartCoroutine(Call_NickChange(_text));
			} break;
            case "ok_홈으로":
            {
				// Speed and timeScale go back to 1 before leaving. sceneMoved makes
				// PauseUI.OnDisable skip resuming the balls, and the stage is saved as
				// lastPlayedStage.
				Singleton<BallManager>.Instance.fastMove = 1;
				Time.timeScale = Singleton<BallManager>.Instance.fastMove;
				pausePopup.sceneMoved = true;
				Singleton<PlayerManager>.Instance.offlined = false;
				Singleton<PlayerManager>.Instance.lastPlayedStage = Singleton<BlockManager>.Instance.stage;
				Singleton<DataManager>.Instance.Save_playerData();

				GameObject _eye = STM.I.PopupEyecatch(transform, true, "MainScene");
				_eye.transform.localPosition = Vector3.zero;
				_eye.layer = LayerMask.NameToLayer("UI");
			} break;
			case "ok_상점으로":
			{
				Singleton<PlayerManager>.Instance.shopState = (int)ShopState.GAME_BACK;
				ShopLitePopup();
			}
			break;

			case "ok_상점종료":
			{
				// ContinueUI's flags are touched only while it is active in the hierarchy.
				if (conPopup.gameObject.activeInHierarchy)
				{
					conPopup.poorPause = false;
				}
			}
			break;
			case "ok_게임종료":
			{
				Net_ST.I.Exit();
				Application.Quit();
			} break;
			case "ok_일시정지취소":
			{
				// Closing the pause popup also lets ContinueUI's countdown run again.
				pausePopup.gameObject.SetActive(false);
				if (conPopup.gameObject.activeInHierarchy)
				{
					conPopup.gameExitPause = false; ;
				}
			} break;
			case "ok_게임종료취소":
			{
				if (conPopup.gameObject.activeInHierarchy)
				{
					conPopup.gameExitPause = false;
				}
			} break;
			case "ok_상점가기취소":
			{
				if (conPopup.gameObject.activeInHierarchy)
				{
					conPopup.poorPause = false;
				}
			}break;
		}
	}

	IEnumerator Call_NickChange(string _nick)
	{
		Debug.Log("변경할 닉네임 : " + _nick);

		// 2~8자 인가?
		if (_nick.Length > 8 || _nick.Length < 2)
		{
			STM.I.PopupText(this, transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("잘못된 닉네임입니다. (2~8 글자)"));
			yield break;
		}

		// 금지된 닉네임인가?
		if(NickNameChecker.badNameCheck(_nick) == true)
		{
			STM.I.PopupText(this, transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("금지된 단어를 사용한 닉네임입니다."));
			yield break;
		}

		Net_ST.QueueObj _result = new Net_ST.QueueObj();
		Net_ST.I.Call_PrivateValSet(this, "nick", _nick);
		// Receive_Coroutine fills _result. IsError NONE means success; SERVER_MSG_ALREADY_USE_VAL
		// asks again, and other errors go to the default handler.
		yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
		if (_result.IsError != Net_ST.QueueObj.TYPE.NONE)
		{
			Debug.LogError("네트워크 에러 Check_PrivateVal_FOR_TEST: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
			if (_result.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL)
			{
                STM.I.PopupText(this, transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("중복된 닉네임입니다."));
			}
			else
			{
				STM.I.Default_Event(this, transform, _result.m_netType, _result.m_msg_receive);
            }
            yield break;
		}

		// The nickname is kept locally and offline only after the server accepts it.
		STD.I.m_myNick = _nick;
		SaveOffNick(STD.I.m_myNick);

		if(Debug.isDebugBuild)
		{
			STM.I.ShowToast("Call_NickChange, { nick : " + STD.I.m_myNick, "");
		}

		Debug.Log("변경한 닉네임 : " + _nick);

		GameObject _go = Make_Popup(rankingPop);
		_go.GetComponent<ScriptPopupMultiRanking>().Init(transform, true);
	}

	void SaveOffNick(string _nick)
	{
		var _data = new System.Collections.Generic.Dictionary<string, string>();
		_data.Add("nick", _nick);
		StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
		{
			string _log = "[SET]";
			foreach (string _key in _data.Keys)
			{
				_log += "  [" + _key + ":" + _data[_key] + "]";
			}
			Debug.LogWarning(_log);
		}));
	}

	GameObject Make_Popup(GameObject _Prefab)
	{
		// The copy is activated, parented here, given this object's local scale and centred.
		GameObject _Popup = GameObject.Instantiate(_Prefab) as GameObject;
		_Popup.SetActive(true);
		_Popup.transform.parent = transform;
		_Popup.transform.localScale = transform.localScale;
		_Popup.transform.localPosition = Vector3.zero;

		return _Popup;
	}
}
