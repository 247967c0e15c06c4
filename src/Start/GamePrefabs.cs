/*
 * Builds the game objects and popups as prefabs in code. BuildPrefabs fills P with the game pieces
 * first, then the popups kept by key, then registers the rest by resource path through Resource.
 * Some builders read entries that earlier lines put into P, so the order of the lines matters.
 * Popups made through Popup<T> get the shadow fade-in, the reverse-playing close tween and the
 * Closed hook that ScriptPopupClosing's state machine relies on. Each builder names its children,
 * gives its buttons a handler on the popup's script, and fills the script's fields.
 */
using System;
using UnityEngine;

/// <summary>
/// The prefabs of the start: the game's balls, blocks, items and effects, and the popups, each
/// with the children its script names or Finds and its buttons calling the popup's own handlers
/// (callers add their own delegates later through the popup's init).
/// </summary>
public static partial class GameStart
{
	/// <summary>
	/// Order rule: the Tutorial, Language and Flag entries must be stored before OptionPopup runs,
	/// and ShopDetail before ShopPopup, because those builders read the entries back out of P.
	/// </summary>
	static void BuildPrefabs()
	{
		BuildGamePrefabs();

		// Popups that only a prefab holds: a panel with a title and a close button.
		P["Mail"] = OkPopup("PopupMail", "MAIL", false);
		P["Inven"] = OkPopup("PopupInven", "INVENTORY", false);
		P["Coupon"] = OkPopup("PopupCoupon", "COUPON", false);
		P["LeaveAccount"] = OkPopup("PopupLeaveAccount", "LEAVE ACCOUNT", false);
		P["Tutorial"] = OkPopup("PopupTutorial", "TUTORIAL", false);
		P["Language"] = OkPopup("PopupLanguage", "LANGUAGE", false);
		P["Flag"] = OkPopup("PopupFlag", "FLAG", false);

		P["Attendance"] = Closing<ScriptPopupAttendance>("PopupAttendance", "ATTENDANCE");
		P["BigBanner"] = Closing<ScriptPopupBannerBig>("PopupBigBanner", "NOTICE");
		// Built in two steps so the script reference is still at hand for the extra Rate button.
		// Click_Rate does nothing until the popup reaches READY_TOUCH, just as Close does.
		ScriptPopupFiveStar fiveStar = Popup<ScriptPopupFiveStar>("PopupFiveStar");
		P["FiveStar"] = Closing(fiveStar, "RATE US");
		Button("Click_Rate", fiveStar.gameObject, fiveStar, "Click_Rate", "RATE 5 STARS");
		ScriptPopupGacha gacha = Popup<ScriptPopupGacha>("PopupGacha");
		// ScriptPopupGacha.Init writes the title into this label, so Closing below gets a null
		// title; a second Label_Title would otherwise be added.
		gacha.m_titleLabel = Label("Label_Title", gacha.gameObject, string.Empty).gameObject;
		P["Gacha"] = Closing(gacha, null);
		ScriptPopupShopDetail detail = Popup<ScriptPopupShopDetail>("PopupShopDetail");
		detail.m_nameLabel = Label("Label_Name", detail.gameObject, string.Empty).gameObject;
		detail.m_contentsLabel = Label("Label_Contents", detail.gameObject, string.Empty).gameObject;
		detail.m_priceLabel = Label("Label_Price", detail.gameObject, string.Empty).gameObject;
		P["ShopDetail"] = Closing(detail, null);
		P["Ranking"] = RankingPopup();
		P["Option"] = OptionPopup();
		P["Policy"] = PolicyPopup();
		P["Social"] = SocialPopup();
		P["Shop"] = ShopPopup();

		// The same OkPopup builder serves both forms: false gives only an OK button, true adds a
		// NO button. Every one of these buttons calls Close.
		Resource("PopupOk", OkPopup("PopupOk", string.Empty, false));
		Resource("PopupYesNo", OkPopup("PopupYesNo", string.Empty, true));
		Resource("PopupPause", PausePopup<ScriptPopupPause>("PopupPause", "HOME", "RESUME"));
		Resource("PopupPause_hasMain", PausePopup<ScriptPopupPause>("PopupPause_hasMain", "HOME", "RESUME"));
		Resource("PopupRanking_Detail", RankingDetailPopup());
		// ScriptPopupExit derives from ScriptPopupPause, so PausePopup fills the same fields. Only
		// the captions differ: OK and CANCEL here, HOME and RESUME for the pause popups.
		Resource("PopupExit", PausePopup<ScriptPopupExit>("PopupExit", "OK", "CANCEL"));
		Resource("PopupText", TextPopup());
		// Not built through Popup: it has no shadow, tween or close state, and it destroys itself
		// from its own Update. ScriptPopupEyeCatch.SetAlpha reads a UISprite from the Cover child.
		ScriptPopupEyeCatch eye = Obj("PopupEyeCatch", (Transform)null, typeof(UIPanel), typeof(ScriptPopupEyeCatch)).GetComponent<ScriptPopupEyeCatch>();
		eye.m_sprite_cover = Sprite("Cover", eye.gameObject).gameObject;
		Resource("PopupEyeCatch", eye.gameObject);
		// ScriptFlyItem moves only this Icon child and then destroys the whole root.
		ScriptFlyItem fly = Obj("FlyItem", (Transform)null, typeof(UIPanel), typeof(ScriptFlyItem)).GetComponent<ScriptFlyItem>();
		fly.m_icon = Sprite("Icon", fly.gameObject).gameObject;
		Resource("FlyItem", fly.gameObject);
		// A bare panel with a label and no script; whoever shows it must also remove it.
		GameObject loading = Obj("PopupLoading", (Transform)null, typeof(UIPanel));
		Label("Label_Loading", loading, "LOADING...");
		Resource("PopupLoading", loading);
	}

