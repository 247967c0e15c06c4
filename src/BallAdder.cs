using UnityEngine;
using System.Collections;

public class BallAdder : MonoBehaviour
{
    public int id;

    public int mapX;
    public int mapY;

    public int feed;

    public GameObject effectSample;

    bool moving;

    bool collected;

    float blockSpeed = 300.0f;

    // Use this for initialization
    void Start ()
    {
    }

    private void OnEnable()
    {
        collected = false;
    }

    // Update is called once per frame
    void Update ()
    {
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        moving = false;
    }

    public void MoveDown()
    {
        // Unlike MovePos, this interrupts a running move. The new coroutine heads for the next row
        // from wherever the pickup stopped.
        if (moving)
        {
            StopAllCoroutines();
            moving = false;
        }

        mapY++;

        // Reaching the end line collects the pickup instead of moving it.
        if (mapY >= GlobalDefines.g_EndLine)
        {
            PlayerGetAdder();
            return; // 도착했다면 이동처리 하지 말아라
        }

        moving = true;
        StartCoroutine(SmoothMoveRoutine());
    }

    // 플레이어가 블럭에 도달했다면 블럭 추가 처리
    private void PlayerGetAdder()
    {
        // Deactivating the object triggers OnDisable, which stops any move coroutine and clears
        // moving. OnEnable clears collected, so the pickup can be reused.
        Singleton<BallManager>.Instance.BallIngre++;

        GameObject temp = Instantiate(effectSample);
        temp.transform.parent = transform.parent;
        temp.transform.localScale = new Vector3(10, 10, 1);
        temp.transform.localPosition = transform.localPosition;
        temp.name = "plusBallMessage";

        temp.SetActive(true);
        gameObject.SetActive(false);

        collected = true;
    }

    public void MovePos(int _xPos, int _yPos)
    {
        // Requests made while a move is running are dropped, not queued.
        if (moving)
            return;

        mapX += _xPos;
        mapY += _yPos;

        if (mapY >= GlobalDefines.g_EndLine)
        {
            PlayerGetAdder();
            return; // 도착했다면 이동처리 하지 말아라
        }

        moving = true;
        StartCoroutine(SmoothMoveRoutine());
    }

    IEnumerator SmoothMoveRoutine()
    {
        Vector3 goal = new Vector3(GlobalDefines.g_BlockStartX + mapX * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + mapY * GlobalDefines.g_BlockTermY);
        Vector3 direct = goal - transform.localPosition;
        // For example, 150 units at 300 per second takes 0.5 s. The last frame can overshoot, so
        // the position is snapped afterwards.
        float rollTime = direct.magnitude / blockSpeed;
        while(rollTime > 0)
        {
            transform.localPosition += (direct.normalized * Time.deltaTime * blockSpeed);
            rollTime -= Time.deltaTime;
            yield return null;
        }

        // goal 은 언제나 항상 고정
        transform.localPosition = goal;
        moving = false;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // This stops several balls touching the pickup from adding more than one ball.
        if (collected)
            return;

        // 공로 판별
        if (col.gameObject.tag == "Ball")
        {
            UIPlaySound temp = GetComponent<UIPlaySound>();
            if (temp.enabled)
                temp.Play();

            PlayerGetAdder();
        }
    }
}
