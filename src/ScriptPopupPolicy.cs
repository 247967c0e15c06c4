/*
 * Shows a terms-and-privacy consent popup whose OK button appears only while both agreement
 * toggles are on. Update moves it from CREATED to READY_TOUCH once the shadow fade stops. Only
 * then do Click_Apply, Close_Back and the back key act. Each exit stores the ok or cancel string
 * from Init_Callback in m_Callback_return before Close plays the close tween. If a callback was
 * registered, Close hooks it to the tween's finish with that field as its argument. The banner ad
 * is hidden in Start and shown again in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScriptPopupPolicy : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED,
        OPEN_ANI,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED
    }

    public UI_STATE m_UI_SATATE;
    public GameObject m_sprite_shadow;
    public GameObject m_toggle_apply1;
    public GameObject m_toggle_apply2;
    public GameObject m_buttonOk;

    private string m_Callback_return_ok;
    private string m_Callback_return_cancel;

    /// <summary>
    /// Built by Init_Callback; it stays null when the sender or method name is missing, and then
    /// closing notifies nobody.
    /// </summary>
    private EventDelegate m_Callback_Btn = null;
    /// <summary>
    /// Holds the ok or cancel string chosen on exit. The callback argument is bound to this field,
    /// so it must be set before Close runs.
    /// </summary>
    public string m_Callback_return = string.Empty;

    public void Init_Callback(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _Cancel_return)
    {
        if (_sender != null && _Ok_method != null)
        {
            m_Callback_return_ok = _Ok_return;
            m_Callback_return_cancel = _Cancel_return;

            m_Callback_Btn = new EventDelegate(_sender, _Ok_method);
        }
    }

    void OnDestroy()
    {
        G.Ads.BannerAd.SetViewStateRef(true, BannerAdPositionType.Default);
    }

    void Start()
    {
        G.Ads.BannerAd.SetViewStateRef(false, BannerAdPositionType.Default);

        m_UI_SATATE = UI_STATE.CREATED;
        m_Callback_return = string.Empty;
    }

    void Update()
    {
        // Recomputed every frame, so unticking either toggle hides the OK button again at once.
        m_buttonOk.SetActive(m_toggle_apply1.GetComponent<UIToggle>().value && m_toggle_apply2.GetComponent<UIToggle>().value);

        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // The popup stays untouchable until the shadow's fade-in component has finished
                // and disabled itself.
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;

            case UI_STATE.READY_TOUCH:
                break;
        }

        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
        {
            Close_Back();
        }
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
    }

    public void Click_Apply()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_Callback_return = m_Callback_return_ok;
        Close();
    }

    public void Close_Back()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_Callback_return = m_Callback_return_cancel;
        Close();
    }

    /// <summary>
    /// Opens the terms page for the build's publisher type. The Korean page is chosen only when the
    /// language code is exactly "ko"; every other language gets the English page.
    /// </summary>
    public void CALL_TERMS_OF_USE()
    {
        // # 배포퍼블리셔타입별 약관 링크 url 변경.
        switch (G.BuildSettings.PublisherType)
        {
            case PublisherType.Beltenex:
            case PublisherType.Beltenexmolpay:
                Application.OpenURL("http://www.publisher-one.example/userguide.html");
                break;
            case PublisherType.Lanlarel:
                Application.OpenURL(Net_ST.I.m_LANG == "ko" ?
                    "http://game.publisher-two.example/agreement/service_gg.txt" :
                    "http://game.publisher-two.example/agreement/service_gg_en.txt");
                break;
            case PublisherType.Pelnono:
            // Pelnono and any unlisted publisher share the same pages.
            default:
                Application.OpenURL(Net_ST.I.m_LANG == "ko" ?
                    "http://web.publisher-three.example/agreement/service.txt" :
                    "http://web.publisher-three.example/agreement/service_en.txt");
                break;
        }
    }

    /// <summary>
    /// Uses the same publisher and language selection as CALL_TERMS_OF_USE, for the privacy page.
    /// </summary>
    public void CALL_PRIVACY()
    {
        // # 배포퍼블리셔타입별 약관 링크 url 변경.
        switch (G.BuildSettings.PublisherType)
        {
            case PublisherType.Beltenex:
            case PublisherType.Beltenexmolpay:
                Application.OpenURL("http://www.publisher-one.example/personal.html");
                break;
            case PublisherType.Lanlarel:
                Application.OpenURL(Net_ST.I.m_LANG == "ko" ?
                    "http://game.publisher-two.example/agreement/personal_gg.txt" :
                    "http://game.publisher-two.example/agreement/personal_gg_en.txt");
                break;
            // Unlisted publishers fall back to the same pages as Pelnono.
            case PublisherType.Pelnono:
            default:
                Application.OpenURL(Net_ST.I.m_LANG == "ko" ?
                    "http://web.publisher-three.example/agreement/personal.txt" :
                    "http://web.publisher-three.example/agreement/personal_en.txt");
                break;
        }
    }

    void Close()
    {
        // The state check plus the switch to CLOSE_ANI make a second call a no-op, so the tween
        // plays and the callback is hooked only once.
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_UI_SATATE = UI_STATE.CLOSE_ANI;

        GetComponent<UIPlayTween>().Play(true);

        if (m_Callback_Btn != null)
        {
            // Binds the callback's first argument to this component's m_Callback_return field;
            // NGUI reads the field when the delegate fires after the close tween.
            m_Callback_Btn.parameters[0].obj = gameObject.GetComponent<ScriptPopupPolicy>();
            m_Callback_Btn.parameters[0].field = "m_Callback_return"; 
            EventDelegate.Add(GetComponent<UIPlayTween>().onFinished, m_Callback_Btn);
        }

        Debug.Log("약관동의 닫기 요청");
    }

    public void Closed()
    {
        // Destroys only when the shadow alpha is below 0.1, so calls made while it is still
        // visible do nothing.
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
