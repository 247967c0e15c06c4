using System;
using UnityEngine;

/// <summary>
/// Flying reward icon (prefab FlyItem): the icon moves from the start to the end position (world
/// space) over m_duration seconds of unscaled time, then the end delegate runs and the whole
/// object is destroyed.
/// </summary>
public class ScriptFlyItem : MonoBehaviour
{
	public GameObject m_icon;

	public float m_duration = 0.5f;

	private Vector3 m_pos_start;

	private Vector3 m_pos_end;

	private EventDelegate m_end_ED;

	private float m_time;

	private bool m_flying;

	/// <summary>
	/// _sender and _item_id are not read; _end_ED may be null.
	/// </summary>
	public void init_fly(MonoBehaviour _sender, Vector3 _pos_start, Vector3 _pos_end, string _item_id, EventDelegate _end_ED)
	{
		this.m_pos_start = _pos_start;
		this.m_pos_end = _pos_end;
		this.m_end_ED = _end_ED;
		this.m_time = 0f;
		this.m_flying = true;
		this.m_icon.transform.position = _pos_start;
	}

	private void Update()
	{
		if (!this.m_flying)
		{
			return;
		}
		this.m_time += Time.unscaledDeltaTime;
		float rate = (this.m_time >= this.m_duration) ? 1f : (this.m_time / this.m_duration);
		this.m_icon.transform.position = this.m_pos_start + (this.m_pos_end - this.m_pos_start) * rate;
		if (rate < 1f)
		{
			return;
		}
		this.m_flying = false;
		if (this.m_end_ED != null)
		{
			this.m_end_ED.Execute();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
