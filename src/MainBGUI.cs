/*
 * Loops background music that follows STD.I.OPTION_BGM, and on Start picks the next background in
 * rotation. An AudioSource on the same object is required; without one the component disables
 * itself. Switcher acts only when the option differs from the last state it saw. BGLotto advances
 * bgKind, loads the sprite and reads its "backsize" and "backcolor" entries. These choose between
 * a stretched animated layer and a camera background colour.
 */
using UnityEngine;

public class MainBGUI : MonoBehaviour
{
	public string[] BGname;

	public AF_SPRITE_ANI main;
	public AF_SPRITE_ANI nemo;
	public Camera cameraBG;

	AudioSource m_target = null;

	/// <summary>
	/// It starts true, matching a source that is already playing, so Switcher does nothing until
	/// the option becomes false.
	/// </summary>
	bool m_beforState = true;

	public UIWidget screenWidget;
	int bgtype;
	int graWidth;
	int graHeight;
	float scaleAdd = 0.2f;

	void Start()
	{
		m_target = GetComponent<AudioSource>();
		if (m_target == null)
		{
			enabled = false;
			return;
		}

		if (m_target.enabled)
		{
			m_target.Play();
			m_target.loop = true;
		}

		Switcher();

		BGLotto();
	}

	void Update()
	{
		Switcher();

		if(bgtype == 1)
		{
			nemo.transform.localScale = new Vector3( (float)screenWidget.width / graWidth,  (float)screenWidget.height / graHeight, 1) + new Vector3(1,1)*scaleAdd;
		}
	}

	void Switcher()
	{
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

	void BGLotto()
	{
		int nextNum = Singleton<PlayerManager>.Instance.bgKind;
		// Wraps the index: bgKind 2 with three names gives 0.
		nextNum = ++nextNum % BGname.Length;
		string bgName = BGname[nextNum] + ".spb";

		Singleton<PlayerManager>.Instance.bgKind = nextNum;

		main.SetSprite( bgName );
		string backInfo = string.Empty;
		backInfo = main.GetScript("backsize");
		if(string.IsNullOrEmpty(backInfo) == false)
		{
			bgtype = 1;
			graWidth = int.Parse(backInfo.Split(',')[0]);
			graHeight = int.Parse(backInfo.Split(',')[1]);

			nemo.gameObject.SetActive(true);
			nemo.SetSprite(bgName);
			nemo.SetAnimation("back");
			// Example: a 1280x720 widget and backsize "640,360" give scale 2,2, plus 0.2, so
			// 2.2,2.2.
			nemo.transform.localScale = new Vector3( (float)screenWidget.width / graWidth,  (float)screenWidget.height / graHeight, 1) + new Vector3(1,1)*scaleAdd;
        }
		else
		{
			nemo.gameObject.SetActive(false);
		}

		backInfo = main.GetScript("backcolor");
		if(string.IsNullOrEmpty(backInfo) == false)
		{
			// When both entries exist, bgtype ends at 2 and Update stops rescaling nemo.
			bgtype = 2;
			int R = int.Parse(backInfo.Split(',')[0]);
			int G = int.Parse(backInfo.Split(',')[1]);
			int B = int.Parse(backInfo.Split(',')[2]);
			// Converts 0–255 channels to 0–1.
			Color InGamecolor = new Color((float)R / 255, (float)G / 255, (float)B / 255);
			cameraBG.backgroundColor = InGamecolor;
		}
	}
}
