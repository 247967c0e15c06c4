using UnityEngine;

public class BGCollecter : MonoBehaviour
{
    public Sprite[] bgs;

    public SpriteRenderer paper;
    private AudioSource m_target;
    public Camera ingameCam;
    public UIWidget screenWidget;
    [SerializeField]
    public float bgscale =0 ;

    private bool scaleOnce = false;
    // 이전 상태값을 이용하여 보이능ㄴ지 띄우는지 멈추는지 판단
    private bool m_beforState = true;

    // Use this for initialization
    void Start()
    {
        m_target = GetComponent<AudioSource>();

        if (m_target == null)
        {
            enabled = false;
            return;
        }

        // Music starts only if the AudioSource component is enabled.
        if (m_target.enabled)
        {
            m_target.Play();
            m_target.loop = true;
        }

        // m_beforState starts true, so a disabled BGM option is applied here on the first frame.
        Switcher();

        // A negative bgKind means no background yet; −1 becomes index 0.
        if (Singleton<PlayerManager>.Instance.bgKind < 0)
            BGLotto();

        paper.sprite = bgs[Singleton<PlayerManager>.Instance.bgKind];
    }

    void Update()
    {
        Switcher();

        // 세로가 1280이하면 작아진다는것이기 때문에 그걸 ㅂ과ㅕㄴ하기 위해 사이즈를 변경함.
        if (screenWidget.width == 720 && bgscale != screenWidget.height/ 1280f && scaleOnce == false)
        {

            if (screenWidget.width == 720 && screenWidget.height > 1280)
                bgscale = screenWidget.height / 1280.0f;
            else
                bgscale = 1.0f;

            ingameCam.orthographicSize = bgscale * 5;
            paper.transform.localScale = new Vector3(paper.transform.localScale.x * bgscale, paper.transform.localScale.y * bgscale, 1);

            scaleOnce = true;
        }

        if(bgscale == 0)
        {
            bgscale = 1f;
        }
    }

    void Switcher()
    {
        // 옵션 값과 이전 값이 같다면 스위칭 할 필요가 없으므로 바로 리턴
        if (STD.I.OPTION_BGM == m_beforState)
            return;

        m_beforState = STD.I.OPTION_BGM;

        // The source is enabled or disabled first: a disabled source can't play.
        m_target.enabled = m_beforState;

        if (m_target.enabled)
        {
            m_target.Play();
            m_target.loop = true;
        }
        else
        {
            m_target.Stop();
        }
    }

    public void BGLotto()
    {
        int temp = Singleton<PlayerManager>.Instance.bgKind;

        // Cycles backgrounds; with 3 sprites, index 2 wraps to 0.
        temp = (temp + 1) % bgs.Length;

        paper.sprite = bgs[temp];

        Singleton<PlayerManager>.Instance.bgKind = temp;
    }
}
