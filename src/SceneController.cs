/*
 * Switches between the main-menu and in-game parts of one Unity scene by toggling their root
 * objects, then calls that side's SceneInit. SwitchSceneWithEyeCatch wraps the switch in an
 * eye-catch popup: the switch runs from the popup's callback, and a coroutine waits for the popup
 * object to be destroyed before the optional end callback runs and loading clears. The static
 * instance is set in the constructor or found on demand.
 */
using System;
using UnityEngine;
using System.Collections;

public sealed class SceneController : MonoBehaviour
{
    public interface ISceneHandler
    {
        void SceneInit();
    }

    public enum SceneList
    {
        MainMenu = 0,
        InGame
    }

    [SerializeField]
    private GameObject m_MainSceneUIRoot;

    [SerializeField]
    private GameObject m_InGameSceneUIRoot;

    [SerializeField]
    private SceneMain m_MainMenuScene;

    [SerializeField]
    private GameObject m_GameCamera;

    [SerializeField]
    private GameObject m_InGameObject;

    [SerializeField]
    private GameObject m_Background;

    [SerializeField]
    private GameManager m_GameManager;

    [SerializeField]
    private SceneList m_currentScene;

    public SceneList CurrentScene
    {
        get { return m_currentScene; }
    }

    private static SceneController m_instance;

    /// <summary>
    /// Static, so one flag is shared by every controller; it blocks overlapping transitions.
    /// </summary>
    private static bool m_isLoading = false;

    public static bool IsLoading
    {
        get { return m_isLoading; }
    }

    public SceneController()
    {
        m_instance = this;
    }

    public static SceneController GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = FindObjectOfType<SceneController>();
        }

        return m_instance;
    }

    public void SwitchScene(SceneList to)
    {
        m_currentScene = to;

        m_MainSceneUIRoot.SetActive(to == SceneList.MainMenu);
        m_Background.SetActive(to == SceneList.MainMenu);

        m_InGameSceneUIRoot.SetActive(to == SceneList.InGame);
        m_GameCamera.SetActive(to == SceneList.InGame);
        m_InGameObject.SetActive(to == SceneList.InGame);

        switch (to)
        {
            case SceneList.MainMenu:
                m_MainMenuScene.SceneInit();
                break;
            case SceneList.InGame:
                m_GameManager.SceneInit();
                break;
        }

    }

    public GameObject SwitchSceneWithEyeCatch(Transform popupParent, SceneList to, Action endEyeCatchCallback = null)
    {
        // A switch requested during a transition is dropped and null is returned.
        if (m_isLoading)
            return null;

        m_isLoading = true;

        GameObject obj = null;
        // obj is assigned inside the call, so the coroutine and the return value get the same
        // popup.
        StartCoroutine(WaitEyeCatch(obj = STM.I.PopupEyecatch(popupParent, true, () => { SwitchScene(to); }), endEyeCatchCallback));
        return obj;
    }

    IEnumerator WaitEyeCatch(GameObject obj, Action endEyeCatchCallback)
    {
        // Unity's overloaded null check makes a destroyed popup compare equal to null, which ends
        // the wait.
        while (obj != null)
        {
            yield return null;
        }

        if (endEyeCatchCallback != null)
        {
            endEyeCatchCallback();
        }

        m_isLoading = false;
    }

}