	/// <summary>
	/// Every name is prefixed with one folder path; for example, "PopupExit" is registered as
	/// "Prefabs/Ui_Popup/PopupExit".
	/// </summary>
	static void Resource(string name, GameObject prefab)
	{
		EngineHost.RegisterResource("Prefabs/Ui_Popup/" + name, prefab);
	}

	#region popups
	/// <summary>
	/// A popup root: UIPanel and the script; the shadow's TweenAlpha fades it in on start, and the
	/// root's UIPlayTween plays it back (fade out) on Close, then calls the script's Closed.
	/// </summary>
	static T Popup<T>(string name, bool shadowCloses = true) where T : MonoBehaviour
	{
		// No parent is given, so each popup is a root object of its own.
		GameObject root = Obj(name, (Transform)null, typeof(UIPanel));
		root.layer = LayerMask.NameToLayer("UI");
		T script = root.AddComponent<T>();
		GameObject shadow = Obj("Shadow", root, typeof(UISprite), typeof(UIEventTrigger));
		// ScriptPopupClosing.Update keeps the popup in CREATED until this TweenAlpha is no longer
		// active and enabled. NGUI tweens disable themselves when they finish, so buttons and the
		// back key start to work about 0.2 seconds after the popup starts.
		TweenAlpha fade = shadow.AddComponent<TweenAlpha>();
		fade.from = 0f;
		fade.to = 0.6f;
		fade.duration = 0.2f;
		// Close plays this tween on the shadow in reverse, from 0.6 back to 0. When it finishes it
		// calls Closed, which destroys the popup only once the shadow's alpha is below 0.1. The
		// shadow therefore needs both the TweenAlpha and the UISprite.
		UIPlayTween close = root.AddComponent<UIPlayTween>();
		close.tweenTarget = shadow;
		close.playDirection = AnimationOrTween.Direction.Reverse;
		On(close.onFinished, script, "Closed");
		// When this is false (the policy popup), a tap outside the panel does nothing, and only
		// the popup's own buttons can end it.
		if (shadowCloses)
			On(shadow.GetComponent<UIEventTrigger>().onClick, script, "Close");
		// T is constrained only to MonoBehaviour, so the shadow field is set by its name rather
		// than through a typed assignment.
		Set(script, "m_sprite_shadow", shadow);
		return script;
	}

