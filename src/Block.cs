/*
 * Drives one block's look and hit response. Update eases the sprite scale back to 1 after a hit
 * bump, fades the white flash and counts down the sound cooldown. It also shifts the sprite color
 * toward white according to the holder's remaining count relative to the stage. CollapseSelf is
 * the hit path from ball collisions: it subtracts power from the owning BlockHolder, rings a bell
 * chosen from the remaining share and calls BlockBoom at zero. Init must supply the holder before
 * Update runs, because several steps read holder.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
	[System.NonSerialized]
	public int		id		= 0;
	[System.NonSerialized]
	public int		mapX	= 0;
	[System.NonSerialized]
	public int		mapY	= 0;

	public SpriteRenderer	whiteBail;
	public SpriteRenderer	ownSprite;
	public SpriteRenderer	ownShadow;
	[System.NonSerialized]
	public BlockHolder		holder;

	private Color	whiteMagino = new Color(0.9f, 0.9f, 0.9f);
	private float	soundTimer = 0.0f;
	private int		spriteType;
	private float	bloomScale = 0.2f;
	private float	spriteBright;
	private int		soundType;

	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ownSprite.transform.localScale.x < 1.0f) {
			// Dividing by Time.timeScale cancels the scaling in deltaTime, so the bump animates at
			// real-time speed even when the game runs slowed or sped up.
			ownSprite.transform.localScale += new Vector3(1.0f, 1.0f, 0.0f) * Time.deltaTime * bloomScale * 32 / Time.timeScale;
			if (ownSprite.transform.localScale.x > 1.0f) {
				ownSprite.transform.localScale = Vector3.one;
			}
		}
		else if (ownSprite.transform.localScale.x > 1.0f) {
			ownSprite.transform.localScale -= new Vector3(1.0f, 1.0f, 0.0f) * Time.deltaTime * bloomScale * 32 / Time.timeScale;
			if (ownSprite.transform.localScale.x < 1.0f) {
				ownSprite.transform.localScale = Vector3.one;
			}
		}
		if (whiteBail != null) {
			if (whiteBail.color.a > 0.0f) {
				whiteBail.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f) * Time.deltaTime * 5.0f / Time.timeScale;
			}
		}
		if (soundTimer > 0.0f) {
			soundTimer -= Time.deltaTime;
			if (soundTimer < 0.0f) {
				soundTimer = 0.0f;
			}
		}
        // spriteBright is the holder's count divided by the stage number, refreshed only while the
        // color index is valid. For example, count 3 at stage 6 gives 0.5.
        if (0 <= spriteType && spriteType < BlockManager.Instance.stepColor.Length && (float)holder.Glood / (int)Singleton<BlockManager>.Instance.stage != spriteBright) {
			spriteBright = (float)holder.Glood / (int)BlockManager.Instance.stage;
		}
		// Below 1, the color moves each frame toward stepColor minus 80% of its gap to
		// whiteMagino, scaled by (1 - spriteBright). At spriteBright 0.5 the target sits 40% of
		// the way toward whiteMagino; at 1 or more the color is left unchanged.
		if (spriteBright < 1.0f) {
			Color gap = Singleton<BlockManager>.Instance.stepColor[spriteType] - whiteMagino;
			gap *= 0.8f;
			ownSprite.color += (Singleton<BlockManager>.Instance.stepColor[spriteType] - gap * (1.0f - spriteBright) - ownSprite.color) * Time.deltaTime;
		}
	}

	void OnDisable() {
	}

	public void InitGloodColor() {
        // Counts above the stage use index g_BlockColorType, at most the last stepColor.
        if (holder.Glood > (int)Singleton<BlockManager>.Instance.stage) {
			spriteType = Mathf.Clamp(GlobalDefines.g_BlockColorType, 0, Singleton<BlockManager>.Instance.stepColor.Length - 1);
		}
		else {
			// Otherwise the index cycles with the count. For example, with g_BlockColorType of 4,
			// counts 1, 2, 3 and 4 give indexes 1, 2, 3 and 0.
			spriteType = holder.Glood % GlobalDefines.g_BlockColorType;
		}
		SetGloodColor(spriteType);
	}

	public virtual void SetGloodColor(int _colorType) {
        // Clamping keeps any requested type inside the stepColor array.
        int index = Mathf.Clamp(_colorType, 0, Singleton<BlockManager>.Instance.stepColor.Length - 1);
        ownSprite.color = Singleton<BlockManager>.Instance.stepColor[index];
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Ball") {
			var broker = col.transform.GetComponent<Broker>();
			// Resetting the ball's stopTimer on every block hit stops Broker.Update from flagging
			// a ball that is still hitting blocks as stopped.
			CollapseSelf(broker.power);
			broker.stopTimer = 0.0f;
		}
	}

	public void CollapseSelf(int _power) {
		holder.AddGlood(-_power);


		// A hit sets the scale to 1 + bloomScale so that Update shrinks it back. A sprite still
		// below full size is snapped to 1 instead.
		if (ownSprite.transform.localScale.x >= 1.0f) {
			ownSprite.transform.localScale = new Vector3(1.0f + bloomScale, 1.0f + bloomScale, 1.0f);
		}
		else if (ownSprite.transform.localScale.x < 1.0f) {
			ownSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		whiteBail.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
		// Bells are rate-limited by g_CollapseSoundTimeTerm. The tone is ceil(count / stage *
		// g_BlockColorType) clamped to 1..8 and passed as 0..7. For example, count 3, stage 6 and
		// 4 color types give ceil(2) = 2, so bell 1 rings.
		if (soundTimer <= 0.0f) {
			soundTimer = GlobalDefines.g_CollapseSoundTimeTerm;
			soundType = Mathf.CeilToInt((float)holder.Glood / (int)BlockManager.Instance.stage * GlobalDefines.g_BlockColorType);
			soundType = Mathf.Clamp(soundType, 1, 8);
			BlockManager.Instance.RingBell(soundType	- 1);
		}
		if (holder.Glood <= 0) {
			// The flash is cleared before the holder hides itself, so it does not linger.
			whiteBail.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			holder.BlockBoom();
		}
	}

	public virtual void Init(BlockHolder _holder) {
		holder = _holder;
	}
}
