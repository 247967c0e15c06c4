using UnityEngine;

public class ArrowLiner : MonoBehaviour
{
    public GameObject CapSample;
    public GameObject BallSample;

    GameObject cap;

    // 자석하는 위치
    float goal;

    // 고정됐는지 체크
    bool anchored;

    int dotGap = 2;
    public ObjectParade mainLine;
    public ObjectParade subLine;
    float subLineLength = 2.16f;
    bool subLineInited;
    // Use this for initialization
    void Start()
    {
    }

    // 위치와 벡터 값을 받아 라인 생성
    public void MakeLine(Vector2 _origin, Vector2 _direction)
    {
        if(cap != null)
        {
            cap.SetActive(false);
        }
        // The cast runs from this object's position opposite to _direction, up to 1800 units, and
        // only against the Wall layer. The radius grows with g_BallScale.
        RaycastHit2D hit = Physics2D.CircleCast(new Vector2(transform.position.x, transform.position.y), 0.002f* GlobalDefines.g_BallScale, -_direction, 1800, 1 << LayerMask.NameToLayer("Wall"));

        // With no wall hit, the cap stays hidden and both lines keep their previous state.
        if (hit.transform == null)
           return;

        // All local offsets use the distance to the wall; cap and sub line sit at (0, goal).
        goal = hit.distance;

        mainLine.Init(goal, dotGap, 0);
        anchored = false;

        // The cap is created once and then reused, so the scale is set only here.
        if (cap == null)
        {
            GameObject temp = Instantiate(CapSample);
            temp.transform.parent = transform;
            temp.transform.localPosition = new Vector3(0, goal);
            // Both axes scale to g_BallScale / 128, e.g. 64 gives 0.5.
            temp.transform.localScale = new Vector3(GlobalDefines.g_BallScale / 100f * 100f / 128f, GlobalDefines.g_BallScale / 100f * 100f / 128f);

            temp.name = "Cap";
            cap = temp;
        }
        else
        {
            cap.gameObject.SetActive(true);
            cap.transform.localPosition = new Vector3(0, goal);
        }
        ///////// SUB LINE CALCULATING SECTION ////////

        SubLineRotate(hit, (Vector3)_direction);
    }

    void SubLineRotate(RaycastHit2D _hit, Vector3 _direction)
    {
        subLine.AnchorLine(false); // Update 내 조작을 방지하기 위함
        subLine.transform.localPosition = new Vector3(0, goal);
        // The sub line's length is set only on the first call; later calls only move and rotate
        // it.
        if (!subLineInited)
        {
            subLineInited = true;
            subLine.Init(subLineLength, 0, 0.3f);
        }

        // 벽의 경우 (꼬은 쌍,일반 사각형 두가지 판정에 사용)
        if (_hit.normal == Vector2.left || _hit.normal == Vector2.right || _hit.normal == Vector2.down)
        {
            // 서브라인 기본 각도 계산 (수직을 기준으로 한쪽만을 고려)
            float subAngle = Vector3.Angle(_direction, Vector3.down);

            // For side walls the bounce turns the line by twice its tilt from straight down, e.g.
            // 20° becomes 40°. The wall side sets the sign.
            if (_hit.normal == Vector2.left)
            {
                subAngle *= 2;
            }
            else if (_hit.normal == Vector2.right)
            {
                subAngle *= -2;
            }
            else if (_hit.normal == Vector2.down)
            {
                // Ceiling case, e.g. subAngle 150° with x > 0 gives 180 − 300 = −120°.
                if (_direction.x > 0)
                {
                    subAngle = 180 - (subAngle * 2);
                }
                else
                {
                    subAngle = -180 + (subAngle * 2);
                }
            }
            subLine.transform.localEulerAngles = new Vector3(0, 0, subAngle);
        }
        else
        {
            // r mirrors the travel direction a about the normal: r = a − 2(a·n)/(n·n)·n. The cast
            // travels along −_direction, which is a.
            Vector3 a = -_direction.normalized; // 입사각 벡터 (a)
            float ab = _hit.normal.x * -a.x + _hit.normal.y * -a.y; // (a) 내적 (b) = (ab)
            float bb = _hit.normal.x * _hit.normal.x + _hit.normal.y * _hit.normal.y; // (b) 내적 (b) = (bb)
            Vector3 r = 2 * ab / bb * new Vector3(_hit.normal.x, _hit.normal.y, 0) + a; // 반사각 벡터 r

            float angle = 0; // 벡터 a 의 회전 각

            Quaternion q = new Quaternion(); // 회전 쿼터니언
            bool leftSide = false; // 꼬은 쌍의 방향성 존재 체크 플래그

            // Rotating by the angle that makes a point up leaves only the sign of r.x. That sign
            // tells which side the bounce leaves on.
            if (a.x < 0)
            {
                angle = -Vector3.Angle(a, Vector3.up);
                q = Quaternion.Euler(0, 0, angle);

                Vector3 temp2 = (q * r); // 결과 백터값. x 값만 보고 좌우 판단 (기준 : Vector3.up)
                Vector3 temp3 = (q * a);

                if (temp2.x < 0)
                {
                    leftSide = true;
                }
                Debug.Log(string.Empty + r + " / case 1 /" + ((leftSide) ? "leftSide" : "rightSide") );

            }
            else
            {
                angle = Vector3.Angle(a, Vector3.up); // 결과 벡터의 방향이 이미 여기서 결정됨 (2자리)
                q = Quaternion.Euler(0, 0, angle);

                Vector3 temp = (q * r); // 결과 백터값. x 값만 보고 좌우 판단 (기준 : Vector3.up)
                Vector3 temp1 = (q * a);

                if (temp.x < 0) // 회전해서 x값이 (-) 면, 왼쪽에 바라보고 있는 것
                {
                    leftSide = true;
                }
                Debug.Log(string.Empty + r + " / case 2 /" + ((leftSide) ? "leftSide" : "rightSide"));

            }

            // Vector3.Angle is unsigned (0–180), so leftSide supplies the rotation's sign.
            float subAngle = Vector3.Angle(r, a); // 결과 (외적값 - 절대값)

            if(leftSide)
            {
                subLine.transform.localEulerAngles = new Vector3(0, 0, subAngle);
            }
            else
            {
                subLine.transform.localEulerAngles = new Vector3(0, 0, -subAngle);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Spawns a ball 0.1 below the given transform, pushed with force 20 along the drag. Catapult
    /// reverses the drag direction.
    /// </summary>
    void TempBallCreate(Transform parent)
    {
        GameObject temp = Instantiate(BallSample);
        temp.transform.parent = transform;
        temp.transform.localPosition = (parent.transform.localPosition - new Vector3(0, 0.1f));
        temp.transform.localScale = new Vector3(1, 1);
        temp.GetComponent<Broker>().ownBody.AddForce(((Singleton<BallManager>.Instance.Catapult) ? Singleton<BallManager>.Instance.mouseStart - Singleton<BallManager>.Instance.mouseEnd : Singleton<BallManager>.Instance.mouseEnd - Singleton<BallManager>.Instance.mouseStart).normalized * 20);
    }

    public void AnchorLine()
    {
        mainLine.AnchorLine(true);
        subLine.AnchorLine(true);
    }
}
