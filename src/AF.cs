using UnityEngine;

/// <summary>
/// Keeper of the "AF" sprite-animation resources (.spb files). The .spb art is not in the
/// project, so nothing is loaded and there is nothing to free.
/// </summary>
public class AF_STM
{
	static AF_STM instance = new AF_STM();

	public static AF_STM I
	{
		get { return instance; }
	}

	public void Resource_Clear()
	{
	}
}

/// <summary>
/// Sprite-animation component over a .spb file (backgrounds, the menu's reward boxes). The .spb
/// files are not in the project: the sprite shows blank, GetScript finds no entry (""), and the
/// animation id is the inspector value m_animationID until SetAnimation changes it. An animation
/// named by its number ("40009") gets that id; a named one ("back") has no id without its .spb
/// file and gets 0.
/// </summary>
public class AF_SPRITE_ANI : MonoBehaviour
{
	public string m_spriteFile;
	public string m_animationName;
	public int m_animationID;

	public void SetSprite(string _spriteFile)
	{
		m_spriteFile = _spriteFile;
	}

	public void SetAnimation(string _name)
	{
		m_animationName = _name;
		int id;
		m_animationID = int.TryParse(_name, out id) ? id : 0;
	}

	public string GetScript(string _key)
	{
		return string.Empty;
	}

	public int GetAnimationID()
	{
		return m_animationID;
	}
}
