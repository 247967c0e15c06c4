using System;

/// <summary>
/// The saved round, written and read as JSON by DataManager. Nine rows of block hit points and
/// kinds (one cell per column), ball and player state.
/// </summary>
[Serializable]
public class UserData
{
	public int[] mapBlockGlood1 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood2 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood3 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood4 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood5 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood6 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood7 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood8 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockGlood9 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind1 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind2 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind3 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind4 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind5 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind6 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind7 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind8 = new int[GlobalDefines.g_BlockCountPerLine];
	public int[] mapBlockKind9 = new int[GlobalDefines.g_BlockCountPerLine];

	public int BallIngre;
	public float BallStartX;
	public bool multipleUsed;

	public int[] itemUseCount = new int[4];
	public int[] UpgradeLevel = new int[4];
	public int useReattackChance;
	public int itemUseAchieve;
	public bool gameOvered;
	public bool bestBreak;
	public int playGameCount;
}
