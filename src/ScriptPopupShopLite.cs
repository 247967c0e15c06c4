/*
 * Runs a lite shop popup: it lists items and event packages fetched from the server, buys items
 * with in-game currency, sells gem packs through the platform store, and grants ad and pin-pay
 * rewards. Start asks the server for the package list and the inventory. Replies arrive in Event,
 * which rebuilds the rows through SetLayout or SetLayout_pakage and returns the popup to
 * READY_TOUCH. Both builders only raise m_tableRepaint, and Update then re-lays the shared table
 * once. Taps are honoured only in READY_TOUCH, which Update reaches after the opening fade ends.
 * Close and Closed run the fade-out and teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using UnityEngine;

public class ScriptPopupShopLite : MonoBehaviour, MonoBehaviour_Event
{
	public ScriptPopupShopLite.UI_STATE m_UI_SATATE;

	public GameObject m_sprite_shadow;

	public GameObject m_shop_0_item_panel;

	public GameObject m_shop_0_item_table;

	public GameObject m_RowBase_item;

	public GameObject m_RowBase_event;

	public GameObject m_ShopDetail;

	public GameObject m_ShopDetail_Pakage;

	public GameObject m_Restore_button;

	public UILabel m_Label_Gem;

	public GameObject m_molpayButton;

	public GameObject m_videoAdButton;

	/// <summary>
	/// World position that purchased items fly to. Link_Label sets it, and the INVEN_BUY reply
	/// reads it.
	/// </summary>
	private Vector3 m_Fly_item_target;

	/// <summary>
	/// Maps each live item row to its price-DB entry. CallBack and INVEN_BUY read it through
	/// m_Buy_Target to get the "uid".
	/// </summary>
	private Dictionary<GameObject, JsonData> m_dic_Items = new Dictionary<GameObject, JsonData>();

	private Dictionary<GameObject, JsonData> m_dic_Package = new Dictionary<GameObject, JsonData>();

	private GameObject m_Buy_Target;

	/// <summary>
	/// Set by the layout builders and image loads. Update clears it after one
	/// Reposition/ResetPosition, so several rebuilds in one frame cost a single re-layout.
	/// </summary>
	private bool m_tableRepaint;

	public Dictionary<string, JsonData> DIC_JSON_PAKAGE_DB;

	/// <summary>
	/// Index i shows the store price of "InAppProductConsumable"+(i+1), so the order must match
	/// ShopDetail_Cash_Buy_Gem_0..4.
	/// </summary>
	public UILabel[] m_Price_Gems;

	public GameObject m_Gem_Container;

	private void Start()
	{
		// Listener stays registered until Closed calls UnregisterListenerAll.
		G.EventSystem.RegisterListener<OnSpendTapjoyCurrency>(this.OnSpendTapjoyCurrency);
		this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.CREATED;
		this.m_RowBase_item.SetActive(false);
		this.m_RowBase_event.SetActive(false);
		this.DIC_JSON_PAKAGE_DB = new Dictionary<string, JsonData>();
		Net_ST.I.Call_PakageDB(this);
		this.LoadInven();
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Localized store prices replace the label text only on iPhone players. Elsewhere the
			// labels keep their authored text.
			for (int i = 0; i < this.m_Price_Gems.Length; i++)
			{
				this.m_Price_Gems[i].text = G.Store.GetLocalizedPrice("InAppProductConsumable" + (i + 1));
			}
		}
		Vector3 localPosition = this.m_videoAdButton.transform.localPosition;
		// With the pin-pay button visible, the video-ad button moves right to x=155 so both fit.
		// Otherwise it is centred at 0.
		if (G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay)
		{
			this.m_molpayButton.SetActive(true);
			localPosition.x = 155f;
		}
		else
		{
			this.m_molpayButton.SetActive(false);
			localPosition.x = 0f;
		}
		this.m_videoAdButton.transform.localPosition = localPosition;
	}

	public void CallBack(string _type)
	{
		Debug.Log("CallBack: " + _type);
		// Reached through the confirm popup opened by ShopDetail. It sends the target row's "uid"
		// followed by ":1" to the server, and the INVEN_BUY reply finishes the purchase.
		if (_type != null && _type == "ok_아이템구입")
		{
			Net_ST.I.Call_InvenBuy(this, this.m_dic_Items[this.m_Buy_Target]["uid"] + ":1");
		}
	}

	private void Update()
	{
		if (this.m_tableRepaint)
		{
			this.m_tableRepaint = false;
			this.m_shop_0_item_table.GetComponent<UITable>().Reposition();
			this.m_shop_0_item_panel.GetComponent<UIScrollView>().ResetPosition();
		}
		switch (this.m_UI_SATATE)
		{
		// CREATED lasts while the shadow's TweenAlpha is still running. Once that fade stops, taps
		// and the back key are accepted.
		case ScriptPopupShopLite.UI_STATE.CREATED:
			if (!this.m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled)
			{
				this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
			}
			break;
		case ScriptPopupShopLite.UI_STATE.READY_TOUCH:
			break;
		}
		this.m_Label_Gem.text = Net_ST.I.INVEN_GEM.ToString();
		// Centres the gem container on the label using integer division. For example, width 100
		// gives (100-24)/2 = 38, so x = -38; width 101 also gives 38.
		this.m_Gem_Container.transform.localPosition = new Vector3((float)(-(float)((this.m_Label_Gem.width - 24) / 2)), this.m_Gem_Container.transform.localPosition.y);
		if (this.m_UI_SATATE == ScriptPopupShopLite.UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
		{
			this.Close();
		}
	}

	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
		switch (_msg_type)
		{
		// Expects the token "db" followed by a JSON array whose entries are keyed by "pid". A
		// duplicate pid makes Dictionary.Add throw, which leaves Event before the layout and the
		// state reset.
		case MSG_TYPE.PAKAGE_DB:
		{
			string key = _msg.NextToken();
			if (key != null && key == "db")
			{
				string text = _msg.NextToken();
				JsonData jsonData = JsonMapper.ToObject(text);
				this.DIC_JSON_PAKAGE_DB.Clear();
				int i = 0;
				int num = jsonData.Count;
				while (i < num)
				{
					this.DIC_JSON_PAKAGE_DB.Add((string)jsonData[i]["pid"], jsonData[i]);
					i++;
				}
				this.SetLayout_pakage();
			}
			else
			{
				STM.I.PopupOk(this, base.transform, "패키지상품 정보 오류", "패키지 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_패키지실패");
			}
			// Every handled reply ends here in READY_TOUCH, whether it succeeded or failed.
			this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
			break;
		}
		case MSG_TYPE.PAKAGE_BUY:
			this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
			break;
		case MSG_TYPE.INVEN_DB:
			if (_msg.NextToken() != "ok")
			{
				STM.I.PopupOk(this, base.transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_인벤실패");
			}
			this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
			break;
		case MSG_TYPE.INVEN_NOW:
			if (_msg.NextToken() == "ok")
			{
				this.SetLayout();
			}
			else
			{
				STM.I.PopupOk(this, base.transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_인벤실패");
			}
			this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
			break;
		case MSG_TYPE.INVEN_BUY:
		{
			string key = _msg.NextToken();
			if (key != null && key == "ok")
			{
				// Must run before SetLayout, because SetLayout destroys m_Buy_Target's row and
				// clears m_dic_Items, after which this lookup would throw.
				STM.I.FlyItem(this, this.m_Buy_Target.transform.position, this.m_Fly_item_target, this.m_dic_Items[this.m_Buy_Target]["uid"].ToString(), null);
				this.SetLayout();
			}
			else
			{
				STM.I.PopupOk(this, base.transform, "아이템 구입 실패", key + "로 아이템 구입을 \r\n 실패했습니다.", "CallBack", "ok_구입실패");
			}
			this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.READY_TOUCH;
			break;
		}
		default:
			STM.I.Default_Event(this, base.transform, _msg_type, _msg);
			break;
		}
	}

	public void ToggleChange(GameObject _go)
	{
		if (_go.name == "Tab 2" && this.DIC_JSON_PAKAGE_DB == null && _go.GetComponent<UIToggle>().value)
		{
			this.DIC_JSON_PAKAGE_DB = new Dictionary<string, JsonData>();
			Net_ST.I.Call_PakageDB(this);
		}
	}

	private void LoadInven()
	{
		Net_ST.I.Call_InvenDB(this);
		Net_ST.I.Call_InvenNow(this);
	}

	/// <summary>
	/// Rebuilds the item rows from Net_ST's price DB and the current inventory. An exception stops
	/// the loop, keeps the rows already built, and is only logged.
	/// </summary>
	public void SetLayout()
	{
		this.m_tableRepaint = true;
		foreach (GameObject current in this.m_dic_Items.Keys)
		{
			current.SetActive(false);
			// Destroy is deferred to the end of the frame, so it is safe to call while enumerating
			// the keys; the dictionary is cleared just after.
			UnityEngine.Object.Destroy(current);
		}
		this.m_dic_Items.Clear();
		List<string> list = new List<string>();
		list.AddRange(new string[]
		{
			"normal"
		});
		try
		{
			Dictionary<int, JsonData> dIC_JSON_PRICE_DB = Net_ST.I.DIC_JSON_PRICE_DB;
			using (Dictionary<int, JsonData>.KeyCollection.Enumerator enumerator = dIC_JSON_PRICE_DB.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					int current = enumerator.Current;
					// Looks up the server item id in column 0 of the local "item" table. A result
					// of -1 means the tables disagree; that item is logged and skipped.
					int num = STM.I.Table_FindRow("item", 0, current.ToString());
					if ((bool)dIC_JSON_PRICE_DB[current]["is_buy"])
					{
						if (num == -1)
						{
							Debug.LogError("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + current + "]}");
						}
						else
						{
							// Currency is chosen by priority gem > gold > heart, using the first
							// positive price. For example, buy_gem 0 and buy_gold 300 give price
							// 300 with type 0. An item with no positive price gets no row.
							int type = 0;
							int num2 = 0;
							if ((int)dIC_JSON_PRICE_DB[current]["buy_gem"] > 0)
							{
								num2 = (int)dIC_JSON_PRICE_DB[current]["buy_gem"];
								type = 1;
							}
							else if ((int)dIC_JSON_PRICE_DB[current]["buy_gold"] > 0)
							{
								num2 = (int)dIC_JSON_PRICE_DB[current]["buy_gold"];
								type = 0;
							}
							else if ((int)dIC_JSON_PRICE_DB[current]["buy_heart"] > 0)
							{
								num2 = (int)dIC_JSON_PRICE_DB[current]["buy_heart"];
								type = 2;
							}
							else
							{
								continue;
							}
							GameObject gameObject;
							if (list.Contains(STM.I.Table_Text("item", 1, num)))
							{
								gameObject = (UnityEngine.Object.Instantiate(this.m_RowBase_item) as GameObject);
								gameObject.transform.parent = this.m_shop_0_item_table.transform;
								gameObject.transform.localScale = this.m_shop_0_item_table.transform.localScale;
							}
							else
							{
								gameObject = (UnityEngine.Object.Instantiate(this.m_RowBase_item) as GameObject);
								gameObject.transform.parent = this.m_shop_0_item_table.transform;
								gameObject.transform.localScale = this.m_shop_0_item_table.transform.localScale;
							}
							string key = STM.I.Table_Text("item", 4, num);
							string path = "NguiAtlas/" + STM.I.Table_Text("item", 2, num);
							gameObject.name = "Item_" + key;
							int num3 = 0;
							// Owned count sums "count" over every inventory entry with this id, so
							// split stacks add up. The owned badge shows only when the total is
							// above 0.
							int i = 0;
							int count = Net_ST.I.JSON_INVEN_NOW["item_list"].Count;
							while (i < count)
							{
								if ((int)Net_ST.I.JSON_INVEN_NOW["item_list"][i]["id"] == current)
								{
									num3 += (int)Net_ST.I.JSON_INVEN_NOW["item_list"][i]["count"];
								}
								i++;
							}
							gameObject.transform.Find("Sprite_보유백판").gameObject.SetActive(num3 > 0);
							gameObject.transform.Find("Sprite_보유백판").Find("Label_개수").GetComponent<UILabel>().text = num3.ToString();
							gameObject.transform.Find("Sprite_아이콘").GetComponent<UISprite>().atlas = (Resources.Load(path, typeof(UIAtlas)) as UIAtlas);
							gameObject.transform.Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, num);
							gameObject.transform.Find("Sprite_정보백판").Find("Label_아이템이름").GetComponent<UILabel>().text = STM.I.Table_Text("item", 4, num);
							// The currency type (0 gold, 1 gem, 2 heart) is used as a row index
							// into column 3 of the "item" table to pick the price icon sprite.
							gameObject.transform.Find("Sprite_금액백판").Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, type);
							gameObject.transform.Find("Sprite_금액백판").Find("Label_금액").GetComponent<UILabel>().text = num2.ToString();
							this.m_dic_Items.Add(gameObject, dIC_JSON_PRICE_DB[current]);
							gameObject.SetActive(true);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("SetLayout 에러:" + ex.Message);
		}
	}

	/// <summary>
	/// Builds package rows under the same table as the items, using the same currency priority as
	/// SetLayout. A failure while parsing a package stops the remaining packages and is logged.
	/// </summary>
	public void SetLayout_pakage()
	{
		this.m_tableRepaint = true;
		foreach (GameObject current in this.m_dic_Package.Keys)
		{
			current.SetActive(false);
			UnityEngine.Object.Destroy(current);
		}
		this.m_dic_Package.Clear();
		try
		{
			foreach (string current2 in this.DIC_JSON_PAKAGE_DB.Keys)
			{
				int type = 0;
				int num = 0;
				if ((int)this.DIC_JSON_PAKAGE_DB[current2]["buy_gem"] > 0)
				{
					num = (int)this.DIC_JSON_PAKAGE_DB[current2]["buy_gem"];
					type = 1;
				}
				else if ((int)this.DIC_JSON_PAKAGE_DB[current2]["buy_gold"] > 0)
				{
					num = (int)this.DIC_JSON_PAKAGE_DB[current2]["buy_gold"];
					type = 0;
				}
				else if ((int)this.DIC_JSON_PAKAGE_DB[current2]["buy_heart"] > 0)
				{
					num = (int)this.DIC_JSON_PAKAGE_DB[current2]["buy_heart"];
					type = 2;
				}
				else
				{
					continue;
				}
				GameObject gameObject = UnityEngine.Object.Instantiate(this.m_RowBase_event) as GameObject;
				gameObject.transform.parent = this.m_shop_0_item_table.transform;
				gameObject.transform.localScale = this.m_shop_0_item_table.transform.localScale;
				gameObject.name = "Item_" + current2;
				// The brackets are matched literally around the hour. A string that does not fit
				// throws FormatException, which the outer catch handles.
				DateTime dateTime = DateTime.ParseExact((string)this.DIC_JSON_PAKAGE_DB[current2]["date_limite"], "yyyy-MM-dd[HH]", CultureInfo.InvariantCulture);
				gameObject.transform.Find("Sprite_정보백판").Find("Label_상품이름").GetComponent<UILabel>().text = (string)this.DIC_JSON_PAKAGE_DB[current2]["name"];
				gameObject.transform.Find("Sprite_정보백판").Find("Label_마감날짜").GetComponent<UILabel>().text = dateTime.ToString("MM월 dd일 ") + "까지\r\n한정 판매 !!";
				gameObject.transform.Find("Sprite_할인률").Find("Label_퍼센트").GetComponent<UILabel>().text = ((int)this.DIC_JSON_PAKAGE_DB[current2]["cost_per"]).ToString() + "%";
				gameObject.transform.Find("Sprite_정보백판").Find("Label_상품이름").GetComponent<UILabel>().text = (string)this.DIC_JSON_PAKAGE_DB[current2]["name"];
				gameObject.transform.Find("Sprite_금액백판").Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, type);
				gameObject.transform.Find("Sprite_금액백판").Find("Label_금액").GetComponent<UILabel>().text = num.ToString();
				// The banner loads asynchronously. The row appears first, and the image arrives
				// through ImageLoad.
				base.StartCoroutine(this.TextureLoad(gameObject.GetComponent<UITexture>(), (string)this.DIC_JSON_PAKAGE_DB[current2]["img_url"]));
				this.m_dic_Package.Add(gameObject, this.DIC_JSON_PAKAGE_DB[current2]);
				gameObject.SetActive(true);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("SetLayout 에러:" + ex.Message);
		}
	}

	public void Link_Label(GameObject _target)
	{
		// Stores the target's world position as the destination for the purchase fly animation.
		this.m_Fly_item_target = _target.gameObject.transform.position;
	}

	public void ShopDetail(GameObject _obj)
	{
		if (this.m_UI_SATATE != ScriptPopupShopLite.UI_STATE.READY_TOUCH)
		{
			return;
		}
		// The target is kept so that CallBack and the INVEN_BUY reply can find the chosen row
		// after the confirm popup closes.
		this.m_Buy_Target = _obj;
		STM.I.PopupYesNo(this, base.transform, "상품 구매", _obj.transform.Find("Sprite_정보백판").Find("Label_아이템이름").GetComponent<UILabel>().text + " 상품을\n구매 하시겠습니까?", "CallBack", "ok_아이템구입", null, null);
	}

	public void Shop_Mol_PinPay()
	{
		// Only builds for that publisher type can start a pin-pay purchase.
		if (G.BuildSettings.PublisherType != PublisherType.Beltenexmolpay)
		{
			return;
		}
		MolPayStoreManager molPayStore = G.Store.GetMolPayStore();
		molPayStore.BuyMolPinPay(100f, "Star", delegate(MolPay.MolPinPayResult result)
		{
			if (result.IsSuccess)
			{
				this.AddStar(result.VirtualCurrencyAmount);
			}
			// On success the popup shows the granted amount; on failure it shows the failure text.
			STM.I.PopupOk(this, base.transform, "별 구매", result.IsSuccess ? result.VirtualCurrencyAmount.ToString() : "실패", null, null);
		});
	}

	public void ShopDetail_Cash_Remove_AD()
	{
		G.Store.BuyItem("InAppProductNonConsumableTest", base.transform, null);
	}

	/// <summary>
	/// Saves the new gem total, not the added amount. For example, INVEN_GEM 200 + 550 sends
	/// "gem":"750". The callback only logs "[SET]  [gem:750]".
	/// </summary>
	private void AddStar(int _value)
	{
		Dictionary<string, string> netdata = new Dictionary<string, string>();
		netdata.Add("gem", ((int)Net_ST.I.INVEN_GEM + _value).ToString());
		base.StartCoroutine(Net_ST.I.OFF_Save(netdata, delegate
		{
			string text = "[SET]";
			foreach (string current in netdata.Keys)
			{
				text = text + "  [" + current + ":" + netdata[current] + "]";
			}
			Debug.LogWarning(text);
		}));
	}

	/// <summary>
	/// Gem packs 0..4 use products Consumable1..5 and grant 100, 550, 1200, 2600 and 7500. The
	/// result popup appears before AddStar runs.
	/// </summary>
	public void ShopDetail_Cash_Buy_Gem_0()
	{
		G.Store.BuyItem("InAppProductConsumable1", base.transform, delegate(PaymentResult result)
		{
			STM.I.PopupOk(this, base.transform, "별 구매", result.IsSuccess ? "성공" : "실패", null, null);
			if (result.IsSuccess)
			{
				this.AddStar(100);
			}
		});
	}

	public void ShopDetail_Cash_Buy_Gem_1()
	{
		G.Store.BuyItem("InAppProductConsumable2", base.transform, delegate(PaymentResult result)
		{
			STM.I.PopupOk(this, base.transform, "별 구매", result.IsSuccess ? "성공" : "실패", null, null);
			if (result.IsSuccess)
			{
				this.AddStar(550);
			}
		});
	}

	public void ShopDetail_Cash_Buy_Gem_2()
	{
		G.Store.BuyItem("InAppProductConsumable3", base.transform, delegate(PaymentResult result)
		{
			STM.I.PopupOk(this, base.transform, "별 구매", result.IsSuccess ? "성공" : "실패", null, null);
			if (result.IsSuccess)
			{
				this.AddStar(1200);
			}
		});
	}

	public void ShopDetail_Cash_Buy_Gem_3()
	{
		G.Store.BuyItem("InAppProductConsumable4", base.transform, delegate(PaymentResult result)
		{
			STM.I.PopupOk(this, base.transform, "별 구매", result.IsSuccess ? "성공" : "실패", null, null);
			if (result.IsSuccess)
			{
				this.AddStar(2600);
			}
		});
	}

	public void ShopDetail_Cash_Buy_Gem_4()
	{
		G.Store.BuyItem("InAppProductConsumable5", base.transform, delegate(PaymentResult result)
		{
			STM.I.PopupOk(this, base.transform, "별 구매", result.IsSuccess ? "성공" : "실패", null, null);
			if (result.IsSuccess)
			{
				this.AddStar(7500);
			}
		});
	}

	public void Cash_RESTORE()
	{
		// The first callback reports the overall restore result. The second runs for each restored
		// product and names its key.
		G.Store.Restore(delegate(StoreRestoreResult restoreResult)
		{
			STM.I.PopupOk(this, base.transform, "결제 복구", restoreResult.IsSuccess ? "성공" : "실패", null, null);
		}, delegate(RestoreProductParam restoreProductResult)
		{
			STM.I.PopupOk(this, base.transform, restoreProductResult.InAppProductKey + " 결제 복구", restoreProductResult.IsSuccess ? "성공" : "실패", null, null);
		});
	}

	public void ShopDetail_Pakage(GameObject _obj)
	{
		if (this.m_UI_SATATE != ScriptPopupShopLite.UI_STATE.READY_TOUCH)
		{
			return;
		}
		// Opens the detail popup only once the price DB exists. It is passed together with the
		// tapped row's package JSON; a row missing from m_dic_Package would throw here.
		if (Net_ST.I.DIC_JSON_PRICE_DB == null)
		{
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(this.m_ShopDetail_Pakage) as GameObject;
		gameObject.SetActive(true);
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = base.transform.localScale;
		gameObject.GetComponent<ScriptPopupShopDetail>().InvenDetail_Init(base.gameObject, this.m_dic_Package[_obj], Net_ST.I.DIC_JSON_PRICE_DB);
	}

	/// <summary>
	/// Waits for ImageLoad to finish, so the caller can run it as one coroutine.
	/// </summary>
	public IEnumerator TextureLoad(UITexture target, string url)
	{
		yield return base.StartCoroutine(this.ImageLoad(target, url));
		yield break;
	}

	private IEnumerator ImageLoad(UITexture texture, string url)
	{
		if (url != null)
		{
			// Images are cached in Net_ST by URL, so a banner already fetched is reused without a
			// download.
			if (Net_ST.I.eventImage.ContainsKey(url))
			{
				texture.mainTexture = Net_ST.I.eventImage[url];
				this.m_tableRepaint = true;
			}
			else
			{
				using (WWW www = new WWW(url))
				{
					while (!www.isDone)
					{
						yield return www;
					}
					// On a download error the texture is left unset and nothing is cached, so a
					// later layout will try the URL again.
					if (www.error != null)
					{
						yield break;
					}
					texture.mainTexture = www.texture;
					this.m_tableRepaint = true;
					Net_ST.I.eventImage.Add(url, www.texture);
				}
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public void Show_VideoAd()
	{
		GameObject _loading = STM.I.PopupLoading(base.transform);
		Debug.Log("OnRewardVideoAdButtonClicked");
		// The loading popup is destroyed only inside the ad callback. On success, 15 gems are
		// added on the server and the money is re-fetched.
		base.StartCoroutine(G.Ads.RewardAd.ProcessShow(delegate(RewardAdResult result)
		{
			STM.I.PopupOk(this, base.transform, "광고 보상", result.GetAdResultMessage(15), null, null);
			if (result.IsSuccess)
			{
				Net_ST.I.Call_PrivateValAdd(this, "gem", 15);
				Net_ST.I.Call_InvenMoney(this);
			}
			UnityEngine.Object.Destroy(_loading);
		}, "동영상 광고 - 상점"));
	}

	public void Show_Tapjoy()
	{
		Debug.Log("탭조이 오퍼월 호출");
		base.StartCoroutine(G.TapjoyManager.ProcessShowPlacement(base.transform));
	}

	public void Show_Restore()
	{
		this.Cash_RESTORE();
	}

	public IEnumerator ProcessShowLoading(Transform _parent)
	{
		GameObject _loading = STM.I.PopupLoading(_parent);
		// Unscaled wait, so the 2-second loading popup also ends while Time.timeScale is 0.
		yield return new WaitForUnscaledSeconds(2f);
		UnityEngine.Object.Destroy(_loading);
		yield break;
	}

	private void OnSpendTapjoyCurrency(OnSpendTapjoyCurrency e)
	{
		// The balance is placed in front of the translated currency word.
		string text = string.Format("{0}" + STM.I.Trans("별"), e.Balance);
		Debug.Log("광고 보상 :: " + text);
		STM.I.PopupOk(this, base.transform, STM.I.Trans("광고 보상"), text, null, null);
	}

	public void Close()
	{
		if (this.m_UI_SATATE != ScriptPopupShopLite.UI_STATE.READY_TOUCH)
		{
			return;
		}
		// A second Close while the fade-out runs is ignored, because the state has left
		// READY_TOUCH.
		this.m_UI_SATATE = ScriptPopupShopLite.UI_STATE.CLOSE_ANI;
		base.GetComponent<UIPlayTween>().Play(true);
		Debug.Log("상점라이트 닫기 요청");
	}

	public void Closed()
	{
		// Teardown happens only once the shadow has faded below 0.1 alpha. Earlier calls do
		// nothing.
		if (this.m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
		{
			G.EventSystem.UnregisterListenerAll(this);
			// In game with gameState 4, the state saved in PlayerManager.shopState is restored and
			// the parent is told "ok_상점종료".
			if (SceneController.GetInstance().CurrentScene == SceneController.SceneList.InGame && Singleton<BallManager>.Instance.gameState == 4)
			{
				Singleton<BallManager>.Instance.gameState = Singleton<PlayerManager>.Instance.shopState;
				base.transform.parent.SendMessage("CallBack", "ok_상점종료");
			}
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
