/*
 * Shows interstitial and rewarded video ads through G.Ads and drives the exit and pause
 * confirmation popups, whose buttons report back by name to CallBack. Setting AdShow marks that an
 * ad was requested; nothing in this class clears it. PausePopup has to run before its cancel
 * choice reaches CallBack, because that branch hides the object PausePopup remembered.
 */
using UnityEngine;

public class ADManager : Singleton<ADManager>, MonoBehaviour_Event
{
    public bool AdShow;

    GameObject exitPopup;

    public void IntersitialAd(string _adname)
    {
        // On non-mobile platforms no ad is requested and AdShow stays unchanged.
        if (!Application.isMobilePlatform)
            return;

        AdShow = true;
        StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고 " + _adname, null));
    }

    public void RewardVideoAd(Transform PopPa, VideoCallback SuccessCallback, VideoCallback FasleCallback, string _adname)
    {
        AdShow = true;

        // In the Windows editor the reward is granted at once, with no loading popup and no ad.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            SuccessCallback();
            return;
        }

        // The loading popup stays up until the ad result arrives, then is destroyed whichever
        // callback ran.
        GameObject _loading = STM.I.PopupLoading(PopPa);
        StartCoroutine(G.Ads.RewardAd.ProcessShow((result) =>
        {
            if (result.IsSuccess)
            {
                SuccessCallback();
            }
            else
            {
                FasleCallback();
            }
            Destroy(_loading);
        }, "리워드 동영상 광고 " + _adname));
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {

    }

    public void ExitPopup(Transform _parent)
    {
        GameObject _popup = STM.I.PopupExit(this, _parent, "게임 종료",
                "게임을 종료 하시겠습니까?",
                "CallBack", "ok_게임종료",
                "CallBack", "ok_게임종료취소",
                ScriptPopupExit.POPUP_TYPE.EXIT);
               
        _popup.layer = LayerMask.NameToLayer("UI");
    }

    public void PausePopup(Transform _parent,Transform _parentparent)
    {
        exitPopup = _parent.gameObject;

        STM.I.PopupPause(this, _parentparent, "게임 종료",
                "게임을 종료 하시겠습니까?",
                "CallBack", "ok_홈으로",
                "CallBack", "ok_일시정지취소",
                ScriptPopupPause.POPUP_TYPE.EXIT);
    }

    public void CallBack(string _type)
    {

        Debug.Log("CallBack: " + _type);
        // Only the text before the first '|' selects the action, and "ok_게임종료취소" falls through
        // with no action.
        string[] _msg = _type.Split('|');

        switch (_msg[0])
        {
            case "ok_홈으로":
                SceneController.GetInstance().SwitchSceneWithEyeCatch(transform, SceneController.SceneList.MainMenu);
                break;
            case "ok_게임종료":
                Net_ST.I.Exit();
                Application.Quit();
                break;
            case "ok_일시정지취소":
                // exitPopup is set only by PausePopup, so it is null if no pause popup was opened
                // before this choice arrives.
                exitPopup.gameObject.SetActive(false);
                break;
            case "ok_게임종료취소":
                break;
        }
    }
}