	/// <summary>ScriptPopupOk: title, text, OK (and for Yes/No a cancel button); both close it.</summary>
	static GameObject OkPopup(string name, string title, bool yesNo)
	{
		ScriptPopupOk s = Popup<ScriptPopupOk>(name);
		s.m_titleLabel = Label("Label_Title", s.gameObject, title).gameObject;
		s.m_textLabel = Label("Label_Text", s.gameObject, string.Empty).gameObject;
		s.m_BtnOk = Button("BtnOk", s.gameObject, s, "Close", yesNo ? "YES" : "OK");
		if (yesNo)
			s.m_BtnCancel = Button("BtnCancel", s.gameObject, s, "Close", "NO");
		return s.gameObject;
	}

	/// <summary>A popup whose only button closes it (a title when given).</summary>
	static GameObject Closing<T>(string name, string title) where T : MonoBehaviour
	{
		return Closing(Popup<T>(name), title);
	}

	/// <summary>
	/// Used directly when the caller has already made the script through Popup and added its own
	/// children.
	/// </summary>
	static GameObject Closing(MonoBehaviour s, string title)
	{
		// A null title adds no Label_Title. An empty string still adds an empty label.
		if (title != null)
			Label("Label_Title", s.gameObject, title);
		Button("BtnClose", s.gameObject, s, "Close", "CLOSE");
		return s.gameObject;
	}

	/// <summary>ScriptPopupText: title, hint, the input ("Input") and OK / cancel.</summary>
	static GameObject TextPopup()
	{
		ScriptPopupText s = Popup<ScriptPopupText>("PopupText");
		GameObject root = s.gameObject;
		s.m_titleLabel = Label("Label_Title", root, string.Empty).gameObject;
		s.m_textLabel = Label("Label_Text", root, string.Empty).gameObject;
		// The UILabel and the UIInput sit on one object, and the input's label is pointed at that
		// UILabel so typed text shows. init_ok later prefills it through UIInput.value.
		s.m_input = Obj("Input", root, typeof(UILabel), typeof(UIInput));
		s.m_input.GetComponent<UIInput>().label = s.m_input.GetComponent<UILabel>();
		// OK goes to Click_Ok, which builds the return string and calls the sender before closing.
		// Cancel goes straight to Close, so no callback runs.
		s.m_BtnOk = Button("BtnOk", root, s, "Click_Ok", "OK");
		Button("BtnCancel", root, s, "Close", "CANCEL");
		return root;
	}

	/// <summary>ScriptPopupPause (and ScriptPopupExit): OK, cancel, close, and the other-apps list.</summary>
	static GameObject PausePopup<T>(string name, string ok, string cancel) where T : ScriptPopupPause
	{
		// Generic over ScriptPopupPause so that PopupPause, PopupPause_hasMain and PopupExit all
		// share this one layout.
		T s = Popup<T>(name);
		GameObject root = s.gameObject;
		s.m_frame = Sprite("Frame", root);
		s.m_titleLabel = Label("Label_Title", root, string.Empty).gameObject;
		s.m_textLabel = Label("Label_Text", root, string.Empty).gameObject;
		s.m_BtnOk = Button("BtnOk", root, s, "Close", ok);
		s.m_BtnCancel = Button("BtnCancel", root, s, "Close", cancel);
		s.m_BtnClose = Button("BtnClose", root, s, "Close", "X");
		// Unlike the other buttons, this one is also passed root as an extra argument.
		Button("BtnOurCompany", root, s, "Click_OUR_COMPANY", "MORE GAMES", root);
		OtherApps(s, root);
		return root;
	}

