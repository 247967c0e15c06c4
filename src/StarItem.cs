/*
 * Handles pickup of a star item. It marks the holder used, grants one star and spawns a star
 * effect at the holder's position. It then zeroes the saved Glood value for the holder's grid
 * cell. Finally it hides the item and saves, so the stored map no longer carries the star.
 */
using UnityEngine;

public class StarItem : FieldItem
{
    protected override void ActiveAbility(Collider2D col)
    {
        holder.used = true;
        Singleton<PlayerManager>.Instance.AddStar(1);
        Singleton<FieldItemManager>.Instance.CreateStarEffect(holder.transform.localPosition, 1, 1f);
        UserData userData = Singleton<DataManager>.Instance.userData;
        // Only the first array is checked. If it is missing or empty, all eighteen row arrays are
        // replaced with zero-filled arrays of g_BlockCountPerLine, discarding any existing data in
        // the others.
        if (userData.mapBlockGlood1 == null || userData.mapBlockGlood1.Length == 0)
        {
            userData.mapBlockGlood1 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood2 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood3 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood4 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood5 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood6 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood7 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood8 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockGlood9 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind1 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind2 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind3 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind4 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind5 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind6 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind7 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind8 = new int[GlobalDefines.g_BlockCountPerLine];
            userData.mapBlockKind9 = new int[GlobalDefines.g_BlockCountPerLine];
        }
        // Row mapY selects array mapY + 1: mapY 3 writes mapBlockGlood4. Values outside 0..8 write
        // nothing, and the Kind arrays are never changed here.
        switch (this.holder.mapY)
        {
        case 0:
            userData.mapBlockGlood1[this.holder.mapX] = 0;
            break;
        case 1:
            userData.mapBlockGlood2[this.holder.mapX] = 0;
            break;
        case 2:
            userData.mapBlockGlood3[this.holder.mapX] = 0;
            break;
        case 3:
            userData.mapBlockGlood4[this.holder.mapX] = 0;
            break;
        case 4:
            userData.mapBlockGlood5[this.holder.mapX] = 0;
            break;
        case 5:
            userData.mapBlockGlood6[this.holder.mapX] = 0;
            break;
        case 6:
            userData.mapBlockGlood7[this.holder.mapX] = 0;
            break;
        case 7:
            userData.mapBlockGlood8[this.holder.mapX] = 0;
            break;
        case 8:
            userData.mapBlockGlood9[this.holder.mapX] = 0;
            break;
        }
        base.gameObject.SetActive(false);
        // Saving happens after the cell is zeroed, so the written data already has it cleared.
        Singleton<DataManager>.Instance.Save_nowData();
    }
}
