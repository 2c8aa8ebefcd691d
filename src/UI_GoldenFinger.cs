/*
 * Provides a debug panel whose buttons send server commands in message group 99 through
 * Com_Socket, using an id field and three value fields as input. Each handler pushes values onto
 * the socket first, in the layout that command expects, and then calls SendMsg(99, n), so the
 * pushes just before a send form that message's body. OnLoadComplete binds the buttons and looks
 * up the four labels that every handler reads. Handlers using TryParse treat unreadable text as 0,
 * while those using int.Parse throw on it. Narrowing casts wrap in C#'s default unchecked context,
 * so 70000 sent as a ushort arrives as 4464.
 */
using UnityEngine;

public class UI_GoldenFinger : UISingleton<UI_GoldenFinger>
{
    private UILabel mLblId;
    private UILabel mLblVal1;
    private UILabel mLblVal2;
    private UILabel mLblVal3;

    /// <summary>
    /// Can send two messages. Ids 9909 to 9933 that have a case first send their own command with
    /// the values in the listed layout. Then every id, those included, is pushed as a ushort with
    /// the layout picked by the second switch and sent as (99, 3). For example, id 9914 with value
    /// 5 sends ushort 5 as (99, 14), then ushort 9914 alone as (99, 3).
    /// </summary>
    private void BtnSetPropertyClick()
    {
        int missionId = 0;
        int.TryParse(mLblId.text, out missionId);
        int iVal1 = 0;
        int.TryParse(mLblVal1.text, out iVal1);
        int iVal2 = 0;
        int.TryParse(mLblVal2.text, out iVal2);
        int iVal3 = 0;
        int.TryParse(mLblVal3.text, out iVal3);

        switch (missionId)
        {
            case 9909:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                Com_Socket.Inst.Push<byte>((byte)iVal2);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 9);
                // Besides telling the server, records the same mission mark locally.
                GMissionMgr.SetMissionMark((ushort)iVal1, (byte)iVal2);
                break;

            case 9913:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                Com_Socket.Inst.Push<ushort>((ushort)iVal2);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 13);
                break;

