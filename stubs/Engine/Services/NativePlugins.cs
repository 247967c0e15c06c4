// Stand-in for VoxelBusters Cross Platform Native Plugins: the toast (written to the log) and
// the two enums the game passes around.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eNotificationRepeatInterval
    {
        NONE,
    }

    public enum eToastMessageLength
    {
        SHORT,
    }

    public class NPBinding
    {
        static UI s_ui = new UI();

        public static UI UI
        {
            get { return s_ui; }
        }
    }

    public class UI
    {
        public void ShowToast(string _message, eToastMessageLength _length)
        {
            Debug.Log("[Toast] " + _message);
        }
    }
}
