/*
 * A triangular block in one of four rotations. Init picks the rotation from the holder's kind,
 * writes it back into kind, and sets the matching sprite, shadow, label placement and flash
 * offset. OnDisable undoes the rotation and the label offset so the object can be reused.
 */
using UnityEngine;

public class TriBlock : Block
{
	private int angleRand;

	void OnDisable() {
		transform.localEulerAngles = new Vector3(0, 0);
		holder.gloodLabel.transform.localPosition = new Vector3(0, 0);
	}

	public override void Init(BlockHolder _holder)
	{
		base.Init (_holder);
        // Kind 1 means a random rotation: a value 0..3 is drawn and kind becomes 2..5, so later
        // reads of kind give the same rotation. Kinds 2..5 map back to rotations 0..3.
        if (_holder.kind == 1)
        {
            angleRand = Random.Range(0, 4);
            InitByAngle(angleRand);
            _holder.kind += angleRand + 1;
        }
        else
        {
            angleRand = _holder.kind - 2;
            InitByAngle(angleRand);
        }
        // angleRand also indexes triSprite and triShadow, so both arrays need at least four
        // entries.
        ownSprite.sprite = Singleton<BlockManager>.Instance.triSprite[angleRand];
        ownShadow.sprite = Singleton<BlockManager>.Instance.triShadow[angleRand];
	}

	private void InitByAngle(int _angle) {
        // Each case turns the block in 90-degree steps, moves the count label off center and
        // anchors it on the side where it sits, and nudges the flash overlay.
        switch (_angle)
        {
            case 0:
                holder.gloodLabel.transform.localPosition = new Vector3(-0.46f, -0.18f);
                holder.gloodLabel.anchor = TextAnchor.MiddleLeft;
                whiteBail.transform.localPosition = new Vector3(0,0);
                break;
            case 1:
                transform.localEulerAngles = new Vector3(0, 0, 90);
                holder.gloodLabel.transform.localPosition = new Vector3(0.42f, -0.18f);
                holder.gloodLabel.anchor = TextAnchor.MiddleRight;
                whiteBail.transform.localPosition = new Vector3(0.008f, 0.01f);
                break;
            case 2:
                transform.localEulerAngles = new Vector3(0, 0, 180);
                holder.gloodLabel.transform.localPosition = new Vector3(0.42f, 0.28f);
                holder.gloodLabel.anchor = TextAnchor.MiddleRight;
                whiteBail.transform.localPosition = new Vector3(0.034f, -0.026f);
                break;
            case 3:
                transform.localEulerAngles = new Vector3(0, 0, 270);
                holder.gloodLabel.transform.localPosition = new Vector3(-0.46f, 0.28f);
                holder.gloodLabel.anchor = TextAnchor.MiddleLeft;
                whiteBail.transform.localPosition = new Vector3(0.01f, -0.029f);
                break;
            default:
                break;
        }
    }
}