            case 9914:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 14);
                break;

            case 9915:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                Com_Socket.Inst.Push<ushort>((ushort)iVal2);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 15);
                break;

            case 9917:
                Com_Socket.Inst.Push<uint>((uint)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 17);
                break;

            case 9916:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                Com_Socket.Inst.Push<byte>((byte)iVal2);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 16);
                break;

            case 9918:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                Com_Socket.Inst.Push<byte>((byte)iVal2);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 18);
                break;

            case 9919:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 19);
                break;

            case 9920:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 20);
                break;

            case 9921:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 21);
                break;

            case 9922:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 22);
                break;

            case 9923:
                Com_Socket.Inst.Push<uint>((uint)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 23);
                break;

            // 9925 and 9932 send the command with an empty body.
            case 9925:
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 25);
                break;

            case 9926:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 26);
                break;

            case 9927:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                Com_Socket.Inst.Push<int>(iVal2);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 27);
                break;

            case 9928:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                Com_Socket.Inst.Push<byte>((byte)iVal2);
                Com_Socket.Inst.Push<int>(iVal3);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 28);
                break;

            case 9929:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 29);
                break;

            case 9930:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 30);
                break;

            case 9931:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 31);
                break;

            case 9932:
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 32);
                break;

            case 9933:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                Com_Socket.Inst.Push<ushort>((ushort)iVal2);
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 33);
                break;
        }
        // The id leads the (99, 3) body; ids with no case below, including 0 from unreadable
        // input, send it alone.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)missionId);
        switch (missionId)
        {
            // The width chosen per group decides truncation: 300 stays 300 as a ushort here but
            // becomes 44 as a byte in the byte groups.
            case 1:
            case 2:
            case 4:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 60:
            case 61:
            case 63:
            case 64:
            case 65:
            case 66:
            case 75:
            case 76:
                Com_Socket.Inst.Push<ushort>((ushort)iVal1);
                break;

            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 67:
            case 69:
                Com_Socket.Inst.Push<int>(iVal1);
                break;

            case 46:
            case 47:
            case 62:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                break;

            // Example: id 50 with values 2, 3 and 1000 sends ushort 50, byte 2, byte 3, int 1000.
            case 50:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                Com_Socket.Inst.Push<byte>((byte)iVal2);
                Com_Socket.Inst.Push<int>(iVal3);
                break;

            case 55:
            case 70:
            case 71:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                Com_Socket.Inst.Push<int>(iVal2);
                break;

            case 51:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                Com_Socket.Inst.Push<byte>((byte)iVal2);
                break;

            case 68:
                Com_Socket.Inst.Push<byte>((byte)iVal1);
                Com_Socket.Inst.Push<uint>((uint)iVal2);
                break;

            default:
                break;
        }
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 3);
    }

    private void BtnGetMissionClick()
    {
        // Sends the id alone as (99, 8); an empty or non-numeric id throws here before anything is
        // pushed.
        int missionId = int.Parse(mLblId.text);
        Com_Socket.Inst.Push<ushort>((ushort)missionId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 8);
    }

    private void BtnFinMissionClick()
    {
        int missionId = int.Parse(mLblId.text);
        Com_Socket.Inst.Push<ushort>((ushort)missionId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 11);
    }

    private void BtnAddCardClick()
    {
        int missionId = int.Parse(mLblId.text);
        Com_Socket.Inst.Push<ushort>((ushort)missionId);
        // The values go only when the first value field has text, so the body is either the id
        // alone or the id, two ushorts and an int; empty second or third fields still send 0.
        if (mLblVal1.text != string.Empty)
        {
            int iVal1 = 0;
            int.TryParse(mLblVal1.text, out iVal1);
            int iVal2 = 0;
            int.TryParse(mLblVal2.text, out iVal2);
            int iVal3 = 0;
            int.TryParse(mLblVal3.text, out iVal3);
            Com_Socket.Inst.Push<ushort>((ushort)iVal1);
            Com_Socket.Inst.Push<ushort>((ushort)iVal2);
            Com_Socket.Inst.Push<int>(iVal3);
        }
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 5);
    }

    private void BtnOverDayClick()
    {
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 2);
    }

    private void BtnClearAccClick()
    {
        // Clears GSIp, the account name and the password, then reopens the login view only if the
        // start screen exists and is visible.
        GPlayerPrefs.GSIp = string.Empty;
        GPlayerPrefs.AccountName = string.Empty;
        GPlayerPrefs.Password = string.Empty;

        if (MonoSingleton<UI001_Start>.IsExist && MonoSingleton<UI001_Start>.Inst.Visible)
        {
            MonoSingleton<UI001_Start>.Inst.ShowLogIn(true);
        }
    }

    private void BtnShowRelationClick()
    {
        DebugGUI.mIsShowRelation = !DebugGUI.mIsShowRelation;
    }

    private void Btn_GodClick()
    {
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 24);
    }

    private void BtnPassGuideClick()
    {
        // Marks the eleven missions 201 to 211 with 1, each both on the server through (99, 9), as
        // case 9909 does, and locally, one message per mission.
        for (int i = 0; i < 11; i++)
        {
            Com_Socket.Inst.Push<ushort>((ushort)(201 + i));
            Com_Socket.Inst.Push<byte>(1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 9);
            GMissionMgr.SetMissionMark((ushort)(201 + i), 1);
        }
        // Hides and destroys the newbie UI only if one exists.
        if (MonoSingleton<UI_Newbie>.IsExist)
        {
            MonoSingleton<UI_Newbie>.Inst.Show(false);
            MonoSingleton<UI_Newbie>.DestroyInst();
        }
    }

    private void BtnClearBagClick()
    {
        // Bags are numbered from 1 for the server but indexed from 0 in RoleBagAy; each bag is
        // scanned over 50 slots, so every CardDataAy must hold at least 50 entries.
        for (int i = 1; i <= GData.mRoleBagData.bagVolume; i++)
        {
            for (int j = 0; j < 50; j++)
            {
                // Only occupied slots (card id not 0) are sent, one (99, 6) message each with bag
                // number, 1-based slot and card id; a card in the first bag at index 4 sends bytes
                // 1 and 5.
                if (GData.mRoleBagData.RoleBagAy[i - 1].CardDataAy[j].cardId != 0)
                {
                    Com_Socket.Inst.Push<byte>((byte)i);
                    Com_Socket.Inst.Push<byte>((byte)(j + 1));
                    Com_Socket.Inst.Push<ushort>(GData.mRoleBagData.RoleBagAy[i - 1].CardDataAy[j].cardId);
                    MonoSingleton<Com_Socket>.Inst.SendMsg(99, 6);
                }
            }
        }
    }

    private void BtnMGClick()
    {
        // Reads the id field and sends it as a byte on (99, 31), the same command as id 9931, so
        // values above 255 wrap.
        int num = int.Parse(mLblId.text);
        Com_Socket.Inst.Push<byte>((byte)num);
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 31);
    }

    private void BtnCloseClick()
    {
        // Hides the panel before destroying the singleton instance.
        Show(false);
        UI_GoldenFinger.DestroyInst();
    }

    protected override void OnLoadComplete()
    {
        // Puts the panel on the top layer.
        gameObject.GetComponent<UILayer>().Kind = UILayer.LayerKind.Top;

        // Handlers are given by method name as strings, so a renamed handler needs its string
        // changed here too.
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnSetProperty", "BtnSetPropertyClick");
        AddBtnEvent(ResName + "/btnGetMission", "BtnGetMissionClick");
        AddBtnEvent(ResName + "/btnFinMission", "BtnFinMissionClick");
        AddBtnEvent(ResName + "/btnAddCard", "BtnAddCardClick");
        AddBtnEvent(ResName + "/btnOverDay", "BtnOverDayClick");
        AddBtnEvent(ResName + "/btnClearAcc", "BtnClearAccClick");
        AddBtnEvent(ResName + "/btnShowRelation", "BtnShowRelationClick");
        AddBtnEvent(ResName + "/btn_God", "Btn_GodClick");
        AddBtnEvent(ResName + "/btnPassGuide", "BtnPassGuideClick");
        AddBtnEvent(ResName + "/btnClearBag", "BtnClearBagClick");
        AddBtnEvent(ResName + "/btnMillionGacha", "BtnMGClick");

        // The four input labels are looked up under ResName; every handler above reads its numbers
        // from their text.
        mLblId = ComponentUtil.GetComponent<UILabel>(ResName + "/inputId");
        mLblVal1 = ComponentUtil.GetComponent<UILabel>(ResName + "/inputVal1");
        mLblVal2 = ComponentUtil.GetComponent<UILabel>(ResName + "/inputVal2");
        mLblVal3 = ComponentUtil.GetComponent<UILabel>(ResName + "/inputVal3");
    }
}
