/*
 * Runs a social popup that opens the platform achievements or leaderboard screen, signing the
 * player in first when needed. Update moves the popup from CREATED to READY_TOUCH once the opening
 * fade stops, and only READY_TOUCH lets the back key close it. Sign-in failures come back through
 * CallBack as popups.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScriptPopupSocial : MonoBehaviour, MonoBehaviour_Event
{
	public ScriptPopupSocial.UI_STATE m_UI_SATATE;

	public GameObject m_sprite_shadow;

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupSocial.UI_STATE.CREATED;
	}

	private void Update()
	{
		switch (this.m_UI_SATATE)
		{
		case ScriptPopupSocial.UI_STATE.CREATED:
			if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
			{
				this.m_UI_SATATE = ScriptPopupSocial.UI_STATE.READY_TOUCH;
			}
			break;
		case ScriptPopupSocial.UI_STATE.READY_TOUCH:
			break;
		}
		if (this.m_UI_SATATE == ScriptPopupSocial.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			this.Close();
		}
	}

	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
	}

	public void CallBack(string _type)
	{
		Debug.Log("CallBack: " + _type);
		// Only the text before the first '|' is matched. Types other than the two failure keys are
		// ignored.
		string[] array = _type.Split(new char[]
		{
			'|'
		});
		string a = array[0];
		if (a != null)
		{
			if (a != "ok_소셜_연동실패")
			{
				if (a == "ok_소셜_연동실패_GameCenter")
				{
					STM.I.PopupOk(this, base.transform, "연결 실패", "Game Center 로그인을 해주세요.", null, null);
				}
			}
			else
			{
				STM.I.PopupOk(this, base.transform, "연결 실패", "소셜 연동에 실패했습니다.", null, null);
			}
		}
	}

	private IEnumerator ProcessStartAuth(ServiceType serviceType, Action<AuthResult> completeAction = null)
	{
		AuthResult authResult = new AuthResult();
		yield return base.StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));
		// The caller's action runs before any failure popup, so it sees the result first.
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

	public void Show_Achievement()
	{
		Debug.Log("업적창 호출");
		// When already signed in, the screen opens at once. Otherwise the screen opens only after
		// a successful sign-in.
		if (G.Platform.IsAuth(G.Platform.GameType))
		{
			G.Platform.Game.ShowAchievementsUi(null);
		}
		else
		{
			base.StartCoroutine(this.ProcessStartAuth(G.Platform.GameType, delegate(AuthResult result)
			{
				Debug.Log(G.Platform.GameType.ToString() + " 로그인:" + result.IsSuccess.ToString());
				if (result.IsSuccess)
				{
					G.Platform.Game.ShowAchievementsUi(null);
				}
			}));
		}
	}

	public void Show_Leaderboard()
	{
		Debug.Log("리더보드창 호출");
		if (G.Platform.IsAuth(G.Platform.GameType))
		{
			// Opens the board with the fixed id "LeaderboardId", both here and after sign-in.
			G.Platform.Game.ShowLeaderboardUi("LeaderboardId");
		}
		else
		{
			base.StartCoroutine(this.ProcessStartAuth(G.Platform.GameType, delegate(AuthResult result)
			{
				Debug.Log(G.Platform.GameType.ToString() + " 로그인:" + result.IsSuccess.ToString());
				if (result.IsSuccess)
				{
					G.Platform.Game.ShowLeaderboardUi("LeaderboardId");
				}
			}));
		}
	}

	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupSocial.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupSocial.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("옵션 닫기 요청");
	}

	public void Closed()
	{
		// The popup is destroyed only once the shadow's alpha is below 0.1, so earlier calls are
		// ignored.
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupSocial.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}
}