	/// <summary>The scrolled list of other apps: a row template with a "poster" texture, clicked by name.</summary>
	static void OtherApps(MonoBehaviour s, GameObject root)
	{
		// The list sits under ItemPanel, with the single row template under ItemTable.
		GameObject panel = Obj("ItemPanel", root, typeof(UIScrollView));
		GameObject table = Obj("ItemTable", panel, typeof(UITable));
		GameObject row = Obj("Item", table, typeof(UICenterOnChild), typeof(UIButton));
		// The row itself is passed to Click_URL, so a row cloned from this template hands that
		// handler the row that was clicked.
		On(row.GetComponent<UIButton>().onClick, s, "Click_URL", row);
		Obj("poster", row, typeof(UITexture));
		// s is typed as MonoBehaviour, so these fields are set by name.
		Set(s, "m_item_panel", panel);
		Set(s, "m_item_table", table);
		Set(s, "m_item_rowObj", row);
	}

	static GameObject RankingDetailPopup()
	{
		// Only the close button calls the script. The row template's labels and sprite are
		// children the script fills in.
		ScriptPopupRanking_Detail s = Popup<ScriptPopupRanking_Detail>("PopupRanking_Detail");
		GameObject root = s.gameObject;
		s.m_titleLabel = Label("Label_Title", root, string.Empty);
		s.m_info_panel = Obj("InfoPanel", root, typeof(UIScrollView));
		s.m_info_table = Obj("InfoTable", s.m_info_panel, typeof(UITable));
		s.m_row_info = Obj("Row", s.m_info_table);
		Label("Label_순위", s.m_row_info, string.Empty);
		Label("Label_아이템명", s.m_row_info, string.Empty);
		Label("Label_갯수", s.m_row_info, string.Empty);
		Sprite("Sprite_아이콘", s.m_row_info);
		Button("BtnClose", root, s, "Close", "CLOSE");
		return root;
	}

	/// <summary>ScriptPopupMultiRanking: week/best tabs, the rank rows, my box with its reward, an offline view.</summary>
	static GameObject RankingPopup()
	{
		ScriptPopupMultiRanking s = Popup<ScriptPopupMultiRanking>("PopupRanking");
		GameObject root = s.gameObject;
		s.m_title_label = Label("Label_Title", root, "RANKING");
		s.m_finishDayLabel = Label("Label_FinishDay", root, string.Empty);
		s.m_info_full_user = Label("Label_FullUser", root, string.Empty);
		s.m_tab_table = Obj("TabTable", root, typeof(UITable)).GetComponent<UITable>();
		s.m_weekly_tab = Button("Tab_Weekly", s.m_tab_table.gameObject, s, "OnWeeklyTabClicked", "WEEKLY").GetComponent<UILabel>();
		s.m_best_tab = Button("Tab_Best", s.m_tab_table.gameObject, s, "OnBestTabClicked", "BEST").GetComponent<UILabel>();
		// The two roots hold the online view (the ranked list) and the offline view (a plain
		// label). The script switches between them.
		s.OnlineRoot = Obj("OnlineRoot", root);
		s.OfflineRoot = Obj("OfflineRoot", root);
		Label("Label_Offline", s.OfflineRoot, "OFFLINE");
		s.m_item_panel = Obj("ItemPanel", s.OnlineRoot, typeof(UIScrollView));
		s.m_item_table = Obj("ItemTable", s.m_item_panel, typeof(UITable));
		// The row template is the table's first child; SetTab clears the others.
		GameObject row = s.m_row_rank = Obj("Row", s.m_item_table);
		Label("Label_순위", row, string.Empty);
		GameObject body = Obj("Sprite_본문박스", row, typeof(UISprite));
		Label("Label_닉네임", body, string.Empty);
		Label("Label_점수", body, string.Empty);
		Label("Label_갯수", Obj("Sprite_보상박스", row, typeof(UISprite)), string.Empty);
		s.m_my_box = Obj("MyBox", root);
		s.m_my_rank = Label("Label_MyRank", s.m_my_box, string.Empty);
		s.m_my_nick = Label("Label_MyNick", s.m_my_box, string.Empty);
		s.m_my_point = Label("Label_MyPoint", s.m_my_box, string.Empty);
		s.m_my_body = Obj("MyBody", s.m_my_box, typeof(UISprite));
		s.m_my_reward = Obj("MyReward", s.m_my_box, typeof(UISprite));
		Label("Label_갯수", s.m_my_reward, string.Empty);
		s.ListLine2 = Obj("ListLine2", root);
		s.ListLine3 = Obj("ListLine3", root);
		s.ListLine4 = Obj("ListLine4", root);
		// Colours are set here on the script rather than left at the script's defaults.
		s.m_rank_emphasis = new Color(1f, 0.8f, 0.1f);
		s.m_rank_base = Color.white;
		Button("Show_LeaderBoard", root, s, "Show_LeaderBoard", "LEADERBOARD");
		Button("Show_RewardList", root, s, "Show_RewardList", "REWARDS");
		Button("BtnClose", root, s, "Close", "CLOSE");
		return root;
	}

