using UnityEngine;

/// <summary>
/// Greys out and disables the item, upgrade and return buttons according to BallManager's
/// gameState, reapplying the layout only when that state changes.
/// </summary>
public class ButtonUI : MonoBehaviour
{
    public UISprite ItemButton;
    public UISprite UpgradeButton;
    public UISprite ReturnButton;
    public UISprite FastButton;

    /// <summary>
    /// Starts at -10 so the first Update sees a change unless gameState is also -10.
    /// </summary>
    private int pastState = -10;

    private Color grayColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);

    // Update is called once per frame
    void Update()
    {
        if (pastState == Singleton<BallManager>.Instance.gameState)
            return;

        pastState = Singleton<BallManager>.Instance.gameState;

        // States other than 0 and 2 leave the buttons as they were, and FastButton is never
        // touched here.
        if (Singleton<BallManager>.Instance.gameState == 0)
        {
            ButtonSetActive(ItemButton, true);
            ButtonSetActive(UpgradeButton, true);
            ButtonSetActive(ReturnButton, false);
        }
        else if (Singleton<BallManager>.Instance.gameState == 2)
        {
            ButtonSetActive(ItemButton, false);
            ButtonSetActive(UpgradeButton, false);
            ButtonSetActive(ReturnButton, true);
        }
    }

    void ButtonSetActive(UISprite _target, bool _active)
    {
        _target.color = _active ? Color.white : grayColor;
        // The clickable collider sits on the sprite's parent, so disabling it blocks input while
        // the button is greyed.
        _target.transform.parent.GetComponent<Collider>().enabled = _active;
    }
}
