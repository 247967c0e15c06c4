using UnityEngine;

/// <summary>
/// Waits the given seconds of unscaled time, whatever Time.timeScale is.
/// </summary>
public class WaitForUnscaledSeconds : CustomYieldInstruction
{
	float m_endTime;

	public WaitForUnscaledSeconds(float _seconds)
	{
		m_endTime = Time.unscaledTime + _seconds;
	}

	public override bool keepWaiting
	{
		get { return Time.unscaledTime < m_endTime; }
	}
}
