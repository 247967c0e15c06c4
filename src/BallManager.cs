/*
 * Runs the shooting side of a ball-launching turn: it reads a mouse drag as an aim, fires the
 * balls one after another along that aim, tracks when every ball has landed, and then starts the
 * next turn. Update moves gameState from BeforeShoot to Aiming on a press inside a horizontal
 * screen band, and from Aiming to Shooting on release, which starts ShootRoutine; while Shooting
 * it watches for balls that have all stopped. Landing callbacks add each ball's power to
 * downCount, and EndCheck compares that with ballCount (times any multiplier) and the live copy
 * balls before NextTurn resets counters, spawns a block wave and saves. The balls list holds at
 * most 50 reusable balls whose index equals their id, while bounce and copy balls are short-lived
 * clones outside the list. The shot force stays in PlayerPrefs from firing until NextTurn, so
 * GameStart1 can resume an interrupted shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallManager : Singleton<BallManager>
{
    public static class GAME_STATE { public const int BALL_SPAWN = 0, ANIMATION_PLAY = 4; }
    public static class GameState { public const int onPlay = 0, losing = 3; }
    // Digest //
    #region

    [System.NonSerialized]
    public int gameState = 0;

    // 마우스 다운이 참인가?
    private bool mouseDown;

    // 마우스 다운 시 좌표
    [System.NonSerialized]
    public Vector2 mouseStart;

    // 마우스 업 시 좌표
    [System.NonSerialized]
    public Vector2 mouseEnd;

    /// <summary>
    /// True while ShootRoutine is still firing balls; ReturnAllBall reads it to decide whether the
    /// firing loop must be told to stop.
    /// </summary>
    private bool shootStart;

    /// <summary>
    /// Request flag read by ShootRoutine before each ball; when set, the loop clears both flags and
    /// ends early. A new press also clears it.
    /// </summary>
    private bool shootStop;

    /// <summary>
    /// Whether any ball has landed during the current shot; the first landing decides the next
    /// launch point in DownTrigger.
    /// </summary>
    private bool firstDown;

    /// <summary>
    /// Sum of the power of every ball that has come back this shot, compared against the expected
    /// total in EndCheck.
    /// </summary>
    private int downCount;

    // 슛 포인트
    public Vector2 shootPoint;

    // 공 샘플
    public GameObject ballSample;

    // 복사공 샘플
    public GameObject copyballSample;

    // 반사공 샘플
    public GameObject bounceballSample;

    // BC 샘플
    public GameObject bcballSample;

    // 공 부모
    public Transform ballParent;

    // 공들
    public List<Broker> balls;

    /// <summary>
    /// Number of balls fired in the current turn; NextTurn and BallUpgrade set it from ballIngre,
    /// and ShootRoutine multiplies it only while firing.
    /// </summary>
    private D_Int32 ballCount;

    // 공 수량
    private D_Int32 ballIngre;

    // 공 수 표시
    public TextMesh IngreLabel;

    // 조준 그림
    public GameObject ShootArrow;

    // 조준 선
    public ArrowLiner ArrowMaker;

    /// <summary>
    /// Reverses the drag convention: with Catapult set, the shot goes away from the drag end
    /// (slingshot style); otherwise toward it.
    /// </summary>
    public bool Catapult;

    /// <summary>
    /// Signed angle of the aim from straight down, in degrees: positive when the aim vector points
    /// right, negative otherwise, so it spans -180 to 180.
    /// </summary>
    private float nowAngle;

    /// <summary>
    /// Copy balls created this shot and not yet landed or removed; EndCheck only ends the turn when
    /// it is zero.
    /// </summary>
    private int copyCount = 0;

    /// <summary>
    /// Seconds the aim angle has stayed unchanged; reset to 0 whenever the angle changes, which
    /// also triggers a redraw of the guide line.
    /// </summary>
    private float anchorTimer;

    /// <summary>
    /// Set once the aim has been held still for g_AnchorLockTime; while set, mouseEnd stays at the
    /// locked point so a small finger movement at release does not change the shot.
    /// </summary>
    private bool anchored;

    /// <summary>
    /// Angle captured when the aim locked; moving more than g_AnchorFinger degrees away from it
    /// unlocks the aim.
    /// </summary>
    private float anchorAngle;

    [System.NonSerialized]
    public bool zonePressed;

    /// <summary>
    /// While true, DownCallback ignores end-of-turn checks; MakeNewGame sets it and the next press
    /// in the shoot band clears it.
    /// </summary>
    private bool gameOvered = false;

    /// <summary>
    /// Set by MultiplyBallIngre for the current turn and cleared by NextTurn; it is also saved with
    /// the user data.
    /// </summary>
    public bool multiplyUsed = false;

    /// <summary>
    /// Factor applied to ballCount by ShootRoutine, EndCheck and BallUpgrade while multiplyUsed is
    /// set.
    /// </summary>
    private int multiplyValue = 1;

    public GameObject TutoStick;


    public GameObject continuePopup;

    public BGCollecter BackGround;

    /// <summary>
    /// Force magnitude given to every ball; the aim only supplies the direction.
    /// </summary>
    private float power = GlobalDefines.g_BallSpeed;

    /// <summary>
    /// Base ball count used only when a load attempt failed; the player's ballUpgrade is added on
    /// top.
    /// </summary>
    public int startIngre = 1;

    /// <summary>
    /// Int view of the D_Int32 ball quantity, converting on each get and set.
    /// </summary>
    public int BallIngre
    {
        get { return (int)ballIngre; }
        set { ballIngre = (D_Int32)value; }
    }

    /// <summary>
    /// Target Time.timeScale; Update copies it every frame in the InGame scene unless the game is
    /// over.
    /// </summary>
    [System.NonSerialized]
    public int fastMove = 1;

    /// <summary>
    /// While true, ShootRoutine waits before launching the next ball; StopAllBall and PlayAllBall
    /// toggle it.
    /// </summary>
    [System.NonSerialized]
    public bool shootFreeze = false;
    #endregion
    // End //

    public Vector2 ForcePower
    {
        // The shot force from the recorded drag, flipped by Catapult. For example, with mouseStart
        // (0,0), mouseEnd (3,4) and Catapult off, the direction is (0.6, 0.8), scaled by power.
        get { return (Catapult ? mouseStart - mouseEnd : mouseEnd - mouseStart).
                normalized * power; }
    }

    /// <summary>
    /// First step of starting a game: user data is loaded only if no load has been tried yet, then
    /// PlayerManager.Off_Load runs. gameState is parked at -1 until GameStart1 sets BeforeShoot.
    /// </summary>
    public void GameStart()
    {
        // Ball Manager Settings //
        gameState = -1;
        if (!Singleton<DataManager>.Instance.loadTry)
        {
            Singleton<DataManager>.Instance.LoadUserData();
        }
        Singleton<PlayerManager>.Instance.Off_Load();
    }

    private bool playing = false;
    /// <summary>
    /// Second step of starting a game: it rebuilds the ball list and sets the ball count, ball
    /// objects, launch point and state for the first turn. If a nonzero shot force was saved, the
    /// interrupted shot is fired again at once.
    /// </summary>
    public void GameStart1()
    {
        if (IngreLabel != null)
        {
            IngreLabel.GetComponent<MeshRenderer>().sortingOrder = 4;
        }

        // Digest //
        // Field Settings //

        balls = new List<Broker>();

        Singleton<BlockManager>.Instance.GameStart1();


        // A load that was tried and failed counts as a death: the death stage is reported and the
        // count falls back to startIngre plus upgrades. The playing flag keeps this from repeating
        // on later calls in the same session.
        if (Singleton<DataManager>.Instance.loadTry && !Singleton<DataManager>.Instance.loadSuccess && !playing)
        {
            Send_Death_Stage();
            Debug.Log("Death_Stage Log : " + Net_ST.I.death_stage);
            BallIngre = startIngre + Singleton<PlayerManager>.Instance.ballUpgrade;
            IngreLabelRefresh();
            ballCount = (D_Int32)(startIngre + Singleton<PlayerManager>.Instance.ballUpgrade);
            playing = true;
        } // 만약 로드에 실패했으면 죽은 지점에서 부활.
        else
        {
            // The count is derived from the block stage. Example: stage 10, GetAdderCount 3 and
            // ballUpgrade 2 give 10 - 3 + 1 + 2 = 10 balls.
            BallIngre =
            ((int)Singleton<BlockManager>.
                Instance.stage - Singleton<BlockManager>.
                Instance.GetAdderCount())
                + 1 + Singleton<PlayerManager>.
                Instance.ballUpgrade;

            IngreLabelRefresh();

            ballCount = ballIngre;

            // A restored multiplier must be reapplied, but MultiplyBallIngre returns early while
            // multiplyUsed is true, so the flag is cleared first. The factor is always 2 here,
            // whatever value was in use before.
            if (multiplyUsed)
            {
                multiplyUsed = false;
                MultiplyBallIngre(2);
            }
        }

        if ((int)Singleton<BlockManager>.
            Instance.stage != 1)
        {
            TutoStick.SetActive(false);
        }

        ShootArrow.transform.localPosition =
            shootPoint;

        // Creates list balls until there are enough for this count, up to 50.
        IngreToBall((int)ballIngre);

        gameState = 
            (int)DataManager.GameState.BeforeShoot;

        // Reads the saved shot force. ShootRoutine saves it when firing and NextTurn saves zero,
        // so a nonzero value means the last shot never finished.
        LoadStartPoint();

        if (forcedPower.x != 0 || forcedPower.y != 0)
        {
            shootStart = true;
            StartCoroutine(ShootRoutine());

            firstDown = false;
            downCount = 0;

            gameState = (int)
                DataManager.GameState.Shooting;
        }
    }

    /// <summary>
    /// Increments the shared death counter before sending it, so the sent value and the later log
    /// both show the new count. The callback only logs the key/value pairs.
    /// </summary>
    public void Send_Death_Stage()
    {
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("death_stage", (++Net_ST.I.death_stage).ToString());

        StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
        {
            string s = "[SET]";
            foreach (var e in _data.Keys)
                s += ("  [" + e + ":" + _data[e] + "]");
            Debug.LogWarning(s);
        }));
    }


    /// <summary>
    /// Per-frame state machine, active only in the InGame scene. BeforeShoot waits for a press,
    /// Aiming tracks the drag and fires on release, and Shooting checks for stuck balls. A release
    /// that starts a shot switches to Shooting in the same frame.
    /// </summary>
    private void Update()
    {
        if (SceneController.GetInstance() == null)
            return;

        switch (SceneController.GetInstance().CurrentScene)
        {
            case SceneController.SceneList.InGame:

                if (gameState != (int)
                    DataManager.GameState.GameOver && fastMove != Time.timeScale)
                {
                    Time.timeScale = (int)fastMove;
                }

                if (gameState ==
                    (int)DataManager.GameState.BeforeShoot)
                {
                    // Prepare Aiming //

                    if (mouseDown)
                    {
                        // A press left over from an earlier aim is dropped, so each aim starts
                        // from a fresh press.
                        mouseDown = false;
                    }

                    // End //

                    // Start Aiming //
                    #region

                    float bgscale = (BackGround.bgscale - 1f) * GlobalDefines.g_FixedHeight;

                    // The vertical offset from the background scale moves the shoot band between
                    // the g_ShootLineYStart and g_ShootLineYEnd fractions of the screen height. A
                    // press only counts between those two lines.
                    if (bgscale + (float)Screen.height * GlobalDefines.g_ShootLineYStart < Input.mousePosition.y)
                    {
                        if (Input.mousePosition.y < (bgscale + (float)Screen.height

                                * GlobalDefines.g_ShootLineYEnd) &&
                            !mouseDown && Input.GetMouseButtonDown(0))
                        {
                            // Restarts the angle and the stuck-ball timer for the new aim; the
                            // aiming branch resets anchorTimer whenever the computed angle differs
                            // from nowAngle.
                            nowAngle = -120;

                            mouseDown = true;

                            shepherdTimer = 0;

                            Vector3 broker = Vector3.zero;
                            // The drag is measured from the screen position of the first active
                            // ball. If none is active, the world origin is used.
                            for (int i = 0; i < balls.Count; i++)
                            {
                                if (balls[i].gameObject.activeInHierarchy)
                                {
                                    broker = balls[i].transform.position;
                                    break;
                                }
                            }

                            mouseStart = Camera.main.WorldToScreenPoint(broker);

                            gameState = (int)
                                DataManager.GameState.Aiming;

                            TutoStick.SetActive(false);

                            if (shootStop)
                            {
                                shootStop = false;
                            }

                            if (gameOvered)
                            {
                                gameOvered = false;
                            }
                        }
                    }
                    #endregion
                    // End //
                }

                // Aiming Update //
                if (gameState == (int)
                    DataManager.GameState.Aiming)
                {
                    // forceP has the opposite sign of the shot force later built from mouseStart
                    // and mouseEnd; it drives the arrow angle and guide line.
                    Vector3 touchP = new Vector3(Input.mousePosition.x,
                            Input.mousePosition.y);
                    Vector3 forceP = Catapult ? touchP - new Vector3(mouseStart.x, mouseStart.y) :
                        new Vector3(mouseStart.x, mouseStart.y) - touchP;

                    // A zero-length drag (pointer still on the start point) shows nothing and
                    // keeps the previous angle.
                    if (forceP.normalized.x != 0
                        || forceP.normalized.y != 0)
                    {
                        ShootArrow.SetActive(true);

                        // Vector3.Angle returns 0 to 180 degrees; the sign is taken from x.
                        // Example: forceP (1,1) is 135 degrees from down, so nowAngle is 135;
                        // forceP (-1,0) gives -90.
                        if (forceP.x > 0f)
                        {
                            if (nowAngle != Vector3.Angle(forceP.normalized,
                                    Vector3.down))
                            {
                                nowAngle = Vector3.Angle(forceP.normalized,
                                    Vector3.down);
                                anchorTimer = 0f;
                            }
                        }
                        else
                        {
                            if (nowAngle != -Vector3.Angle(forceP.normalized,
                                    Vector3.down))
                            {
                                nowAngle = -Vector3.Angle(forceP.normalized,
                                    Vector3.down);
                                anchorTimer = 0f;
                            }
                        }

                        // Anchor Checking //
                        if (!anchored)
                        {
                            // Inside the allowed cone, from -(g_DeadAngle - g_AngleLimit) to
                            // +(g_DeadAngle - g_AngleLimit), the aim is used as is and may lock
                            // after being held still.
                            if (GlobalDefines.g_DeadAngle

                                - GlobalDefines.g_AngleLimit > nowAngle

                                && nowAngle > -GlobalDefines.g_DeadAngle

                                + GlobalDefines.g_AngleLimit)
                            {
                                // A zero timer means the angle just changed, so the line and arrow
                                // are redrawn only then, not every frame.
                                if (anchorTimer == 0f)
                                {
                                    ArrowMaker.gameObject.SetActive(true);

                                    ArrowMaker.MakeLine(forceP.normalized * 0.2f, forceP);

                                    ShootArrow.transform.eulerAngles
                                        = new Vector3(

                                            0f, 0f, nowAngle);
                                }

                                anchorTimer += Time.deltaTime;

                                // The lock keeps the current pointer as mouseEnd. From then on
                                // mouseEnd is not updated from the pointer until the aim unlocks.
                                if (anchorTimer > GlobalDefines.g_AnchorLockTime
                                    && !anchored)
                                {
                                    mouseEnd = touchP;
                                    ArrowMaker.AnchorLine();
                                    anchored = true;
                                    anchorAngle = nowAngle;
                                    anchorTimer = 0f;
                                }
                            }


                            else if (touchP.y > (BackGround.bgscale - 1f) * GlobalDefines.g_FixedHeight + Screen.height

                                * GlobalDefines.g_ShootLineYStart)
                            {
                                // Outside the cone, but still above the band's lower line, the aim
                                // is clamped to the cone edge on the same side. mouseEnd becomes
                                // mouseStart plus a unit vector rotated from up by the limit
                                // angle, or straight up when x is 0. Only the direction matters
                                // because the force is normalized.
                                Vector3 temp;
                                if (forceP.x < 0f)
                                {
                                    temp = Quaternion.Euler(0f, 0f,
                                        -GlobalDefines.g_DeadAngle +

                                        GlobalDefines.g_AngleLimit) * Vector3.up;

                                    mouseEnd = mouseStart + new Vector2(temp.x, temp.y);
                                }

                                if (forceP.x == 0f)
                                {
                                    mouseEnd = mouseStart + new Vector2(0, 10f);
                                }

                                if (forceP.x > 0f)
                                {
                                    temp = Quaternion.Euler(0f, 0f,
                                        GlobalDefines.g_DeadAngle -

                                        GlobalDefines.g_AngleLimit) * Vector3.up;

                                    mouseEnd = mouseStart + new Vector2(temp.x, temp.y);
                                }

                                // Rebuilt from the clamped mouseEnd so the angle and line show the
                                // clamped direction instead of the raw pointer.
                                forceP = Catapult ? new Vector3(
                                    mouseEnd.x, mouseEnd.y) - new Vector3
                                    (mouseStart.x,
                                    mouseStart.y) : new Vector3(mouseStart.x,
                                    mouseStart.y) - new Vector3(
                                    mouseEnd.x, mouseEnd.y);

                                if (forceP.x > 0f)
                                {
                                    if (nowAngle != Vector3.Angle(forceP.normalized,
                                            Vector3.down))
                                    {
                                        nowAngle = Vector3.Angle(forceP.normalized,
                                            Vector3.down);
                                        anchorTimer = 0f;
                                    }
                                }
                                else
                                {
                                    if (nowAngle != -Vector3.Angle(forceP.normalized,
                                            Vector3.down))
                                    {
                                        nowAngle = -Vector3.Angle(forceP.normalized,
                                            Vector3.down);
                                        anchorTimer = 0f;
                                    }
                                }

                                if (anchorTimer == 0f)
                                {
                                    ArrowMaker.gameObject.SetActive(true);

                                    ArrowMaker.MakeLine(forceP.normalized * 0.2f, forceP);

                                    ShootArrow.transform.eulerAngles
                                        = new Vector3(

                                            0f, 0f, nowAngle);

                                    ArrowMaker.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                // Below the shoot band the guide line is hidden, but aiming
                                // continues until release.
                                ArrowMaker.gameObject.SetActive(false);
                            }
                        }

                        else
                        {
                            // Moving more than g_AnchorFinger degrees from the locked angle
                            // unlocks and redraws; smaller moves keep the locked shot.
                            if (nowAngle > anchorAngle + GlobalDefines.g_AnchorFinger ||
                                nowAngle < anchorAngle - GlobalDefines.g_AnchorFinger)
                            {
                                anchored = false;
                                ArrowMaker.MakeLine(forceP.normalized
                                    * 0.2f, forceP);
                            }
                        }
                    }

                    // Aiming only goes on while a press is tracked; otherwise the state goes back
                    // to BeforeShoot.
                    if (!mouseDown)
                    {
                        gameState =
                            (int)DataManager.GameState.BeforeShoot;
                    }

                    // End//

                    // This Turn Shot Down //
                    if (Input.GetMouseButtonUp(0)
                        && mouseDown)
                    {
                        mouseDown = false;

                        // Without a lock, the release point becomes mouseEnd only when it lies
                        // inside the cone. Otherwise the clamped or locked mouseEnd already set is
                        // kept.
                        if (!anchored)
                        {
                            if (GlobalDefines.g_DeadAngle

                                - GlobalDefines.g_AngleLimit
                                > nowAngle && nowAngle >

                                -GlobalDefines.g_DeadAngle

                                + GlobalDefines.g_AngleLimit)
                            {
                                mouseEnd = touchP;
                            }
                        }

                        anchored = false;

                        // Cancel This Turn //
                        if ((mouseEnd - mouseStart).y > 0 &&
                         (BackGround.bgscale - 1f) * GlobalDefines.g_FixedHeight
                         + (float)Screen.height * GlobalDefines.g_ShootLineYStart < touchP.y
                         && touchP.y < (BackGround.bgscale - 1f) * GlobalDefines.g_FixedHeight
                         + (float)Screen.height *
                                GlobalDefines.g_ShootLineYEnd)
                        {
                            shootStart = true;

                            // Stored instead of read from ForcePower at each launch, so the
                            // direction stays fixed for the whole volley and can be saved.
                            forcedPower = (Catapult ? mouseStart - mouseEnd :
                            mouseEnd - mouseStart).normalized * power;

                            // Shoot All Ball //
                            StartCoroutine(ShootRoutine());

                            // Clears the landing state for the new shot; the first ball to land
                            // will set the next launch point.
                            firstDown = false;

                            downCount = 0;

                            // End //

                            // Go To Playing State //
                            gameState = (int)
                                DataManager.GameState.Shooting;
                        }
                            // End //

                        else
                        {
                            gameState =
                                (int)DataManager.GameState.BeforeShoot;
                        }
                    }
                    // End //
                }

                else
                {
                    if (ShootArrow != null)
                    {
                        ShootArrow.SetActive(false);
                    }
                }
                // End //

                // Refine Routine //
                #region

                // Playing Update //
                if (gameState == (int)
                    DataManager.GameState.Shooting)
                {
                    // Runs only while Shooting, so the stuck timer never ends a turn during
                    // aiming.
                    BallStuckCheck();
                }
                #endregion
                // End //

                break;
        }


    }

    // 막힘 체크
    private void BallStuckCheck()
    {
        // The balls considered are the active Broker children of ballParent; bounce and copy
        // clones are included because they share that parent.
        if (ballParent == null)
            return;

        Broker[] balls = ballParent.GetComponentsInChildren<Broker>();

        // Any moving ball leaves the timer as it is. The timer only grows on frames where every
        // ball is stopped, and it is reset at a new press and in NextTurn.
        for (int i = 0; i < balls.Length; i++)
        {
            if (!balls[i].stoped)
            {
                return;
            }
        }

        shepherdTimer += Time.deltaTime;

        // After more than one second of such frames in total, every ball is pulled back and the
        // turn ends.
        if (shepherdTimer > 1f)
        {
            ReturnAllBall();
        }
    }

    // 조준했던 방향으로 슛을 쏘는 루틴.
    public IEnumerator ShootRoutine()
    {
        // The launch point is captured once, so later changes to shootPoint during the volley do
        // not move the remaining launches.
        Vector3 startPoint = realshootPoint;

        // Persisting the force here lets GameStart1 resume this shot if the session ends before
        // NextTurn clears it.
        SaveForcedPower();

        // All list balls are hidden and made triggers first; each one is shown and made solid only
        // when launched.
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].gameObject.SetActive(false);
            balls[i].ownCollider.isTrigger = true;
        }

        // Save Ball Count //
        int saveCount = (int)ballCount;

        // The multiplier is applied to ballCount only for the length of the volley and undone at
        // the end.
        if (multiplyUsed)
        {
            ballCount = (D_Int32)((int)ballCount * multiplyValue);
        }

        // Up to 50 balls are launched one each with power 1. This needs at least ballCount entries
        // in balls, which IngreToBall provides.
        if ((int)ballCount <= 50)
        {
            for (int i = 0; i < (int)ballCount; i++)
            {
                while (shootFreeze)
                {
                    yield return null;
                }

                if (shootStop)
                {
                    shootStart = false;
                    shootStop = false;
                    yield break;
                }

                balls[i].gameObject.SetActive(true);
                balls[i].ownCollider.isTrigger = false;
                balls[i].power = 1;

                balls[i].transform.localPosition =
                    startPoint;

                balls[i].ownBody.AddForce(forcedPower);

                balls[i].stoped = false;
                balls[i].stopTimer = 0f;

                IngreLabel.text = "x" + ((int)ballCount - (i + 1));

                yield return new WaitForSeconds(
                    GlobalDefines.g_BallDelay);
            }
        }

        else
        {
            // Over 50, the count is spread across the 50 list balls. Example: 130 gives crab 2;
            // balls 0 to 29 carry 3 each (90) and balls 30 to 49 carry 2 each (40), for 130 in
            // total.
            int crab = (int)ballCount / 50;
            for (int i = 0; i < (int)ballCount % 50; i++)
            {
                while (shootFreeze)
                {
                    yield return null;
                }

                if (shootStop)
                {
                    shootStart = false;
                    shootStop = false;
                    yield break;
                }

                balls[i].gameObject.SetActive(true);

                balls[i].power = crab + 1;

                balls[i].ownCollider.isTrigger = false;

                balls[i].transform.localPosition =
                    startPoint;

                balls[i].ownBody.AddForce(forcedPower);

                balls[i].stoped = false;
                balls[i].stopTimer = 0f;

                // The remaining count after ball i: for 130, after ball 29 it shows 130 - 30 x 3 =
                // 40.
                IngreLabel.text = "x" + ((int)ballCount - (i + 1) * (crab + 1));

                yield return new WaitForSeconds(
                    GlobalDefines.g_BallDelay);
            }

            for (int i = (int)ballCount % 50; i < 50; i++)
            {
                while (shootFreeze)
                {
                    yield return null;
                }

                if (shootStop)
                {
                    shootStart = false;
                    shootStop = false;
                    yield break;
                }

                balls[i].gameObject.SetActive(true);

                balls[i].ownCollider.isTrigger = false;

                balls[i].power = crab;

                balls[i].transform.localPosition =
                    startPoint;

                balls[i].ownBody.AddForce(forcedPower);

                balls[i].stoped = false;

                // Remaining count in the second group: for 130, after ball 30 it shows (50 - 31) x
                // 2 = 38.
                IngreLabel.text = "x" + ((50 - i - 1) * crab);

                yield return new WaitForSeconds(
                    GlobalDefines.g_BallDelay);
            }
        }

        if (multiplyUsed)
        {
            ballCount = (D_Int32)saveCount;
        }

        shootStart = false;
    }

    // 새로운 공 하나 생성.
    public void CreateNewBall()
    {
        // The new ball's id and name suffix equal its index in balls, so balls[id] always leads
        // back to it.
        GameObject newBall =
            Instantiate(ballSample);

        newBall.transform.parent =
            ballParent;

        newBall.transform.localScale =
            new Vector3(GlobalDefines.g_BallScale,
            GlobalDefines.g_BallScale);

        newBall.transform.localPosition =
            shootPoint;

        newBall.name = "Broker_" + balls.Count;

        Broker newBroker = newBall.GetComponent<Broker>();

        newBroker.id = balls.Count;

        balls.Add(newBroker);
    }

    // 이번 샷에서 처음 떨어진 공이 먼저 샷포인트로 돌아옴.
    public void DownTrigger(Broker _knight)
    {
        // 만약 첫 공이라면 //
        if (!firstDown)
        {
            firstDown = true;

            // 반사공이라면 //
            if (_knight.kind ==
                Broker.g_BallKind.BOUNCE)
            {
                balls[_knight.id].gameObject.SetActive(true);

                // The first ball's height is forced to 0, so the launch point stays on the ground
                // line.
                balls[_knight.id].transform.localPosition
                    = new Vector3

                    (_knight.transform.localPosition.x, 0f);

                Destroy(_knight.gameObject);

                _knight = balls[_knight.id];
            }
            // End//

            shootPoint = _knight.transform.localPosition;

            // Only the first ball adds to downCount here; the end check runs at once in case it
            // was the only ball.
            downCount += _knight.power;

            if (EndCheck())
            {
                NextTurn();
            }
        }
        // End //

        // 첫 공이 아니라면 //
        else
        {
            // 반사공이라면 //
            if (_knight.kind ==
                Broker.g_BallKind.BOUNCE)
            {
                balls[_knight.id].gameObject.SetActive(true);

                balls[_knight.id].transform.localPosition
                    = _knight.transform.localPosition;

                Destroy(_knight.gameObject);

                _knight = balls[_knight.id];
            }
            // End //

            _knight.RollToPoint(shootPoint);
        }
        // End //
        _knight.ownCollider.isTrigger = true;

    }

    // 다음 턴 갈 것인가?
    private bool EndCheck()
    {
        int _count = (int)ballCount;

        if (multiplyUsed)
        {
            _count *= multiplyValue;
        }

        if (downCount == _count && copyCount == 0)
        {
            return true;
        }

        return false;
    }

    // 복사공 떨어졌을 때.
    public void CopyDownTrigger()
    {
        // A copy ball's landing only lowers the outstanding copy count; it never adds to
        // downCount.
        copyCount--;

        if (EndCheck())
        {
            NextTurn();
        }
    }

    /// <summary>
    /// Adds the landed ball's power to downCount even when the state is not Shooting or the game
    /// was reset, but only checks for the end of the turn while Shooting and not gameOvered.
    /// </summary>
    public void DownCallback(Broker _knight)
    {
        downCount += _knight.power;

        if (gameState != (int)
            DataManager.GameState.Shooting
            || gameOvered)
            return;

        // 공치기 종료체크.
        if (EndCheck())
        {
            NextTurn();
        }
        // End //
    }

    /// <summary>
    /// Removes a ball from play at once and counts it as landed. Normal balls are hidden at the
    /// launch point; bounce clones are destroyed and their list ball is moved there; copy balls are
    /// destroyed and uncounted.
    /// </summary>
    public void SkipBall(Broker _knight)
    {
        // 일반 공이라면 //
        if ((int)_knight.kind ==
             (int)Broker.g_BallKind.NORMAL)
        {
            _knight.transform.localPosition
                = shootPoint;

            _knight.gameObject.SetActive(false);

            downCount += _knight.power;
        }
        // Digest //
        if (_knight.kind ==
            Broker.g_BallKind.BOUNCE)
        {
            balls[_knight.id].transform.localPosition
                = shootPoint;

            Destroy(_knight.gameObject);

            downCount += _knight.power;
        }
        // End //

        if (_knight.kind ==
            Broker.g_BallKind.COPY ||
            _knight.kind == Broker.g_BallKind.BOUNCY_COPY)
        {
            Destroy(_knight.gameObject);

            copyCount--;
        }

        if (EndCheck())
        {
            // If the turn ends before any ball landed, no ball was left visible, so the first list
            // ball is shown at the launch point.
            if (!firstDown)
            {
                balls[0].gameObject.SetActive(true);
            }

            NextTurn();
        }
    }


    // 공치는 수치를 표시하는 Label Refresh.
    public void IngreLabelRefresh()
    {
        if (IngreLabel != null)
        {
            // The label shows the base count; during a volley ShootRoutine writes the remaining
            // count directly instead.
            IngreLabel.text = "x" + ballIngre;
        }
    }

    // 공치기를 정지하고 다음 턴을 실행.
    public void NextTurn()
    {
        // Ends the shot and sets up the next one: the counters reset and the launch point moves to
        // where the first ball landed.
        copyCount = 0;

        // 슈터 스틱의 위치를 이전 위치로. //
        ShootArrow.transform.localPosition =
            shootPoint;

        // ShootRoutine launches from realshootPoint, so copying shootPoint here makes the next
        // volley start from the new landing spot.
        realshootPoint = (Vector3)shootPoint;

        IngreToBall((int)ballIngre);
        // Dropping any multiplier from the last turn back to the base count.
        ballCount = ballIngre;

        IngreLabelRefresh();

        if (Singleton<BlockManager>.Instance
            != null)
        {
            Singleton<FieldItemManager>.
                Instance.ClearUsedItem();
            // Random.Range with ints excludes the maximum, so stages below 10 create a wave of 1
            // or 2, and stage 70 and up creates a wave of 3 to 6.
            if ((int)Singleton<BlockManager>.Instance.stage < 10)
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(1, 3));
            }
            else if ((int)Singleton<BlockManager>.Instance.stage < 20)
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(1, 4));
            }
            else if ((int)Singleton<BlockManager>.Instance.stage < 30)
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(2, 4));
            }
            else if ((int)Singleton<BlockManager>.Instance.stage < 40)
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(2, 5));
            }
            else if ((int)Singleton<BlockManager>.Instance.stage < 50)
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(3, 5));
            }
            else if ((int)Singleton<BlockManager>.Instance.stage < 60)
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(2, 6));
            }
            else if ((int)Singleton<BlockManager>.Instance.stage < 70)
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(3, 6));
            }
            else
            {
                Singleton<BlockManager>.
                Instance.CreateWave(Random.Range(3, 7));
            }
        }

        // Saving a zero force marks that no shot is in progress, so GameStart1 will not resume a
        // shot.
        forcedPower = Vector3.zero;

        SaveForcedPower();

        shepherdTimer = 0f;

        multiplyUsed = false;

        IngreLabelRefresh();

        gameState =
            (int)DataManager.GameState.BeforeShoot;

        Singleton<DataManager>.Instance.Save_userdata();
    }

    // 공 레벨업.
    public void BallUpgrade()
    {
        // Adds one ball and makes sure enough list balls exist, counting the active multiplier
        // when there is one.
        BallIngre++;

        IngreLabelRefresh();

        ballCount = ballIngre;

        if (multiplyUsed)
        {
            IngreToBall((int)ballIngre *
                        multiplyValue);
        }
        else
        {
            IngreToBall((int)ballIngre);
        }
    }

    // BallIngre 의 수치 만큼 ball list에 ball을 생성
    private void IngreToBall(int _ingre)
    {
        if (_ingre < 50)
        {
            for (int i = balls.Count; i <
                _ingre; i++)
            {
                CreateNewBall();
            }
        }
        else
        {
            for (int i = balls.Count;
                i < 50;
                i++)
            {
                CreateNewBall();
            }
        }
    }



    // 게임 오버 처리.
    public void GameOver()
    {
        // Shows the continue popup and freezes the state at GameOver. fastMove goes back to 1,
        // which Update applies once the state changes again.
        continuePopup.SetActive(true);

        fastMove = 1;

        Singleton<PlayerManager>.Instance.
            gameOvered = true;

        Singleton<DataManager>.Instance.Save_playerData();

        gameState = (int)
            DataManager.GameState.GameOver;
    }

    // 게임완전 새로 시작.
    public void MakeNewGame()
    {
        // Blocks end-of-turn checks in DownCallback until the next press in the shoot band clears
        // the flag.
        gameOvered = true;

        gameState = (int)DataManager.GameState.BeforeShoot;

        Singleton<BlockManager>.Instance.GameOver();

        Singleton<FieldItemManager>.Instance.GameOver();

        shootPoint = Vector2.zero;
        realshootPoint = Vector3.zero;

        // All list balls are destroyed and the list emptied before IngreToBall rebuilds it, so ids
        // restart from 0.
        for (int i = 0; i < balls.Count; i++)
        {
            Destroy(balls[i].gameObject);
        }

        balls.Clear();

        // A new game starts with one ball plus upgrades.
        BallIngre = 1 + Singleton<PlayerManager>.Instance.ballUpgrade;
        IngreLabelRefresh();

        ShootArrow.transform.localPosition = Vector3.zero;

        ballCount = ballIngre;

        Send_Death_Stage();

        Debug.Log("Death_Stage Log : " + Net_ST.I.death_stage);

        IngreToBall((int)ballIngre);

        Singleton<PlayerManager>.Instance.GameOver();

        Singleton<BlockManager>.Instance.CreateWave(2);

        TutoStick.SetActive(true);

        // 지난번 플레이한 스테이지 초기화.
        Singleton<PlayerManager>.Instance.
            lastPlayedStage = 0;

        BackGround.BGLotto();

        Singleton<DataManager>.Instance.Save_userdata();
    }

    // 게이머의 요구로 인한 재공격.
    public void ReAttak()
    {
        // Does nothing without a remaining re-attack chance; otherwise it uses one, runs the block
        // manager's roll-up with 3, and returns to aiming.
        if (Singleton<PlayerManager>.Instance.
            useReattackChance <= 0)
            return;

        // 기회 소모 //
        Singleton<PlayerManager>.Instance.useReattackChance--;

        // Reattack Following Process //
        Singleton<BlockManager>.Instance.
            BreakRollUp(3);

        // Return To Shoot State. //
        gameState = (int)
            DataManager.GameState.BeforeShoot;
    }

    /// <summary>
    /// Swaps a ball for a bounce clone with the same position, velocity, id and power. Normal balls
    /// give a bounce ball and copy balls give the bounce-copy kind; other kinds are left unchanged.
    /// </summary>
    public void MakeBounceBall(Broker _toucher)
    {
        GameObject newBall;
        if ((int)_toucher.kind == (int)
            Broker.g_BallKind.NORMAL
            )
        {
            newBall = Instantiate(bounceballSample);
        }
        else if (_toucher.kind == Broker.g_BallKind.COPY)
        {
            newBall = Instantiate(bcballSample);
        }
        else
        {
            return;
        }

        newBall.transform.parent =
            ballParent;

        newBall.transform.localScale =
            new Vector3(GlobalDefines.g_BallScale,
            GlobalDefines.g_BallScale);

        newBall.transform.localPosition =
            _toucher.transform.localPosition;

        newBall.name =
            _toucher.name + "_bounce";

        Broker newBroker =
            newBall.GetComponent<Broker>();

        newBroker.ownBody.velocity =
            _toucher.ownBody.velocity;

        newBroker.id = _toucher.id;
        newBroker.power = _toucher.power;

        // A normal original is only hidden, so landing and skip code can bring it back through the
        // shared id. A copy original is not in the list and is destroyed.
        _toucher.gameObject.SetActive(false);

        if (_toucher.kind ==
            Broker.g_BallKind.COPY)
        {
            Destroy(_toucher.gameObject);
        }
    }

    // 공 복사하기.
    public void MakeCopyBall(Broker _toucher)
    {
        GameObject copyBall;
        if ((int)_toucher.kind == (int)
            Broker.g_BallKind.NORMAL
            )
        {
            copyBall =
                Instantiate(copyballSample);
        }
        else if (_toucher.kind ==
            Broker.g_BallKind.BOUNCE)
        {
            copyBall =
                Instantiate(bcballSample);

            BounceBroker bounce =
                _toucher.GetComponent<BounceBroker>();

            copyBall.
                GetComponent<BCBroker>().Once
                = bounce.once;
        }
        else
        {
            return;
        }

        copyBall.transform.parent =
            ballParent;

        copyBall.transform.localScale =
            new Vector3(GlobalDefines.g_BallScale,
            GlobalDefines.g_BallScale);

        copyBall.transform.localPosition =
            _toucher.transform.localPosition;

        copyBall.name =
            _toucher.name + "_copy";

        Broker newBroker =
            copyBall.GetComponent<Broker>();

        newBroker.power = _toucher.power;

        copyCount++;

        // Each velocity axis gets up to 1.1 of random offset, so the copy splits off from the
        // original instead of overlapping it.
        newBroker.ownBody.velocity =
            _toucher.ownBody.velocity + new Vector2(Random.Range(-1.1f, 1.1f),
             Random.Range(-1.1f, 1.1f));
    }

    // 떨어져있는 볼을 모두 돌아오게 함.
    public void ReturnAllBall()
    {
        if (Singleton<BallManager>.
            Instance.gameState != (int)
            DataManager.GameState.Shooting)
            return;

        // 복사공, 반사공 리스트. //
        List<Broker> removeList = new List<Broker>();

        // This local array of active children hides the balls field; this.balls below refers to
        // the list.
        Broker[] balls =
            ballParent.GetComponentsInChildren<Broker>();

        for (int i = 0; i < balls.Length; i++)
        {
            if ((int)balls[i].kind ==
                (int)Broker.g_BallKind.NORMAL)
            {
                balls[i].transform.localPosition = shootPoint;
                balls[i].ownBody.velocity = Vector2.zero;
                // Sleeping and then waking the body clears its physics state after the velocity
                // reset. StopAllCoroutines stops any rolling the ball had started.
                balls[i].ownBody.Sleep();
                balls[i].ownBody.WakeUp();

                balls[i].StopAllCoroutines();

                downCount++;
            }

            if (balls[i].kind ==
                Broker.g_BallKind.BOUNCE)
            {
                // The bounce clone's hidden list ball is moved to the launch point before the
                // clone is removed.
                this.balls[balls[i].id].
                    transform.localPosition = shootPoint;

                removeList.Add(balls[i]);
                downCount++;
            }

            if (balls[i].kind ==
                Broker.g_BallKind.COPY ||
                balls[i].kind == Broker.g_BallKind.BOUNCY_COPY)
            {
                removeList.Add(balls[i]);

                copyCount--;
            }
        }

        for (int i = 0; i < removeList.Count; i++)
        {
            Destroy(removeList[i].gameObject);
        }
        removeList.Clear();

        // Ensures at least one ball is visible at the launch point when the turn restarts.
        this.balls[0].transform.localPosition =
            shootPoint;

        this.balls[0].gameObject.SetActive(true);

        // These overwrite the per-ball tallies above, so the turn always counts as complete.
        copyCount = 0;

        downCount = (int)ballCount;

        // If balls are still being launched, ShootRoutine stops at its next check instead of
        // firing into the new turn.
        if (shootStart)
        {
            shootStop = true;
        }

        NextTurn();
    }

    // 슛 이펙트를 일으킬 마스터 아이템을 습득했을 시 작동.
    public void MultiplyBallIngre(int _multi)
    {
        if (multiplyUsed)
        {
            return;
        }

        IngreLabel.text = "x" +
            (BallIngre * _multi).ToString();

        IngreToBall((int)ballIngre * _multi);

        multiplyValue = _multi;

        multiplyUsed = true;
    }

    /// <summary>
    /// Pauses a shot: ShootRoutine stops launching, and every active ball under ballParent is
    /// frozen. PlayAllBall undoes both.
    /// </summary>
    public void StopAllBall()
    {
        shootFreeze = true;

        Broker[] balls =
            ballParent.GetComponentsInChildren<Broker>();

        for (int i = 0; i < balls.Length; i++)
        {
            balls[i].Freeze();
        }
    }

    public void PlayAllBall()
    {
        shootFreeze = false;

        Broker[] balls =
            ballParent.GetComponentsInChildren<Broker>();

        for (int i = 0; i < balls.Length; i++)
        {
            balls[i].UnFreeze();
        }
    }

    /// <summary>
    /// Total seconds during this shot in which every ball was stopped; BallStuckCheck ends the turn
    /// past one second.
    /// </summary>
    private float shepherdTimer;

    /// <summary>
    /// The force applied to each launched ball this volley; zero between shots.
    /// </summary>
    private Vector2 forcedPower;

    public void SaveForcedPower()
    {
        // Kept in PlayerPrefs apart from the user data; PlayerPrefs.GetFloat returns 0 for a
        // missing key, so a first run loads a zero force and fires nothing.
        PlayerPrefs.SetFloat("ShootX", forcedPower.x);
        PlayerPrefs.SetFloat("ShootY", forcedPower.y);
    }

    /// <summary>
    /// Despite its name, this loads the saved shot force, not a position.
    /// </summary>
    public void LoadStartPoint()
    {
        forcedPower = new Vector3(
            PlayerPrefs.GetFloat("ShootX"),
            PlayerPrefs.GetFloat("ShootY"));
    }

    /// <summary>
    /// The launch position used by ShootRoutine; NextTurn copies it from shootPoint and
    /// LoadUserdata restores its x.
    /// </summary>
    public Vector3 realshootPoint;

    public void SaveUserdata(ref UserData _data)
    {
        // The count is saved without the upgrade bonus. Only the x of the launch point is saved,
        // and loading restores just that axis.
        _data.BallIngre = BallIngre - Singleton<PlayerManager>.
            Instance.ballUpgrade;
        _data.BallStartX = shootPoint.x;
        _data.multipleUsed = multiplyUsed;
    }

    public void LoadUserdata(UserData _data)
    {
        shootPoint.x = _data.BallStartX;
        realshootPoint.x = _data.BallStartX;
        // A restored multiplyUsed is picked up by GameStart1, which reapplies a factor of 2.
        multiplyUsed = _data.multipleUsed;
    }
}
