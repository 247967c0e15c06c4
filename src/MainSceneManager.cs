/*
 * Runs the main-menu screen: refreshes the gem counter every frame, opens the shop popup under the
 * popup parent, and returns to the main menu when a popup reports "ok_메인화면" to CallBack. A pause
 * handler can show an interstitial ad, keeping at most one such ad coroutine running.
 */
using UnityEngine;

public class MainSceneManager : MonoBehaviour, SceneController.ISceneHandler
{
    [SerializeField]
    private GameObject m_SelectPanel;

    [SerializeField]
    private GameObject m_DailyQuestPanel;

    [SerializeField]
    private GameObject m_RankingPanel;

    [SerializeField]
    private GameObject m_PopupParent;

    [SerializeField]
    private GameObject m_ShopPopupPrefab;

    
    [SerializeField] private UILabel m_starCountText;
    [SerializeField] private GameObject m_ClearCountObj;
    [SerializeField] private GameObject m_StarCounter;

    bool blockButton;

    // Use this for initialization
    public void SceneInit () {
        InitScreen(() => { Debug.Log("SceneInitEnd"); });
        STM.I.PopupEyecatch(m_PopupParent.transform, false);
    }

    protected Coroutine m_pauseAdShowCoroutine = null;

    protected void OnAppPause()
    {
        // The stored coroutine acts as a guard, so repeated pauses while an ad is running start
        // nothing new.
        if (m_pauseAdShowCoroutine == null)
            m_pauseAdShowCoroutine = StartCoroutine(ShowAd());
    }

    protected System.Collections.IEnumerator ShowAd()
    {
        yield return StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고", null));
        Debug.Log("광고Showed");
        // Cleared only after the ad finishes, which lets the next pause show another ad.
        m_pauseAdShowCoroutine = null;
    }

    // Update is called once per frame
    void Update () {      
        m_starCountText.text = Net_ST.I.INVEN_GEM.ToString();
    }

    private static System.Action lv;

    public void CallBack(string _type)
    {

        Debug.Log("CallBack: " + _type);
        // Only the part before the first '|' is matched; other messages are logged and ignored.
        string[] _msg = _type.Split('|');

        switch (_msg[0])
        {
            case "ok_메인화면":
                SceneController.GetInstance().SwitchSceneWithEyeCatch(m_PopupParent.transform, SceneController.SceneList.MainMenu);
                break;
        }
    }

    public void InitScreen(System.Action initCallback)
    {
    }

    public void GotoMainPage()
    {
        blockButton = true;
    }



    public void OpenShopPopup()
    {
        Make_Popup(m_ShopPopupPrefab);
    }


    GameObject Make_Popup(GameObject _Prefab)
    {
        // Passing false keeps the prefab's local transform values relative to the new parent
        // instead of its world position.
        GameObject obj = Instantiate(_Prefab, m_PopupParent.transform, false);
        obj.SetActive(true);
        obj.transform.localScale = m_PopupParent.transform.localScale;

        return obj;
    }
}
