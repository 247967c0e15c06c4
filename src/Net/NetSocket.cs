using UnityEngine;

/// <summary>
/// Receiver of the server's replies and pushes: Net_ST calls Event on the sender of a request.
/// </summary>
public interface MonoBehaviour_Event
{
	void Event(MSG_TYPE _msg_type, MSG_paser _msg);
}

/// <summary>
/// A sender that is no component: used where a reply is only awaited with Receive_Coroutine.
/// </summary>
public class ScriptNet : MonoBehaviour_Event
{
	public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
	{
	}
}

/// <summary>
/// Component on GameObject "GUI_Mgr" (STM looks it up there). Each frame it hands the replies that
/// Net_ST's connection received out on the main thread.
/// </summary>
public class NetSocket : MonoBehaviour
{
	void Update()
	{
		Net_ST.I.Pump();
	}
}
