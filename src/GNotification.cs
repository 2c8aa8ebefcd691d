/*
 * Schedules an Android notification timed from the role's recovery values and cancels it by the ID
 * kept in GPlayerPrefs.AndroidNotifyID, where -1 means none.
 */
using System;
public class GNotification
{
    public GNotification()
    {
    }
    public static void Init()
    {
        GNotification.CancelNotify();
    }
    public static void ScheduleNotification()
    {
        if (GPlayerPrefs.IsNotifyOFF)
        {
            return;
        }
        uint num = 0u;
        string text = GFunction.GetEnergyFullNotifyStr(0);
        string energyFullNotifyTitle = GFunction.GetEnergyFullNotifyTitle();
        // Date takes priority: 3 points missing at N seconds per point gives 3N seconds. With both
        // full the delay is 0, which is then raised to SEC_TO_NOTIFY.
        if (GData.mRoleData.Date < GData.mRoleData.MaxDate)
        {
            num = (uint)unchecked(GData.mRoleData.MaxDate - GData.mRoleData.Date) * GConst.SEC_ONE_DATE_RECOVER;
            text = GFunction.GetEnergyFullNotifyStr(1);
        }
        else if (GData.mRoleData.CurAct < GData.mRoleData.MaxAct)
        {
            num = (uint)unchecked(GData.mRoleData.MaxAct - GData.mRoleData.CurAct) * GConst.SEC_ONE_ENERGY_RECOVER;
        }
        if (GDefine._Debug)
        {
            num = 10u;
        }
        else
        {
            num = Math.Max(GConst.SEC_TO_NOTIFY, num);
        }
        if (text == string.Empty)
        {
            return;
        }
        GPlayerPrefs.AndroidNotifyID = GAndroidKit.ScheduleNotification(num, energyFullNotifyTitle, text, text, string.Empty);
    }
    /// <summary>
    /// Resets the stored ID to -1 whether or not one was cancelled.
    /// </summary>
    public static void CancelNotify()
    {
        if (GPlayerPrefs.AndroidNotifyID != -1)
        {
            GAndroidKit.CancelNotification(GPlayerPrefs.AndroidNotifyID);
        }
        GPlayerPrefs.AndroidNotifyID = -1;
    }
}
