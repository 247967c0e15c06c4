/// <summary>
/// State of a pending main-menu popup (terms, notice, attendance, other games).
/// </summary>
public enum VIEW_STATE
{
	NONE,
	SHOWING,
	OPENED,
}

/// <summary>
/// Where the shop was opened from; the shop writes it back into BallManager.gameState when it
/// closes. HOME: the ready state (BALL_SPAWN); GAME_BACK: the popup that sent the player to the
/// shop keeps the game locked (ANIMATION_PLAY).
/// </summary>
public enum ShopState
{
	HOME = 0,
	GAME_BACK = 4,
}

public delegate void VideoCallback();
