using UnityEngine;

public class FastButton : MonoBehaviour {

	public UISprite childIcon;			// 하위에 있는 아이콘 변경
	public string[] icons;				// 아이콘을 순서대로 올려줄것

	// 예시: 2.0, 4.0, off를 할 경우 icons = {"2", "4", "off"}; 식으로 하나씩 정확히 맞춰줄 것

	int nowToggle;

	void Start ()
	{
		// Start shows the next speed after the current one, with the value wrapping back to 1;
		// Update replaces it with the current speed on the first frame if the two differ.
		nowToggle = Singleton<BallManager>.Instance.fastMove % icons.Length + 1;
		
		childIcon.spriteName = icons[nowToggle-1];	// icons[nowToggle]에 있는 이름으로 하위 아이콘의 스프라이트 이름을 바꿔준다
	}

	void Update()
	{
		int nowSpeed = Singleton<BallManager>.Instance.fastMove;
		if(nowSpeed != nowToggle)
		{
			// fastMove is 1-based, so speed 1 uses icons[0]; it must stay within 1..icons.Length.
			childIcon.spriteName = icons[nowSpeed-1];	// 변경 시켜준다
			nowToggle = nowSpeed;								// 다음을 위해잊지 않고 nowToggle을 초기화 해준다
		}
	}

	public void DoYourJob()
	{
		// Moves to the next speed and wraps: with three icons 1→2, 2→3, 3→1.
		nowToggle = Singleton<BallManager>.Instance.fastMove % icons.Length + 1;

		childIcon.spriteName = icons[nowToggle-1];			// icons[nowToggle]에 있는 이름으로 하위 아이콘의 스프라이트 이름을 바꿔준다

		Singleton<BallManager>.Instance.fastMove = nowToggle;
	}
}
