/*
 * Holds one grid cell's field item. Init spawns the item from FieldItemManager.Samples and links
 * it back through holder, and MoveDown and MovePos change the cell and slide the object there with
 * a coroutine. An item that reaches g_EndLine is deactivated instead of moved, and item subclasses
 * set used when triggered.
 */
using UnityEngine;
using System.Collections;

public class ItemHolder : MonoBehaviour
{

	[System.NonSerialized]
	public FieldItem	coffee;
	[System.NonSerialized]
	public int			id;
	[System.NonSerialized]
	public int			mapX;
	[System.NonSerialized]
	public int			mapY;
	[System.NonSerialized]
	public bool			used;
	[System.NonSerialized]
	public int			kind;
	private bool		moving;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void MoveDown() {
		// MoveDown is ignored while a slide is running, whereas MovePos cancels the slide. A
		// second MoveDown during one slide therefore leaves mapY unchanged.
		if (moving) {
			return;
		}
		mapY ++;
		if (mapY >= GlobalDefines.g_EndLine) {
			this.gameObject.SetActive(false);
			return;
		}
		moving = true;
		StartCoroutine(SmoothMoveRoutine());
	}

	void OnDisable() {
		// Disabling stops the slide and clears moving, so a holder that is activated again can
		// still move.
		StopAllCoroutines();
		moving = false;
	}

	public void MovePos(int _xPos, int _yPos) {
		if (moving) {
			StopAllCoroutines();
			moving = false;
		}
		mapX += _xPos;
		mapY += _yPos;
		if (mapY >= GlobalDefines.g_EndLine) {
			this.gameObject.SetActive(false);
			return;
		}
		moving = true;
		StartCoroutine(SmoothMoveRoutine());
	}

	IEnumerator SmoothMoveRoutine() {
		
		Vector3 goal = new Vector3(GlobalDefines.g_BlockStartX + mapX * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + mapY * GlobalDefines.g_BlockTermY);
		Vector3 direct = goal - this.transform.localPosition;
		float rollTime = direct.magnitude / GlobalDefines.g_WaveSpeed;
		
		while (rollTime > 0.0f)
		{
			// The direction is recomputed from the current position each frame, so the object
			// keeps heading toward goal even if something else moves it.
			this.transform.localPosition += (goal - this.transform.localPosition).normalized * Time.deltaTime * GlobalDefines.g_WaveSpeed;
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
		var obj = Instantiate(FieldItemManager.Instance.Samples[_kind]) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.name = "Item_" + id;
		coffee = obj.GetComponent<FieldItem>();
		coffee.holder = this;
		mapX = _mapX;
		mapY = _mapY;
		kind = _kind;
		// used is cleared so that a recycled holder starts untriggered.
		used = false;
	}

}
