/*
 * Holds the game's tuning values and shared enums as public static members of one struct, so any
 * code reads them by name without an instance. The fields are not readonly, so any code can change
 * them at runtime. The values cover the block grid, ball and beam motion, aiming limits, upgrade
 * caps and screen height. The three enums list field item kinds, game states and usable items.
 */
using UnityEngine;

internal struct GlobalDefines
{
    public static int g_BlockStartX = -309;
    public static int g_BlockStartY = 421;
    public static int g_BlockTermX = 103;
    public static int g_BlockTermY = -103;
    public static float g_BlockScaleX = 100f;
    public static float g_BlockScaleY = 100f;
    public static float g_BallDelay = 0.12f;
    public static float g_BallSpeed = 400f;
    public static float g_BallScale = 52f;
    public static int g_EndLine = 8;
    public static float g_ShootLineYEnd = 0.828f;
    public static float g_ShootLineYStart = 0.09f;
    public static int g_BlockCountPerLine = 7;
    public static int g_BlockMapHeight = 9;
    public static int g_BlockColorType = 7;
    public static float g_WaveSpeed = 300f;
    public static float g_BeamSpeed = 3f;
    public static float g_FieldItemChance = 50f;
    public static float g_CollapseSoundTimeTerm = 0.1f;
    public static float g_AngleLimit = 10f;
    public static float g_DeadAngle = 90f;
    /// <summary>
    /// Each channel is divided by 255 because Unity's Color takes 0..1 values, so 156 becomes about
    /// 0.61.
    /// </summary>
    public static Color g_CopyBallColor = new Color(156f / 255f, 1f, 0f, 1f);
    public static float g_AnchorFinger = 10f;
    public static float g_AnchorLockTime = 1.25f;
    public static int g_UpgradeBallMax = 10;
    public static int g_UpgradeBeamXMax = 10;
    public static int g_UpgradeBeamYMax = 10;
    public static int g_UpgradeBeamCrossMax = 10;
    public static int g_FixedHeight = 1280;
    public static float g_EsacpeTerm = 10f;
    public static string g_ShareLink = "https://goo.gl/SHARE_LINK_ID";
    public static string g_GoogleShopLink = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
    public static string g_AppleShopLink = "https://itunes.apple.com/app/idYOUR_APP_ID";

    public enum g_FieldItem
    {
        /// <summary>
        /// END sits after the last real entry, so its integer value equals the number of entries
        /// before it.
        /// </summary>
        NONE,
        BEAM_X,
        BEAM_Y,
        BEAM_CROSS,
        COPY,
        BOUNCE,
        RANDOMSHOT,
        DEAD,
        JUMP,
        STAR,
        END
    }

    public enum g_GameState
    {
        /// <summary>
        /// STOP is pinned to -1, so the entries after it count up from 0: WAIT 0, DRAG 1, SHOOT 2,
        /// OVER 3, POPUP 4.
        /// </summary>
        STOP = -1,
        WAIT,
        DRAG,
        SHOOT,
        OVER,
        POPUP
    }

    public enum g_UseItem
    {
        NONE,
        FIVE,
        DOUBLE,
        ROLLUP,
        ALL,
        END
    }
}