	static GameObject OptionPopup()
	{
		ScriptPopupOption s = Popup<ScriptPopupOption>("PopupOption");
		GameObject root = s.gameObject;
		s.m_Label_title = Label("Label_Title", root, "OPTION");
		s.m_Label_version = Label("Label_Version", root, string.Empty);
		// Each sound/notification button shows its "On" or "Off" child.
		s.m_group_BGM = OnOff(Button("Button_BGM", root, s, "Button_BGM", "MUSIC"));
		s.m_group_SFX = OnOff(Button("Button_FX", root, s, "Button_FX", "SOUND"));
		s.m_group_NOTI = OnOff(Button("Button_NOTI", root, s, "Button_NOTI", "NOTIFICATION"));
		s.m_Flag = Sprite("Flag", root);
		s.m_PopupTutorial = P["Tutorial"];
		s.m_PopupLanguage = P["Language"];
		s.m_PopupFlag = P["Flag"];
		Button("Button_Language", root, s, "Button_Language", "LANGUAGE");
		Button("Button_Flag", root, s, "Button_Flag", "FLAG");
		Button("Button_Support", root, s, "Button_Support", "SUPPORT");
		Button("Button_Tutorial", root, s, "Button_Tutorial", "TUTORIAL");
		Button("Button_Social", root, s, "Button_Social", "FACEBOOK");
		Button("BtnClose", root, s, "Close", "CLOSE");
		return root;
	}

	static GameObject OnOff(GameObject group)
	{
		Label("On", group, "ON");
		Label("Off", group, "OFF");
		return group;
	}

	static GameObject PolicyPopup()
	{
		// false keeps a tap on the shadow from closing the terms popup, so it ends only through
		// AGREE or REFUSE.
		ScriptPopupPolicy s = Popup<ScriptPopupPolicy>("PopupPolicy", false);
		GameObject root = s.gameObject;
		Label("Label_Title", root, "TERMS");
		s.m_toggle_apply1 = Toggle("Toggle_Terms", root, "I agree to the terms of use");
		s.m_toggle_apply2 = Toggle("Toggle_Privacy", root, "I agree to the privacy policy");
		s.m_buttonOk = Button("Click_Apply", root, s, "Click_Apply", "AGREE");
		Button("Close_Back", root, s, "Close_Back", "REFUSE");
		Button("CALL_TERMS_OF_USE", root, s, "CALL_TERMS_OF_USE", "TERMS OF USE");
		Button("CALL_PRIVACY", root, s, "CALL_PRIVACY", "PRIVACY POLICY");
		return root;
	}

