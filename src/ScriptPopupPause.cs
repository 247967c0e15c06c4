/*
 * Runs a pause or exit popup that shows a list of promoted apps below a prompt. An init method
 * picks the layout and wires the caller's handlers to the buttons and the backdrop: EXIT keeps the
 * body text, while OTHERS hides the text and Cancel and enlarges the frame. Start registers the
 * row template and starts Check_List. Check_List refreshes the cached offer list from the server
 * when its version changed, rebuilds the rows from the cache and loads each poster. Loaded posters
 * set a flag that Update consumes to lay out the table again. In the EXIT layout a coroutine then
 * cycles the centred row until the user presses one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptPopupPause : MonoBehaviour, MonoBehaviour_Event
{
	public enum POPUP_TYPE
	{
		EXIT,
		OTHERS
	}

	public enum UI_STATE
	{
		CREATED,
		READY_TOUCH,
		CLOSE_ANI,
		CLOSED
	}

	public ScriptPopupPause.UI_STATE m_UI_SATATE = ScriptPopupPause.UI_STATE.CREATED;

	public UISprite m_frame;

	public GameObject m_titleLabel;

	public GameObject m_textLabel;

	public GameObject m_sprite_shadow;

	public GameObject m_BtnOk;

	public string m_Ok_return;

	public GameObject m_BtnCancel;

	public string m_Cancel_return;

	public GameObject m_BtnClose;

	public GameObject m_item_panel;

	public GameObject m_item_table;

	public GameObject m_item_rowObj;

	/// <summary>
	/// Set by poster loads and cleared by Update, so several loads in one frame cause a single
	/// Reposition.
	/// </summary>
	private bool m_tableRepaint;

	private ScriptPopupPause.POPUP_TYPE m_popup_type;

	/// <summary>
	/// Handle to the row-cycling coroutine; null when it was never started or Press_URL stopped it.
	/// </summary>
	private Coroutine m_co_Wheel;

	/// <summary>
	/// Row objects keyed by name. The template is kept under its own name so that rebuilds can skip
	/// destroying it.
	/// </summary>
	private Dictionary<string, GameObject> m_dicRow = new Dictionary<string, GameObject>();

	/// <summary>
	/// Store id for each row key, read by Click_URL through the clicked row's name.
	/// </summary>
	private Dictionary<string, string> m_dicProduct = new Dictionary<string, string>();

	public void init_yes_no(MonoBehaviour _sender, string _Yes_method, string _Yes_return, string _No_method, string _No_return, string _title, string _text, ScriptPopupPause.POPUP_TYPE _view_type)
	{
		this.m_popup_type = _view_type;
		switch (this.m_popup_type)
		{
		case ScriptPopupPause.POPUP_TYPE.OTHERS:
			// The OTHERS layout shifts both anchors by the button's x offset to centre OK. For
			// example, x = 150 moves both anchors by -150. The frame grows 400 units while Cancel
			// and the body text are hidden.
			this.m_BtnOk.GetComponent<UISprite>().leftAnchor.absolute -= (int)this.m_BtnOk.transform.localPosition.x;
			this.m_BtnOk.GetComponent<UISprite>().rightAnchor.absolute -= (int)this.m_BtnOk.transform.localPosition.x;
			this.m_textLabel.GetComponent<UILabel>().topAnchor.absolute = this.m_textLabel.GetComponent<UILabel>().bottomAnchor.absolute;
			this.m_BtnCancel.SetActive(false);
			this.m_textLabel.SetActive(false);
			this.m_frame.height += 400;
			break;
		}
		// The no-handler goes on Cancel, Close and the backdrop, so every dismiss path reports
		// m_Cancel_return.
		if (_sender != null && _Yes_method != null)
		{
			this.m_Ok_return = _Yes_return;
			this.m_Cancel_return = _No_return;
			EventDelegate eventDelegate = new EventDelegate(_sender, _Yes_method);
			eventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupPause>();
			eventDelegate.parameters[0].field = "m_Ok_return";
			EventDelegate.Add(this.m_BtnOk.GetComponent<UIButton>().onClick, eventDelegate);
			if (_No_method != null)
			{
				EventDelegate eventDelegate2 = new EventDelegate(_sender, _No_method);
				eventDelegate2.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupPause>();
				eventDelegate2.parameters[0].field = "m_Cancel_return";
				EventDelegate.Add(this.m_BtnCancel.GetComponent<UIButton>().onClick, eventDelegate2);
				EventDelegate.Add(this.m_BtnClose.GetComponent<UIButton>().onClick, eventDelegate2);
				EventDelegate.Add(this.m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, eventDelegate2);
			}
		}
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
		this.m_textLabel.GetComponent<UILabel>().text = _text;
	}

	public void init_ok(MonoBehaviour _sender, string _Yes_method, string _Yes_return, string _title)
	{
		this.m_popup_type = ScriptPopupPause.POPUP_TYPE.EXIT;
		// Single-button form: Cancel moves to OK's height at x 0 and OK is hidden. Cancel, Close
		// and the backdrop then call the one method with the same return value.
		this.m_BtnCancel.transform.localPosition = new Vector3(0f, this.m_BtnOk.transform.localPosition.y);
		this.m_BtnOk.gameObject.SetActive(false);
		if (_sender != null && _Yes_method != null)
		{
			this.m_Ok_return = _Yes_return;
			this.m_Cancel_return = _Yes_return;
			EventDelegate eventDelegate = new EventDelegate(_sender, _Yes_method);
			eventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupPause>();
			eventDelegate.parameters[0].field = "m_Ok_return";
			EventDelegate.Add(this.m_BtnOk.GetComponent<UIButton>().onClick, eventDelegate);
			// The dismiss paths are wired only when a return value is given.
			if (_Yes_return != null)
			{
				EventDelegate eventDelegate2 = new EventDelegate(_sender, _Yes_method);
				eventDelegate2.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupPause>();
				eventDelegate2.parameters[0].field = "m_Cancel_return";
				EventDelegate.Add(this.m_BtnCancel.GetComponent<UIButton>().onClick, eventDelegate2);
				EventDelegate.Add(this.m_BtnClose.GetComponent<UIButton>().onClick, eventDelegate2);
				EventDelegate.Add(this.m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, eventDelegate2);
			}
		}
		this.m_titleLabel.GetComponent<UILabel>().text = _title;
	}

	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
	}

	private void Start()
	{
		this.m_UI_SATATE = ScriptPopupPause.UI_STATE.CREATED;
		// The template is registered before Check_List starts, so the rebuild there can tell it
		// apart from clones.
		this.m_dicRow.Add(this.m_item_rowObj.name, this.m_item_rowObj);
		this.m_item_rowObj.SetActive(false);
		base.StartCoroutine(this.Check_List());
	}

	private void Update()
	{
		ScriptPopupPause.UI_STATE ui_SATATE = this.m_UI_SATATE;
		if (ui_SATATE != ScriptPopupPause.UI_STATE.CREATED)
		{
		}
		else if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
		{
			this.m_UI_SATATE = ScriptPopupPause.UI_STATE.READY_TOUCH;
		}
		if (this.m_tableRepaint)
		{
			this.m_tableRepaint = false;
			// Lays out the table once after new posters appear and resets the scroll view to its
			// start.
			this.m_item_table.GetComponent<UITable>().Reposition();
			this.m_item_panel.GetComponent<UIScrollView>().ResetPosition();
		}
		if (this.m_UI_SATATE == ScriptPopupPause.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			// The back key acts as Cancel (Close where Cancel is hidden), not OK.
			(this.m_BtnCancel.activeSelf ? this.m_BtnCancel : this.m_BtnClose).GetComponent<UIButton>().SendMessage("OnClick");
		}
	}

	private IEnumerator Scroll_List()
	{
		// Cycling needs at least one row besides the template. Each row in turn enables
		// UICenterOnChild for one frame to snap to it, then waits 3 seconds. The loop runs until
		// Press_URL stops it or the object is destroyed.
		if (this.m_dicRow.Count > 1)
		{
			while (true)
			{
				foreach (GameObject _go in this.m_dicRow.Values)
				{
					_go.GetComponent<UICenterOnChild>().enabled = true;
					yield return new WaitForEndOfFrame();
					_go.GetComponent<UICenterOnChild>().enabled = false;
					yield return new WaitForSeconds(3f);
				}
			}
		}
		yield break;
	}

	private IEnumerator Check_List()
	{
		bool _is_new = false;
		// When offline, no request is made and the last saved list is shown, which may be empty;
		// so is it when the version request fails.
		if (Net_ST.I.Get_State() == Net_ST.STATE.OFFLINE)
		{
			if (Debug.isDebugBuild)
			{
				STM.I.ShowToast("[오프라인] 기존의 리스트 불러오기", string.Empty);
			}
		}
		else
		{
			Net_ST.QueueObj _result = new Net_ST.QueueObj();
			Net_ST.I.OfferWall_ver(this);
			yield return base.StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
			// The first reply token is skipped, and the second is the list version.
			_result.m_msg_receive.NextToken();
			string _ver_new = _result.m_msg_receive.NextToken();
			string _ver_old = Net_ST.I.LOADTEXT("OFFERWALL_VER", string.Empty);
			// A new list is fetched only when the version differs from the saved one and the
			// request succeeded. For example, saved '3' against server '4' triggers a download.
			_is_new = (_ver_old != _ver_new) && _result.IsError == Net_ST.QueueObj.TYPE.NONE;
			if (_is_new)
			{
				string _storeType = string.Empty;
				RuntimePlatform platform = Application.platform;
				// The store type is 'google' on Android, 'apple' on iOS and empty elsewhere.
				if (platform != RuntimePlatform.Android)
				{
					if (platform != RuntimePlatform.IPhonePlayer)
					{
						_storeType = string.Empty;
					}
					else
					{
						_storeType = "apple";
					}
				}
				else
				{
					_storeType = "google";
				}
				Net_ST.I.OfferWall_list(this, _storeType);
				yield return base.StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
				// On failure the default network handler runs and the coroutine ends without
				// building rows or starting the cycle. The saved version stays unchanged.
				if (_result.IsError != Net_ST.QueueObj.TYPE.NONE)
				{
					Debug.LogError("네트워크 에러 Check_List_0: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
					STM.I.Default_Event(this, base.transform, _result.m_netType, _result.m_msg_receive);
					yield break;
				}
				_result.m_msg_receive.NextToken();
				// The version is saved together with the rest of the reply, so offline opens and
				// later unchanged versions reuse this list.
				Net_ST.I.SAVETEXT("OFFERWALL_VER", _ver_new);
				Net_ST.I.SAVETEXT("OFFERWALL_LIST", _result.m_msg_receive.GetText());
			}
		}
		// The cached list is a count followed by five tokens per entry; the second token is the
		// store id and the fourth is the icon URL. A missing or unparsable count leaves _max at 0,
		// so no rows are built.
		MSG_paser _msg = new MSG_paser(Net_ST.I.LOADTEXT("OFFERWALL_LIST", string.Empty), 0);
		int _max = 0;
		try
		{
			_max = int.Parse(_msg.NextToken());
		}
		catch
		{
		}
		this.m_dicProduct.Clear();
		// Destroys earlier rows except the template, so the rebuild starts without duplicates.
		foreach (GameObject _go in this.m_dicRow.Values)
		{
			if (_go != this.m_item_rowObj)
			{
				UnityEngine.Object.Destroy(_go);
			}
		}
		this.m_dicRow.Clear();
		this.m_dicRow.Add(this.m_item_rowObj.name, this.m_item_rowObj);
		// The template stays hidden; the rows are its clones.
		this.m_item_rowObj.SetActive(false);
		for (int _int = 0; _int < _max; _int++)
		{
			_msg.NextToken();
			string _id = _msg.NextToken();
			_msg.NextToken();
			string _icon = _msg.NextToken();
			_msg.NextToken();
			// Row keys run 'Item_0', 'Item_1' and so on, and Click_URL reads them back through the
			// row's name.
			string _key = "Item_" + _int;
			if (!this.m_dicRow.ContainsKey(_key))
			{
				GameObject _obj = UnityEngine.Object.Instantiate<GameObject>(this.m_item_rowObj);
				_obj.name = _key;
				_obj.transform.parent = this.m_item_table.transform;
				_obj.transform.localScale = this.m_item_table.transform.localScale;
				_obj.layer = LayerMask.NameToLayer("UI");
				this.m_dicRow.Add(_key, _obj);
			}
			if (!this.m_dicProduct.ContainsKey(_key))
			{
				this.m_dicProduct.Add(_key, _id);
			}
			// Each row stays hidden until its poster loads, so a row whose poster fails never
			// appears. Entries load one after another.
			this.m_dicRow[_key].SetActive(false);
			yield return base.StartCoroutine(this.ImageLoad(this.m_dicRow[_key], _icon));
		}
		ScriptPopupPause.POPUP_TYPE popup_type = this.m_popup_type;
		// Only the EXIT layout cycles the rows automatically.
		if (popup_type == ScriptPopupPause.POPUP_TYPE.EXIT)
		{
			this.m_co_Wheel = base.StartCoroutine(this.Scroll_List());
		}
		yield break;
	}

	private IEnumerator ImageLoad(GameObject target, string url)
	{
		// A null URL skips the load and leaves the row hidden.
		if (url != null)
		{
			// On a loaded texture the callback sets the poster, shows the row and requests a table
			// relayout.
			yield return STM.I.Load_Texture(url, delegate (STM.Texture2DResult result)
			{
				if (result.m_texture != null)
				{
					target.transform.Find("poster").gameObject.GetComponent<UITexture>().mainTexture = result.m_texture;
					target.SetActive(true);
					this.m_tableRepaint = true;
				}
			});
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	public void Click_URL(GameObject _val_1)
	{
		// Maps the row name back to its store id. Empty ids, and ids containing 'comingsoon' in
		// any letter case, are not opened.
		string text = this.m_dicProduct[_val_1.name];
		if (string.IsNullOrEmpty(text) || text.ToLower().Contains("comingsoon"))
		{
			return;
		}
		RuntimePlatform platform = Application.platform;
		// iOS opens the App Store page for the id. Every other platform builds a Play Store market
		// link whose referrer is 'ow_' plus the product name.
		if (platform == RuntimePlatform.IPhonePlayer)
		{
			text = "https://itunes.apple.com/app/id" + text;
		}
		else
		{
			text = "market://details?id=" + text + "&referrer=ow_" + G.BuildSettings.ProductName;
		}
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Application.OpenURL(text);
	}

	public void Click_OUR_COMPANY(GameObject _val_1)
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio");
	}

	public void Press_URL()
	{
		// Pressing a row stops the automatic cycling for the rest of this popup's life, since only
		// Start runs Check_List; later presses do nothing.
		if (this.m_co_Wheel == null)
		{
			return;
		}
		base.StopCoroutine(this.m_co_Wheel);
		this.m_co_Wheel = null;
	}

	public void Close()
	{
		// Only a READY_TOUCH popup starts the close tween.
		if (this.m_UI_SATATE != ScriptPopupPause.UI_STATE.READY_TOUCH)
		{
			return;
		}
		this.m_UI_SATATE = ScriptPopupPause.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("게임종료 닫기 요청");
	}

	public void Closed()
	{
		// Destroys the popup once the shadow has faded below 0.1 alpha; its running coroutines end
		// with it.
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			this.m_UI_SATATE = ScriptPopupPause.UI_STATE.CLOSED;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
