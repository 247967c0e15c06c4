/*
 * Shows the final stage when a run ends and settles the high score. Without a connection it loads
 * the stored score_week and nick through OFF_Load, then RankCall compares the stage, the local
 * highscore and the stored value. It saves and reports to the leaderboard when the local value is
 * higher, and otherwise adopts the stored one. With a connection it counts plays in PlayerPrefs
 * and may open the ranking popup. Update keeps the ball state frozen, and GoToHome and ResetGame
 * both start a new game.
 */
using UnityEngine;


public class GameOverUI : MonoBehaviour
{
	public UILabel finalScore;

	public PopupParent PopPa;

	public GameObject bestScore;

	/// <summary>
	/// Starting at true means the first Escape only clears the flag; the popup opens on the second
	/// press and then on every other press.
	/// </summary>
	bool gameExitPause = true;

	int m_net_highscore = 0;

	void OnEnable ()
	{
		finalScore.text = Singleton<BlockManager>.Instance.stage.ToString();
	
		if(Net_ST.I.IsConnect() == false)
		{
			// 오프요청 _LoadData
			var netdata = new System.Collections.Generic.Dictionary<string, string>();
			// The keys are seeded so that the load callback can read them by name.
			netdata.Add("score_week", string.Empty + 0);

			netdata.Add("nick", string.Empty);

			StartCoroutine(Net_ST.I.OFF_Load(netdata, () =>
			{
				string _log = "[GET]";
				foreach (string _key in netdata.Keys)
				{
					_log += "  [" + _key + ":" + netdata[_key] + "]";
				}
				Debug.LogWarning(_log);

				string _time = netdata["score_week"];
				if(string.IsNullOrEmpty(_time) == false)
				{
					// int.Parse throws if the stored text is not a number.
					m_net_highscore = int.Parse(_time);
				}
				else
				{
					m_net_highscore = 0;
				}

				_time = netdata["nick"];
				if (string.IsNullOrEmpty(_time) == false)
				{
					STD.I.m_myNick = _time;
				}


				RankCall();
			}));
		}
		else
		{
			int playCount = PlayerPrefs.GetInt("PlayGameCount", 0);
			playCount++;
			PlayerPrefs.SetInt("PlayGameCount", playCount);

			// The ranking popup opens only once IS_FIRST_PLAY has been stored as "false".
			if ( Net_ST.I.LOADTEXT("IS_FIRST_PLAY", "true") == "false")
			{
				PopPa.RankingPopup();
			}
		}
	}

	void RankCall()
	{
		// Example: stage 30, local 25, stored 28 gives a local value of 30, which is above 28, so
		// 30 is saved and reported; with stored 40 the local value becomes 40.
		if (Singleton<PlayerManager>.Instance.highscore < Singleton<BlockManager>.Instance.stage)
		{
			Singleton<PlayerManager>.Instance.highscore = Singleton<BlockManager>.Instance.stage;
		}

		if (m_net_highscore < Singleton<PlayerManager>.Instance.highscore)
		{
			m_net_highscore = Singleton<PlayerManager>.Instance.highscore;

			// 오프요청 _SaveData
			var netdata = new System.Collections.Generic.Dictionary<string, string>();
			netdata.Add("score_week", Singleton<PlayerManager>.Instance.highscore.ToString());

			#region GOOGLE_CENTER
            G.Platform.Game.ReportLeaderboardScore("LeaderboardId", Singleton<PlayerManager>.Instance.highscore);
            #endregion

            StartCoroutine(Net_ST.I.OFF_Save(netdata, () =>
			{
				string _log = "[GET]";
				foreach (string _key in netdata.Keys)
				{
					_log += "  [" + _key + ":" + netdata[_key] + "]";
				}
				Debug.LogWarning(_log);
			}));
		}
		else
		{
			Singleton<PlayerManager>.Instance.highscore = m_net_highscore;
		}
	}

	void Update ()
	{
		Singleton<BallManager>.Instance.gameState = BallManager.GAME_STATE.ANIMATION_PLAY;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (!gameExitPause)
			{
				PopPa.PausePopupHasMain();
			}
			gameExitPause = !gameExitPause;
		}
    }

	public void GoToHome()
	{
		Singleton<BallManager>.Instance.MakeNewGame();

		GameObject _eye = STM.I.PopupEyecatch(transform, true, "MainScene");
		_eye.transform.localPosition = Vector3.zero;
		_eye.layer = LayerMask.NameToLayer("UI");
	}

	public void ResetGame()
	{
		gameObject.SetActive(false);
		Singleton<BallManager>.Instance.MakeNewGame();
	}
}