	static GameObject Toggle(string name, GameObject parent, string caption)
	{
		// The sprite, the UIToggle and the caption label all sit on one object; the caller hooks
		// onChange itself.
		GameObject go = Obj(name, parent, typeof(UISprite), typeof(UIToggle));
		go.AddComponent<UILabel>().text = caption;
		return go;
	}

	static GameObject SocialPopup()
	{
		ScriptPopupSocial s = Popup<ScriptPopupSocial>("PopupSocial");
		Label("Label_Title", s.gameObject, "SOCIAL");
		Button("Show_Achievement", s.gameObject, s, "Show_Achievement", "ACHIEVEMENTS");
		Button("Show_Leaderboard", s.gameObject, s, "Show_Leaderboard", "LEADERBOARD");
		Button("BtnClose", s.gameObject, s, "Close", "CLOSE");
		return s.gameObject;
	}

	static readonly string[] s_gemPacks = { "100", "550", "1200", "2600", "7500" };

	/// <summary>ScriptPopupShopLite: item rows bought with gems, package rows, gem packs, ads, restore, offer wall.</summary>
	static GameObject ShopPopup()
	{
		ScriptPopupShopLite s = Popup<ScriptPopupShopLite>("PopupShop");
		GameObject root = s.gameObject;
		Label("Label_Title", root, "SHOP");
		s.m_Gem_Container = Obj("GemContainer", root);
		s.m_Label_Gem = Label("Label_Gem", s.m_Gem_Container, "0");
		s.m_shop_0_item_panel = Obj("ItemPanel", root, typeof(UIScrollView));
		s.m_shop_0_item_table = Obj("ItemTable", s.m_shop_0_item_panel, typeof(UITable));

		// Row templates; clones are named "Item_<name>" and pressed by that name.
		GameObject item = s.m_RowBase_item = Obj("RowItem", s.m_shop_0_item_table, typeof(UISprite), typeof(UIButton));
		On(item.GetComponent<UIButton>().onClick, s, "ShopDetail", item);
		Label("Label_개수", Obj("Sprite_보유백판", item, typeof(UISprite)), "0");
		Sprite("Sprite_아이콘", item);
		Label("Label_아이템이름", Obj("Sprite_정보백판", item, typeof(UISprite)), string.Empty);
		Price(item);
		GameObject pack = s.m_RowBase_event = Obj("RowEvent", s.m_shop_0_item_table, typeof(UITexture), typeof(UIButton));
		On(pack.GetComponent<UIButton>().onClick, s, "ShopDetail_Pakage", pack);
		GameObject info = Obj("Sprite_정보백판", pack, typeof(UISprite));
		Label("Label_상품이름", info, string.Empty);
		Label("Label_마감날짜", info, string.Empty);
		Label("Label_퍼센트", Obj("Sprite_할인률", pack, typeof(UISprite)), string.Empty);
		Price(pack);
		s.m_ShopDetail_Pakage = P["ShopDetail"];

		// Two toggles, "Tab 1" captioned ITEMS and "Tab 2" captioned PACKAGES. Each passes its own
		// object to ToggleChange.
		for (int tab = 1; tab <= 2; tab++)
		{
			GameObject go = Toggle("Tab " + tab, root, tab == 1 ? "ITEMS" : "PACKAGES");
			On(go.GetComponent<UIToggle>().onChange, s, "ToggleChange", go);
		}
		// For i = 2 this makes a button "ShopDetail_Cash_Buy_Gem_2" captioned "1200 GEMS", which
		// calls the handler of the same name. Its Label_Price child becomes entry 2 of
		// m_Price_Gems.
		s.m_Price_Gems = Many(5, i => Label("Label_Price", Button("ShopDetail_Cash_Buy_Gem_" + i, root, s, "ShopDetail_Cash_Buy_Gem_" + i, s_gemPacks[i] + " GEMS"), string.Empty));
		Button("ShopDetail_Cash_Remove_AD", root, s, "ShopDetail_Cash_Remove_AD", "REMOVE ADS");
		s.m_Restore_button = Button("Show_Restore", root, s, "Show_Restore", "RESTORE");
		s.m_videoAdButton = Button("Show_VideoAd", root, s, "Show_VideoAd", "FREE GEMS (VIDEO)");
		s.m_molpayButton = Button("Shop_Mol_PinPay", root, s, "Shop_Mol_PinPay", "MOLPAY");
		Button("Show_Tapjoy", root, s, "Show_Tapjoy", "FREE GEMS (OFFERS)");
		Button("BtnClose", root, s, "Close", "CLOSE");
		return root;
	}

