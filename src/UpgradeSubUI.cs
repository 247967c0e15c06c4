/*
 * Shows the Infos panels one at a time as a paged guide, with nowStep as the shared index that
 * each method sets before toggling panels. Enabling restarts at panel 0, and back or finishing
 * deactivates the object.
 */
using UnityEngine;

public class UpgradeSubUI : MonoBehaviour {

	public GameObject[] Infos;
	int nowStep = 0;

	public void Update ()
	{
		if ( STM.I.Is_PRESS_BACK(this) ) 
			Close ();
	}
	void OnEnable(){
		nowStep = 0;
		for (int i =0; i< Infos.Length; ++i) {
			Infos[i].SetActive(i==nowStep);
		}
	}

	public void ClickOneTime(){
		// Unlike ClickRight, stepping past the end closes instead of wrapping: with four panels, a
		// click from index 3 gives 4 and closes.
		nowStep++;
		if (nowStep >= Infos.Length) {
			Close ();
		} else {
			for (int i =0; i< Infos.Length; ++i) {
				Infos[i].SetActive(i==nowStep);
			}
		}
	}

	public void ClickLeft(){
		nowStep--;
		if (nowStep < 0) {
			// Wraps backwards, so with four panels, left from 0 shows 3.
			nowStep = Infos.Length-1;
		}
		for (int i =0; i< Infos.Length; ++i) {
			Infos[i].SetActive(i==nowStep);
		}
	}

	public void ClickRight(){
		nowStep++;
		if (nowStep >= Infos.Length) {
			nowStep = 0;
		}
		for (int i =0; i< Infos.Length; ++i) {
			Infos[i].SetActive(i==nowStep);
		}
	}

	public void Click1(){
		// Assumes at least four panels and syncs nowStep so the arrows continue from here.
		Infos[0].SetActive(true);
		Infos[1].SetActive(false);
		Infos[2].SetActive(false);
		Infos[3].SetActive(false);
		nowStep = 0;
	}
	public void Click2(){
		Infos[0].SetActive(false);
		Infos[1].SetActive(true);
		Infos[2].SetActive(false);
		Infos[3].SetActive(false);
		nowStep = 1;
	}
	public void Click3(){
		Infos[0].SetActive(false);
		Infos[1].SetActive(false);
		Infos[2].SetActive(true);
		Infos[3].SetActive(false);
		nowStep = 2;
	}
	public void Click4(){
		Infos[0].SetActive(false);
		Infos[1].SetActive(false);
		Infos[2].SetActive(false);
		Infos[3].SetActive(true);
		nowStep = 3;
	}

	public void Close(){
		// Reopening runs OnEnable, which resets to the first panel.
		gameObject.SetActive (false);
	}
}
