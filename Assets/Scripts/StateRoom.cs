/*
 * Adds room-state helpers: a coroutine that rebinds the shared NoticeDlg.instance after a short
 * delay, a message handler that pops one value into UserMgr's bySendColor, and nested types for
 * room users, song-type codes, selection data and game modes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StateRoom : EventBehaviour {

    #region Coroutine

    /// <summary>
    /// The body runs only when started as a coroutine, and the 0.2 seconds are scaled game time.
    /// </summary>
    IEnumerator NoticeDlgInstanceReset() {
        yield return new WaitForSeconds(0.2f);
        NoticeDlgInstance();
    }
    #endregion

    #region NoticeDlg
    void NoticeDlgInstance()
    {
        // Replaces the static instance for every caller, and GetComponent gives null if
        // PanelNotice has no NoticeDlg.
        NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg>();
    }
    #endregion

    #region Packet_Send
    private void IN_TOP_FAMILY_ACK(Message msg)
    {
        msg.Clear();
        msg.Pop(ref UserMgr.getInstance.bySendColor);
    }
    #endregion Packet_Send

    public class User
    {
        public int userIndex;
        public string strHeadTime;
        public string strNick;

        public ushort wLevel;

        public byte bySex;
        public byte byReady;

        public int[] defaultavatar;
        public int[] defaultavatarEft;
        public byte isFriend;
        public byte bySlot;

        public int dwDJItemcode;
        public int diamondvip;
        public byte byVIP;
        public byte byPlatformVIP;
        public byte byCharmLv;
        /// <summary>
        /// Starts at 255, the byte maximum, rather than the default 0.
        /// </summary>
        public byte byRingLevel = 255;
    }

    class SongType
    {
        /// <summary>
        /// Left unassigned, so it holds the static default 0.
        /// </summary>
        public static byte NoRandom;
        public static byte ALL = 1;
        public static byte NEW = 2;
        public static byte EASY = 3;
        public static byte DIFF = 4;
        public static byte NoSelect = 5;
    }

    class StateRoomData
    {
        public int selectMusicFlag;
    }

    private enum GameMode
    {
        FreeMode,
        SynchronousMode,
        CoupleMode
    }

}