	/// <summary>
	/// The price sub-tree that both row templates share: a backing sprite holding an icon and an
	/// amount label starting at "0".
	/// </summary>
	static void Price(GameObject row)
	{
		GameObject price = Obj("Sprite_금액백판", row, typeof(UISprite));
		Sprite("Sprite_아이콘", price);
		Label("Label_금액", price, "0");
	}
	#endregion

	#region game
	static void BuildGamePrefabs()
	{
		// Each ball kind gets its own broker type and kind value. Dot and Cap are bare renderers
		// with no script.
		P["Ball"] = Ball("Ball", typeof(Broker), Broker.g_BallKind.BASE);
		P["CopyBall"] = Ball("CopyBall", typeof(CopyBroker), Broker.g_BallKind.COPY);
		P["BounceBall"] = Ball("BounceBall", typeof(BounceBroker), Broker.g_BallKind.BOUNCE);
		P["BCBall"] = Ball("BCBall", typeof(BCBroker), Broker.g_BallKind.BOUNCY_COPY);
		P["Dot"] = Renderer("Dot", (GameObject)null).gameObject;
		P["Cap"] = Renderer("Cap", (GameObject)null).gameObject;

		// The holder's gloodLabel is a "Count" child starting at "0".
		GameObject holder = P["BlockHolder"] = Obj("BlockHolder", (Transform)null, typeof(BlockHolder));
		holder.GetComponent<BlockHolder>().gloodLabel = Text(Obj("Count", holder), "0");
		P["Block"] = Block("Block", typeof(Block));
		P["TriBlock"] = Block("TriBlock", typeof(TriBlock));

		// This one object is both stored as P["AdderEffect"] and handed to the adder as
		// effectSample.
		GameObject effect = P["AdderEffect"] = Obj("AdderEffect", (Transform)null, typeof(AdderEffect));
		Text(effect, "+1");
		BallAdder adder = Trigger("Adder", typeof(BallAdder)).GetComponent<BallAdder>();
		adder.effectSample = effect;
		P["Adder"] = adder.gameObject;

		BeamEffect beam = Renderer("Beam", (GameObject)null).gameObject.AddComponent<BeamEffect>();
		beam.ownSprite = beam.GetComponent<SpriteRenderer>();
		P["Beam"] = beam.gameObject;
		// The bell's check and sound fields point to components on its own object.
		BellDisableer bell = Obj("Bell", (Transform)null, typeof(AudioSource), typeof(UIPlaySound), typeof(BellDisableer)).GetComponent<BellDisableer>();
		bell.check = bell.GetComponent<UIPlaySound>();
		bell.sound = bell.GetComponent<AudioSource>();
		P["Bell"] = bell.gameObject;
		// Fading attaches a boomDestroy with the given deadLine: 0.5 here, 2 for NuRecord and 1
		// for the star effect and star label.
		P["Boom"] = Fading(Renderer("Boom", (GameObject)null).gameObject, 0.5f);
		AllClearEffect clear = Obj("AllClear", (Transform)null, typeof(UIPlaySound), typeof(AllClearEffect)).GetComponent<AllClearEffect>();
		Text(clear.gameObject, "AWESOME!");
		clear.bell = clear.GetComponent<UIPlaySound>();
		P["AllClear"] = clear.gameObject;
		GameObject record = P["NuRecord"] = Fading(Obj("NuRecord", (Transform)null), 2f);
		Text(record, "NEW RECORD!");

		// Field items by GlobalDefines.g_FieldItem: 1..3 beams X/Y/cross, then copy, bounce, random shot, dead, jump, star.
		for (int kind = 1; kind <= 3; kind++)
		{
			// Items 1 to 3 share the BeamItem script; only kind tells them apart. For example,
			// kind 2 is stored as "Item2" and named "Item_Beam2".
			P["Item" + kind] = Trigger("Item_Beam" + kind, typeof(BeamItem));
			P["Item" + kind].GetComponent<BeamItem>().kind = kind;
		}
		Type[] kinds = { typeof(CopyItem), typeof(BounceItem), typeof(RandomShotItem), typeof(DeadItem), typeof(JumpItem), typeof(StarItem) };
		// Keys continue after the beams, from Item4 to Item9. For example, i = 3 stores "Item7"
		// with DeadItem, named "Item_DeadItem".
		for (int i = 0; i < kinds.Length; i++)
			P["Item" + (i + 4)] = Trigger("Item_" + kinds[i].Name, kinds[i]);
		P["ItemHolder"] = Obj("ItemHolder", (Transform)null, typeof(ItemHolder));
		P["StarEffect"] = Fading(Renderer("StarEffect", (GameObject)null).gameObject, 1f);
		P["StarLabel"] = Fading(Obj("StarLabel", (Transform)null, typeof(UILabel)), 1f);
	}

