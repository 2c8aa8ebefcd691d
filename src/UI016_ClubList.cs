/*
 * Lists ten clubs as buttons B0 to B9 and highlights the player's current club. On a pick it opens
 * the club screen for that club and destroys itself; B10 closes the list.
 */
using UnityEngine;

public class UI016_ClubList : UISingleton<UI016_ClubList>
{
    public bool mToInfo = false;
    public byte mSelClubId;
	
    void SelClub(GameObject obj)
    {
        byte clubid = 0;
        for (int i = 0; i < mBtn.Length; i++ )
        {
            if (mBtn[i] == obj)
            {
                // Button index i maps to club id i + 1; an unmatched object leaves 0, which the
                // club screen replaces with the current club.
                clubid = (byte)(i + 1);
                break;
            }
        }
        MonoSingleton<UI016_Club>.Inst.OpenClubUI(clubid);
        DestroyUI();
    }

    UILabel mLabel;
    void Close()
    {
        // When mToInfo is set, closing returns to the player info screen instead of the club
        // screen.
        if (mToInfo)
        {
            MonoSingleton<UI010_PlayerInfo>.Inst.Show(true);
        }
        else if (GData.mClubSav.CurClub > 0)//如果沒有社團，不會回到社團介面
        {
            MonoSingleton<UI016_Club>.Inst.Show(true);

        }
        DestroyUI();
    }
    void DestroyUI()
    {
        this.Show(false);
        MonoSingleton<UI016_ClubList>.DestroyInst();
    }

    UnityEngine.GameObject[] mLight = new UnityEngine.GameObject[10];
    UnityEngine.GameObject[] mBtn = new UnityEngine.GameObject[10];

    protected override void OnLoadComplete()
    {
        for (int i = 0; i < mBtn.Length; i++)
        {
            AddBtnEvent("UI016_ClubList/B" + i, "SelClub");
            mBtn[i] = GameObject.Find("UI016_ClubList/B" + i);
            mLight[i] = GameObjectUtil.FindChildGameObjectByName(mBtn[i], "S1");
            GameObjectUtil.SetGobjActive(mLight[i], false);
        }
        AddBtnEvent("UI016_ClubList/B10", "Close");
        mLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/L1");
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            UpdateClub();
        }
    }
    public void UpdateClub()
    {
        if (GData.mClubSav.CurClub > 0)
        {
            // Club ids are 1-based, so club 1 lights highlight 0; all highlights start off on load
            // and only the current one is turned on.
            GameObjectUtil.SetGobjActive(mLight[GData.mClubSav.CurClub - 1], true);
            mLabel.text = GFunction.GetClubName(GData.mClubSav.CurClub);
        }
        else
        {
            mLabel.text = GFunction.GetCommStr(10018);
        }
    }
}
