/*
 * Copies the scene references and settings set in the Unity inspector into the BallManager
 * singleton when the scene starts, so that BallManager can create balls, update the ingredient
 * label and show the shooting arrow without holding scene references of its own.
 */
using UnityEngine;

public class BallSupport : MonoBehaviour
{
    public GameObject ballSample = null;
    public GameObject copyballSample = null;
    public GameObject bounceballSample = null;
    public GameObject bcballSample = null;

    public Transform ballParent = null;
    public TextMesh IngreLabel = null;
    public GameObject ShootArrow = null;
    public ArrowLiner ArrowMaker = null;

    public bool Catapult = false;
    public int startIngre = 1;
    public GameObject continuePopup;

    public bool inited = false;

    public BGCollecter BackGround = null;
    public GameObject TutoStick = null;

    // Use this for initialization
    void Start()
    {
        BallManager.Instance.ballSample = ballSample;
        BallManager.Instance.copyballSample = copyballSample;
        BallManager.Instance.bounceballSample = bounceballSample;
        BallManager.Instance.bcballSample = bcballSample;

        BallManager.Instance.ballParent = ballParent;
        BallManager.Instance.IngreLabel = IngreLabel;
        BallManager.Instance.ShootArrow = ShootArrow;
        BallManager.Instance.ArrowMaker = ArrowMaker;
        BallManager.Instance.Catapult = Catapult;
        BallManager.Instance.startIngre = startIngre;
        BallManager.Instance.continuePopup = continuePopup;
        BallManager.Instance.BackGround = BackGround;
        BallManager.Instance.TutoStick = TutoStick;

        // Set only after every field has been copied, so other code can poll this flag to know
        // BallManager's references are in place.
        inited = true;
    }
}
