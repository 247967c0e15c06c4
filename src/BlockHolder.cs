/*
 * Holds one grid cell's block. Init spawns the visible Block from BlockManager's samples, and
 * Glood stores the hit count shown on the TextMesh. MoveDown and MovePos change mapX and mapY and
 * then slide the object to the matching grid position with a coroutine. The child Block reads
 * Glood for its color and calls AddGlood and BlockBoom when hit, while Update walks the label one
 * step per frame toward the real value.
 */
using UnityEngine;
using System.Collections;

public class BlockHolder : MonoBehaviour
{
	[System.NonSerialized]
	public Block	coffee;
	[System.NonSerialized]
	public int		id		= 0;
	[System.NonSerialized]
	public int		mapX	= 0;
	[System.NonSerialized]
	public int		mapY	= 0;
	[System.NonSerialized]
	private int		glood	= 0;
	private int		showGlood;
	public TextMesh	gloodLabel;
	[System.NonSerialized]
	public int		kind	= 0;
	private bool	moving;

	public int Glood {
		get {
			return glood;
		}
		set {
			// Assigning Glood updates the label at once and recomputes the block color. AddGlood
			// changes the raw value without doing either, so the label catches up through Update.
			glood = value;
			if (gloodLabel != null) {
				showGlood = glood;
				gloodLabel.text = showGlood.ToString();
			}
			if (coffee != null) {
				coffee.InitGloodColor();
			}
		}
	}

	void Start () {
		if (gloodLabel != null) {
			MeshRenderer mesh = gloodLabel.GetComponent<MeshRenderer>();
			mesh.sortingLayerName = "Default";
			mesh.sortingOrder = 10;
		}
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	// Update is called once per frame
	void Update ()
	{

		// The label moves by one per frame, so a drop of 10 takes 10 frames to show.
		if (showGlood != glood) {
			if (showGlood > glood) {
				showGlood --;
			}
			if (showGlood < glood) {
				showGlood ++;
			}
			gloodLabel.text = showGlood.ToString();
		}

	}

	public void AddGlood(int _glood) {
		// Snapping showGlood first makes the countdown start from the last real value instead of a
		// partly animated one.
		if (showGlood != glood) {
			showGlood = glood;
		}
		glood += _glood;
	}

	public void MoveDown() {
		// A new move cancels a slide still in progress. The new goal comes from the updated map
		// coordinates, so the slide restarts from wherever the object currently is.
		if (moving) {
			StopAllCoroutines();
			moving = false;
		}
		mapY ++;
		// Reaching g_EndLine ends the game through BallManager, but the slide still starts.
		if (mapY >= GlobalDefines.g_EndLine) {
			BallManager.Instance.GameOver();
		}
		moving = true;
		StartCoroutine(SmoothMoveRoutine());
	}

	public void MovePos(int _xPos, int _yPos) {
		if (moving) {
			StopAllCoroutines();
			moving = false;
		}
		mapX += _xPos;
		mapY += _yPos;
		if (mapY >= GlobalDefines.g_EndLine) {
			BallManager.Instance.GameOver();
		}
		moving = true;
		StartCoroutine(SmoothMoveRoutine());
	}

	public void BlockBoom() {
		BlockManager.Instance.MakeNewBoom(this);
		transform.gameObject.SetActive(false);
        BlockManager.Instance.AllClearCheck();
	}

	IEnumerator SmoothMoveRoutine() {

		// The goal is g_BlockStart plus map index times g_BlockTerm on each axis; for example,
		// mapX 2 lands at g_BlockStartX + 2 * g_BlockTermX. Travel time is distance over
		// g_WaveSpeed, and the final snap to goal removes any overshoot.
		Vector3 goal = new Vector3(GlobalDefines.g_BlockStartX + mapX * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + mapY * GlobalDefines.g_BlockTermY);
		Vector3 direct = goal - this.transform.localPosition;
		float rollTime = direct.magnitude / GlobalDefines.g_WaveSpeed;

		while (rollTime > 0.0f)
		{
			this.transform.localPosition += direct.normalized * Time.deltaTime * GlobalDefines.g_WaveSpeed;
			rollTime -= Time.deltaTime;
			yield return null;
		}
		this.transform.localPosition = goal;
		moving = false;
	}

	public void Init(int _kind, int _mapX, int _mapY) {
		if (coffee != null) {
			Destroy(coffee.gameObject);
		}

		GameObject obj;
		// Kinds 2 to 5 reuse the kind-1 sample. TriBlock.Init reads kind to choose the rotation,
		// so kind must be set before coffee.Init is called below.
		if (2 <= _kind && _kind <= 5) {
			obj = Instantiate(BlockManager.Instance.blockSamples[1]) as GameObject;
		}
		else {
			obj = Instantiate(BlockManager.Instance.blockSamples[_kind]) as GameObject;
		}
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.name = "Block_" + id;
		mapX = _mapX;
		mapY = _mapY;
		kind = _kind;
		coffee = obj.GetComponent<Block>();
		gloodLabel.anchor = TextAnchor.MiddleCenter;
		coffee.Init(this);
	}

}