	/// <summary>A ball: tag "Ball", a body without gravity, a circle 0.33 of its 52-unit scale (17 units).</summary>
	static GameObject Ball(string name, Type broker, Broker.g_BallKind kind)
	{
		GameObject go = Renderer(name, (GameObject)null).gameObject;
		go.tag = "Ball";
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>().radius = 0.33f;
		// broker must be a Broker type, or this cast throws. power starts at 1 for every kind.
		Broker b = (Broker)go.AddComponent(broker);
		b.kind = kind;
		b.power = 1;
		// Only the bouncing kinds get the shield and normal art, set by field name.
		if (kind == Broker.g_BallKind.BOUNCE || kind == Broker.g_BallKind.BOUNCY_COPY)
		{
			Set(b, "shield", Art("ball_shield"));
			Set(b, "normal", Art("ball"));
		}
		return go;
	}

	/// <summary>A block (1x1 under its holder's 100 scale) on layer "Wall", so the aim line stops on it.</summary>
	static GameObject Block(string name, Type type)
	{
		// The size of Vector2.one matches the one-by-one block.
		GameObject go = Obj(name, (Transform)null, type, typeof(BoxCollider2D));
		go.layer = LayerMask.NameToLayer("Wall");
		go.GetComponent<BoxCollider2D>().size = Vector2.one;
		// type must derive from Block (Block or TriBlock here), or this cast throws.
		Block b = (Block)go.GetComponent(type);
		b.ownShadow = Renderer("Shadow", go);
		b.ownSprite = Renderer("Sprite", go);
		b.whiteBail = Renderer("White", go);
		return go;
	}

	/// <summary>A pickup the ball passes through: trigger circle, sound, and its script.</summary>
	static GameObject Trigger(string name, Type script)
	{
		// Each pickup carries a UIPlaySound next to its script.
		GameObject go = Renderer(name, (GameObject)null).gameObject;
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.radius = 0.3f;
		circle.isTrigger = true;
		go.AddComponent<UIPlaySound>();
		go.AddComponent(script);
		return go;
	}

	static GameObject Fading(GameObject go, float seconds)
	{
		// The same object is returned so that a call can be wrapped straight around a builder.
		go.AddComponent<boomDestroy>().deadLine = seconds;
		return go;
	}
	#endregion
}
