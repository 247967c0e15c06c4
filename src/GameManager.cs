/*
 * Starts the in-game managers once all three support components have pushed their references:
 * Update polls their inited flags each frame and calls GameStart on the field item, block and ball
 * managers in that order, once per instance. SceneInit, run from Start and from SceneController,
 * shows the opening eye-catch and starts the banner ad.
 */
using UnityEngine;

public class GameManager : MonoBehaviour, SceneController.ISceneHandler
{
    [SerializeField] public BallSupport m_BallSupport;
    [SerializeField] public BlockSupport m_BlockSupport;
    [SerializeField] public FieldItemSupport m_FieldSupport;

    [SerializeField]
    public Transform popupParent;

    bool gameStarted = false;

    [SerializeField]
    int beforeStage;

    #region Unity Messages
    public void InitializeGameManager()
    {
        if (gameStarted == false && m_BallSupport.inited && m_BlockSupport.inited && m_FieldSupport.inited)
        {
            Singleton<FieldItemManager>.Instance.GameStart();
            Singleton<BlockManager>.Instance.GameStart();
            Singleton<BallManager>.Instance.GameStart();
            gameStarted = true;
        }
    }

    public void SceneInit()
    {
        GameObject eyecatch = STM.I.PopupEyecatch(popupParent, false);
        eyecatch.transform.localPosition = Vector3.zero;
        eyecatch.layer = LayerMask.NameToLayer("UI");
        G.Ads.BannerAd.Start();
    }

    public void Start()
    {
        SceneInit();
    }

    public void Update()
    {
        InitializeGameManager();
    }
    #endregion

    
}
