/*
 * Pushes changes in the player's role data onto whichever screen is showing. CheckTarget picks one
 * of four main screens in a fixed order, and UpdateUI then handles the given UpdateType only
 * inside that screen's branch. When none of the four is visible, a fallback branch refreshes any
 * secondary windows that exist and are visible. Most labels are read back from GData.mRoleData, so
 * callers change that data first and call here afterwards; what val and extendValAy mean depends
 * on the UpdateType. UpdateAct and UpdateDate rewrite countdown labels, and the Refresh methods
 * rewrite a whole screen's header at once.
 */
using Messages;
using UnityEngine;

public class GUIUpdateMag {
  /// <summary>
  /// The screens that have their own branch in UpdateUI; None sends the call to the fallback
  /// branch.
  /// </summary>
  private enum UpdateTarget
  {
    None,
    UI001,
    UI004,
    UI009,
    UI023,
  }

  /// <summary>
  /// Tests the screens in the order UI001, UI004, UI009, UI023 and returns the first that both
  /// exists and is visible, as an int. If the main screen and the explore screen are both visible,
  /// the result is UI001 and only the main-screen branch runs.
  /// </summary>
  static int CheckTarget()
  {
    if (UI001_Main.IsExist && UI001_Main.Inst.Visible)
      return (int) UpdateTarget.UI001;
    if (UI004_Explore.IsExist && UI004_Explore.Inst.Visible)
      return (int) UpdateTarget.UI004;
    if (UI009_Cashapon.IsExist && UI009_Cashapon.Inst.Visible)
      return (int) UpdateTarget.UI009;
    if (UI023_BossExplore.IsExist && UI023_BossExplore.Inst.Visible)
      return (int) UpdateTarget.UI023;
    return (int) UpdateTarget.None;
  }

  //---------------------------------------------------------------------------
  public static void UpdateUI ( UpdateType type, int val = 0, params int[] extendValAy )
	{
    // Only one branch runs per call, chosen by the screen visible right now. The fallback branch
    // runs only when none of the four is visible, so a Coin update while the main screen shows
    // does not reach UI008_Shop or UI003_Bag.
    int chkVal = CheckTarget();
    if( chkVal == (int)UpdateTarget.UI001 )
    {
      switch(type)
      {
        // The command-select window is refreshed whether or not anything was gained.
        case UpdateType.Act:
          if (UI014_CommSelect.IsExist && UI014_CommSelect.Inst.Visible)
            UI014_CommSelect.Inst.UpdateUi();

          // A positive val is an amount gained and goes to EmitManager for an effect. A zero or
          // negative val writes the label straight from CurAct instead.
          if( val > 0 )
          {
            EmitManager.Inst.EmitItem(EmitType.Energy, val);
          }
          else
          {
            // mEnergy is cached on the screen first and then written to the label.
            UI001_Main.Inst.mEnergy = GData.mRoleData.CurAct;
            UI001_Main.Inst.mActEgyL[0].text = UI001_Main.Inst.mEnergy.ToString();
          }
          break;
        case UpdateType.MaxAct:
          UI001_Main.Inst.mActEgyL[1].text = GData.mRoleData.MaxAct.ToString();
          break;
        // Exp always goes to the emitter, even when val is 0.
        case UpdateType.Exp:
          EmitManager.Inst.EmitItem(EmitType.Exp, val);
          break;
        case UpdateType.Coin:
          // Same split as Act. The label uses "#,0", which inserts group separators, so 1234567
          // becomes "1,234,567" under the current culture.
          if( val > 0 )
          {
            EmitManager.Inst.EmitItem(EmitType.Money, val);
          }
          else
          {
            UI001_Main.Inst.mCoin = (int)GData.mRoleData.Coin;
            UI001_Main.Inst.mCoinL.text = UI001_Main.Inst.mCoin.ToString("#,0");
          }
          break;
        // Gem follows the same pattern as Coin.
        case UpdateType.Gem:
          if( val > 0 )
          {
            EmitManager.Inst.EmitItem(EmitType.Gem, val);
          }
          else
          {
            UI001_Main.Inst.mGem = (int)GData.mRoleData.Gem;
            UI001_Main.Inst.mGemL.text = UI001_Main.Inst.mGem.ToString("#,0");
          }
          break;
        // The two date labels are index 0 for the current value and index 1 for the maximum, the
        // same layout as mActEgyL.
        case UpdateType.Date:
          UI001_Main.Inst.mDateEngy[0].text = GData.mRoleData.Date.ToString();
          break;
        case UpdateType.MaxDate:
          UI001_Main.Inst.mDateEngy[1].text = GData.mRoleData.MaxDate.ToString();
          break;

        case UpdateType.Coupon:
          EmitManager.Inst.EmitItem(EmitType.Coupon, val);
          break;

        // The mission count is refreshed first. Only when val is 0 is extendValAy[0] read and cast
        // to ushort as a mission id, so a caller passing 0 must supply at least one extra value.
        case UpdateType.MissionNum:
          UI001_Main.Inst.UpdateMissionNum();
          
          if (val == 0)
          {
            // When the check passes, the flag is raised to 1 only from 0, so an earlier value of 1
            // or 3 is kept. When it fails, the flag is set to 3 and the phone rings with 3 every
            // time.
            if (GMissionMgr.ChkMissionId((ushort) extendValAy[0]))
            {
              if( UI001_Main.mIsNewMission == 0 )
              {
                UI001_Main.mIsNewMission = 1;				  //new
                UI001_Main.Inst.PhoneRing(1);          //new
              }
            }
            else
            {
              UI001_Main.mIsNewMission = 3;				  //fin
              UI001_Main.Inst.PhoneRing(3);            //fin
            }
          }
          break;

        case UpdateType.MissionStat:
          UI001_Main.Inst.ChkHasMissionDone();
          break;
          
        // IsClubUp is set before OpenReward is called, and only when val is positive. The club
        // window is refreshed whenever it is visible.
        case UpdateType.Club:
          if (val > 0)
          {
            UI022_Reward.IsClubUp = true;
            UI022_Reward.OpenReward();
          }
            
          if (UI016_Club.IsExist && UI016_Club.Inst.Visible)
          {
            UI016_Club.Inst.UpDateInfo();
          }
          break;
        // Liter, Tech, Art, Physic, Other and Charm each emit val and then refresh one stat slot
        // in command-select: 1, 2, 3, 4, 5 and 6 in that order.
        case UpdateType.Liter:
          EmitManager.Inst.EmitItem(EmitType.Liter, val);
            
          if (UI014_CommSelect.IsExist && UI014_CommSelect.Inst.Visible)
            UI014_CommSelect.Inst.UpdateStat(1);
          break;
        case UpdateType.Tech:
          EmitManager.Inst.EmitItem(EmitType.Tech, val);

            if (UI014_CommSelect.IsExist && UI014_CommSelect.Inst.Visible)
            UI014_CommSelect.Inst.UpdateStat(2);                
          break;
        case UpdateType.Art:
          EmitManager.Inst.EmitItem(EmitType.Art, val);

            if (UI014_CommSelect.IsExist && UI014_CommSelect.Inst.Visible)
            UI014_CommSelect.Inst.UpdateStat(3);                                
          break;
        case UpdateType.Physic:
          EmitManager.Inst.EmitItem(EmitType.Physic, val);

            if (UI014_CommSelect.IsExist && UI014_CommSelect.Inst.Visible)
            UI014_CommSelect.Inst.UpdateStat(4);                                
          break;
        case UpdateType.Other:
          EmitManager.Inst.EmitItem(EmitType.Other, val);

            if (UI014_CommSelect.IsExist && UI014_CommSelect.Inst.Visible)
            UI014_CommSelect.Inst.UpdateStat(5);                                
          break;
        case UpdateType.Charm:
          EmitManager.Inst.EmitItem(EmitType.Charm, val);

            if (UI014_CommSelect.IsExist && UI014_CommSelect.Inst.Visible)
            UI014_CommSelect.Inst.UpdateStat(6);                                
          break;
        // Moral does nothing on the main screen.
        case UpdateType.Moral:
          break;
        // The emit type is val plus 10, so val picks an offset and extendValAy[0] carries the
        // amount. For example, val 2 gives EmitType value 12.
        case UpdateType.SelfGuildRes:
          EmitManager.Inst.EmitItem((EmitType)(val + 10), extendValAy[0]);
          break;
      }
    }
    else if (chkVal == (int) UpdateTarget.UI004)
    {
      // Unlike the main screen, the label is always rewritten from CurAct. A positive val also
      // plays effect 2005 on the label's EffectPos component.
      switch(type)
      {
        case UpdateType.Act:
          if( val > 0 )
          {
            UI004_Explore.Inst.mActEgyL[0].gameObject.GetComponent<EffectPos>().PlayEff( 2005 );
          }
          UI004_Explore.Inst.mActEgyL[0].text = GData.mRoleData.CurAct.ToString();
          break;
        case UpdateType.MaxAct:
          UI004_Explore.Inst.mActEgyL[1].text = GData.mRoleData.MaxAct.ToString();
          break;
        // GetExpBar gives a fraction used as the fill amount. Multiplied by 100 and shown with
        // "F2", 0.4567 becomes "45.67%".
        case UpdateType.Exp:
          UI004_Explore.Inst.mEXPBarS.fillAmount = GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV);
          UI004_Explore.Inst.mExpL.text = ( GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV)*100 ).ToString("F2")+ "%";
          break;
        case UpdateType.Gem:
          UI004_Explore.Inst.mGemL.text = GData.mRoleData.Gem.ToString("#,0");
          break;
        // A positive val sets IsLvUp but opens no reward here. The exp bar is recomputed too,
        // because GetExpBar also takes LV.
        case UpdateType.Lv:
          UI004_Explore.Inst.mLVL.text = GData.mRoleData.LV.ToString();
          if (val > 0) UI022_Reward.IsLvUp = true;
          UI004_Explore.Inst.mEXPBarS.fillAmount = GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV);
          UI004_Explore.Inst.mExpL.text = ( GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV)*100 ).ToString("F2")+ "%";
          break;
        // val is passed on as a uint to refresh a shown friend name.
        case UpdateType.PlayerName:
          UI004_Explore.Inst.UpdateFriendName((uint)val);
          break;
      }
    }
    else if (chkVal == (int) UpdateTarget.UI009)
    {
      // Gem and Coupon both refresh machine 0. Coupon also shows message 10073 when val is
      // positive and the shop window exists.
      switch(type)
      {
        case UpdateType.Gem:
          UI009_Cashapon.Inst.RefreshMachine(0);
          break;
        case UpdateType.Coupon:
          UI009_Cashapon.Inst.RefreshMachine(0);
          if ((val > 0) && UI009_CashaponShop.IsExist)
            GFunction.ShowMessageBox(10073);
          break;
      }
    }
    else if (chkVal == (int) UpdateTarget.UI023)
    {
      // Mirrors the explore branch case for case, on the boss-explore screen.
      switch(type)
      {
        case UpdateType.Act:
          if( val > 0 )
          {
            UI023_BossExplore.Inst.mActEgyL[0].gameObject.GetComponent<EffectPos>().PlayEff( 2005 );
          }
          UI023_BossExplore.Inst.mActEgyL[0].text = GData.mRoleData.CurAct.ToString();
          break;
        case UpdateType.MaxAct:
          UI023_BossExplore.Inst.mActEgyL[1].text = GData.mRoleData.MaxAct.ToString();
          break;
        case UpdateType.Exp:
          UI023_BossExplore.Inst.mEXPBarS.fillAmount = GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV);
          UI023_BossExplore.Inst.mExpL.text = ( GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV)*100 ).ToString("F2")+ "%";
          break;
        case UpdateType.Gem:
          UI023_BossExplore.Inst.mGemL.text = GData.mRoleData.Gem.ToString("#,0");
          break;
        case UpdateType.Lv:
          UI023_BossExplore.Inst.mLVL.text = GData.mRoleData.LV.ToString();
          if (val > 0) UI022_Reward.IsLvUp = true;
          UI023_BossExplore.Inst.mEXPBarS.fillAmount = GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV);
          UI023_BossExplore.Inst.mExpL.text = ( GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV)*100 ).ToString("F2")+ "%";
          break;
        case UpdateType.PlayerName:
          UI023_BossExplore.Inst.UpdateFriendName((uint)val);
          break;
      }
    }
    else // all UI
    {
      // Each window here is touched only after its IsExist check, and usually a Visible check too,
      // so absent windows are skipped.
      switch(type)
      {
        case UpdateType.Coin:
          if (UI008_Shop.IsExist && UI008_Shop.Inst.Visible)
            UI008_Shop.Inst.UpdateMoney();
          if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
            UI003_Bag.Inst.UpdateMoney();
          // The reward effect shows only while AvgMode is playing, with val as a uint amount.
          if ((val > 0) && MonoSingleton<UI012_AvgMode>.IsExist && UI012_AvgMode.Inst.IsPlaying)
            UI012_AvgMode.Inst.ShowRewardEff(ERewardKind.Money, (uint) val);
          break;
        case UpdateType.Gem:
          if( UI009_AndroidPrepaid.IsExist && UI009_AndroidPrepaid.Inst.Visible)
            UI009_AndroidPrepaid.Inst.UpdatePlCrystal();
          break;

        // Character info refreshes only when its selected character index equals val. Love info
        // refreshes whenever it is visible.
        case UpdateType.Relation:
          if (UI013_CharInfo.IsExist && UI013_CharInfo.Inst.Visible && 
            UI013_CharInfo.Inst.NowSelCharIdx == val)
            UI013_CharInfo.Inst.RefreshRelation();
          
          if (UI013_LoveInfo.IsExist && UI013_LoveInfo.Inst.Visible)
            UI013_LoveInfo.Inst.RefreshInfo();
          break;

        // val goes as a uint to every visible window that lists names. GuildRank takes it through
        // SetPlayerName and BossChallenge through UpdateFriendName; the others use UpdateShowData.
        case UpdateType.PlayerName:
          if (MonoSingleton<UI017_FriendsList>.IsExist && MonoSingleton<UI017_FriendsList>.Inst.Visible)
            MonoSingleton<UI017_FriendsList>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI017_FriendsSearch>.IsExist && MonoSingleton<UI017_FriendsSearch>.Inst.Visible)
            MonoSingleton<UI017_FriendsSearch>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI017_HelloMsgBox>.IsExist && MonoSingleton<UI017_HelloMsgBox>.Inst.Visible)
            MonoSingleton<UI017_HelloMsgBox>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI017_FriendsInvite>.IsExist && MonoSingleton<UI017_FriendsInvite>.Inst.Visible)
            MonoSingleton<UI017_FriendsInvite>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI019_MailBox>.IsExist && MonoSingleton<UI019_MailBox>.Inst.Visible)
            MonoSingleton<UI019_MailBox>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI023_PK>.IsExist && MonoSingleton<UI023_PK>.Inst.Visible)
            MonoSingleton<UI023_PK>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI023_Rank>.IsExist && MonoSingleton<UI023_Rank>.Inst.Visible)
            MonoSingleton<UI023_Rank>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI023_BossChallenge>.IsExist && MonoSingleton<UI023_BossChallenge>.Inst.Visible)
            MonoSingleton<UI023_BossChallenge>.Inst.UpdateFriendName((uint)val);

          if (MonoSingleton<UI026_MemberList>.IsExist && MonoSingleton<UI026_MemberList>.Inst.Visible)
            MonoSingleton<UI026_MemberList>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI026_MemberInvite>.IsExist && MonoSingleton<UI026_MemberInvite>.Inst.Visible)
            MonoSingleton<UI026_MemberInvite>.Inst.UpdateShowData((uint)val);
          if (MonoSingleton<UI026_GuildRank>.IsExist && MonoSingleton<UI026_GuildRank>.Inst.Visible)
            MonoSingleton<UI026_GuildRank>.Inst.SetPlayerName((uint) val);
          if (MonoSingleton<UI023_PKRankAct>.IsExist && MonoSingleton<UI023_PKRankAct>.Inst.Visible)
            MonoSingleton<UI023_PKRankAct>.Inst.UpdateShowData((uint)val);
          break;

        // Friend-count labels are refreshed in the list, search and invite windows; val is not
        // used.
        case UpdateType.FriendsNum:
          if (MonoSingleton<UI017_FriendsList>.IsExist && MonoSingleton<UI017_FriendsList>.Inst.Visible)
            MonoSingleton<UI017_FriendsList>.Inst.UpdateFriendsNum();
          if (MonoSingleton<UI017_FriendsSearch>.IsExist && MonoSingleton<UI017_FriendsSearch>.Inst.Visible)
            MonoSingleton<UI017_FriendsSearch>.Inst.UpdateFriendsNum();
          if (MonoSingleton<UI017_FriendsInvite>.IsExist && MonoSingleton<UI017_FriendsInvite>.Inst.Visible)
            MonoSingleton<UI017_FriendsInvite>.Inst.UpdateFriendsNum();
          break;

        // The friends list reloads without an argument, while SocialInfo gets val as a uint.
        case UpdateType.FriendsData:
          if (MonoSingleton<UI017_FriendsList>.IsExist && MonoSingleton<UI017_FriendsList>.Inst.Visible)
            MonoSingleton<UI017_FriendsList>.Inst.UpdateShowData();
          if( MonoSingleton<UI017_SocialInfo>.IsExist && MonoSingleton<UI017_SocialInfo>.Inst.Visible )
            MonoSingleton<UI017_SocialInfo>.Inst.RefreshUIShow((uint)val);
          break;

        // SocialInfo updates its picture only while it shows the player's own profile, using
        // HeadTexID and HeadTexLV. PlayerInfo reloads its head texture whenever visible.
        case UpdateType.PlPic:
          if( MonoSingleton<UI017_SocialInfo>.IsExist && MonoSingleton<UI017_SocialInfo>.Inst.Visible && 
            MonoSingleton<UI017_SocialInfo>.Inst.IsSelf )
          {
            MonoSingleton<UI017_SocialInfo>.Inst.SetPlPic(GData.mRoleData.HeadTexID, GData.mRoleData.HeadTexLV);
          }
          if (MonoSingleton<UI010_PlayerInfo>.IsExist && MonoSingleton<UI010_PlayerInfo>.Inst.Visible)
            MonoSingleton<UI010_PlayerInfo>.Inst.ChgHeadTex();
          break;

        case UpdateType.HelloData:
          if( MonoSingleton<UI017_HelloMsgBox>.IsExist && MonoSingleton<UI017_HelloMsgBox>.Inst.Visible )
            MonoSingleton<UI017_HelloMsgBox>.Inst.RefreshUIShow();
          break;

        // Uses the same flag rules as the main-screen branch, but without PhoneRing, and only
        // while the mission window does not exist. When that window is visible its list is
        // reloaded instead.
        case UpdateType.MissionNum:
          if (val == 0 && !UI006_Mission.IsExist)
          {
            if (GMissionMgr.ChkMissionId((ushort) extendValAy[0]))
            {
              if (UI001_Main.mIsNewMission == 0)
                UI001_Main.mIsNewMission = 1;
            }
            else
            {
              UI001_Main.mIsNewMission = 3;
            }
          }

          if( UI006_Mission.IsExist && UI006_Mission.Inst.Visible )
            UI006_Mission.Inst.UpdateList();
          break;

        case UpdateType.MissionStat:
          if( UI006_Mission.IsExist && UI006_Mission.Inst.Visible )
            UI006_Mission.Inst.UpdateList();
          break;

        // The achievement list is refreshed when visible. A positive val is an achievement id,
        // cast to ushort, that opens a reward.
        case UpdateType.AchStat:
          if( UI020_AchievementInfo.IsExist && UI020_AchievementInfo.Inst.Visible )
            UI020_AchievementInfo.Inst.UpdateList();

          if( val > 0 )
          {
            // The callback is set before SetAchReward and OpenReward. It is PostFBAchAsk outside
            // the Japan and China areas, and explicitly null inside them.
            if( GDefine._Area != EArea.Japan && GDefine._Area != EArea.China )
              UI022_Reward.SetCallBack(GFunction.PostFBAchAsk);
            else
              UI022_Reward.SetCallBack(null);

            UI022_Reward.SetAchReward( (ushort)val );
            UI022_Reward.OpenReward();
          }
          break;

        // Here a positive val only sets IsLvUp.
        case UpdateType.Lv:
          if (val > 0)
            UI022_Reward.IsLvUp = true;
          break;

        // A positive val is shown as a reward in the hello box. While AvgMode plays,
        // extendValAy[0] is also read, so the caller must supply it then.
        case UpdateType.Coupon:
          if (val > 0)
          {
            if( UI017_HelloMsgBox.IsExist && UI017_HelloMsgBox.Inst.Visible )
              UI017_HelloMsgBox.Inst.ShowReward((uint) val);
            if( UI012_AvgMode.IsExist && UI012_AvgMode.Inst.IsPlaying )
              UI012_AvgMode.Inst.ShowRewardEff(ERewardKind.EventGachaTicket, (uint) extendValAy[0], (uint) val);
          }
          break;
        // The exchange window is refreshed on every Exchange call, with no IsExist or Visible
        // check.
        case UpdateType.Exchange:
          UI024_Exchange.Inst.UpdateShowData();
          break;

        #region Guild
        // GuildInfo gets val cast to byte and extendValAy[0] as a uint whenever it exists, even
        // hidden. The byte cast keeps the low 8 bits, so 258 becomes 2.
        case UpdateType.GuildRes:
          if( UI026_GuildInfo.IsExist )
            UI026_GuildInfo.Inst.ReceiveGuildRes((byte) val, (uint) extendValAy[0]);
          if( UI026_GuildResource.IsExist && UI026_GuildResource.Inst.Visible )
            UI026_GuildResource.Inst.UpdateInfo();
          break;
        // val is ignored here; the resource, convert and buff windows reload from their own state.
        case UpdateType.SelfGuildRes:
          if( UI026_GuildResource.IsExist && UI026_GuildResource.Inst.Visible )
            UI026_GuildResource.Inst.UpdateInfo();
          if( UI026_GuildConvert.IsExist && UI026_GuildConvert.Inst.Visible )
            UI026_GuildConvert.Inst.UpdateInfo();
          if( UI026_GuildBuff.IsExist && UI026_GuildBuff.Inst.Visible )
            UI026_GuildBuff.Inst.UpdateRes();
          break;
        // val is passed as a uint to every visible window that shows a guild name.
        case UpdateType.GuildName:
          if( UI026_GuildSearch.IsExist && UI026_GuildSearch.Inst.Visible )
            UI026_GuildSearch.Inst.UpdateShowData((uint) val);
          if( UI017_SocialInfo.IsExist && UI017_SocialInfo.Inst.Visible )
            UI017_SocialInfo.Inst.SetGuildName((uint)val);
          if( UI026_GuildRank.IsExist && UI026_GuildRank.Inst.Visible )
            UI026_GuildRank.Inst.SetGuildName((uint) val);
          if( UI026_GuildBattle.IsExist && UI026_GuildBattle.Inst.Visible )
            UI026_GuildBattle.Inst.SetGuildName((uint) val);
          break;
        // The build window gets val. Only val 0 refreshes GuildInfo's detail and resources, and
        // the level-up step runs only if extendValAy has an element, the one place its length is
        // checked.
        case UpdateType.GuildBuild:
          if( UI026_GuildBuild.IsExist && UI026_GuildBuild.Inst.Visible )
            UI026_GuildBuild.Inst.UpdateInfo(val);
          if( val == 0 && UI026_GuildInfo.IsExist && UI026_GuildInfo.Inst.Visible )
          {
            UI026_GuildInfo.Inst.UpdateDetail();
            UI026_GuildInfo.Inst.UpdateRes();
            if (extendValAy.Length > 0) UI026_GuildInfo.Inst.ReceiveGuildLvUp((ushort) extendValAy[0]);
          }
          break;
        // The stored rank changes through GData.ChangeMemberRank before SocialInfo shows it, with
        // extendValAy[0] cast to byte as the rank.
        case UpdateType.GuildRank:
          GData.ChangeMemberRank((uint) val, (byte) extendValAy[0]);
          if( UI017_SocialInfo.IsExist && UI017_SocialInfo.Inst.Visible )
            UI017_SocialInfo.Inst.SetGuildRank((uint) val, (byte) extendValAy[0]);
          break;
        // Acts only when mGuildID is 0. Every guild window that exists is hidden and destroyed,
        // and b records whether any was closed.
        case UpdateType.GuildID:
          if (GData.mGuildID == 0)
          {
            bool b = false;
            if (UI026_GuildBuff.IsExist)
            {
              UI026_GuildBuff.Inst.Show(false);
              UI026_GuildBuff.DestroyInst();
              b = true;
            }
            if (UI026_GuildBuild.IsExist)
            {
              UI026_GuildBuild.Inst.Show(false);
              UI026_GuildBuild.DestroyInst();
              b = true;
            }
            if (UI026_GuildConvert.IsExist)
            {
              UI026_GuildConvert.Inst.Show(false);
              UI026_GuildConvert.DestroyInst();
              b = true;
            }
            if (UI026_GuildInfo.IsExist)
            {
              UI026_GuildInfo.Inst.Show(false);
              UI026_GuildInfo.DestroyInst();
              b = true;
            }
            if (UI026_GuildResource.IsExist)
            {
              UI026_GuildResource.Inst.Show(false);
              UI026_GuildResource.DestroyInst();
              b = true;
            }
            if (UI026_GuildSearch.IsExist)
            {
              UI026_GuildSearch.Inst.Show(false);
              UI026_GuildSearch.DestroyInst();
              b = true;
            }
            if (UI026_MemberInvite.IsExist)
            {
              UI026_MemberInvite.Inst.Show(false);
              UI026_MemberInvite.DestroyInst();
              b = true;
            }
            if (UI026_MemberList.IsExist)
            {
              UI026_MemberList.Inst.Show(false);
              UI026_MemberList.DestroyInst();
              b = true;
            }
            if (UI026_GuildQuest.IsExist)
            {
              UI026_GuildQuest.Inst.Show(false);
              UI026_GuildQuest.DestroyInst();
              b = true;
            }
            // Menu1 opens only if at least one guild window was closed, so nothing moves when none
            // was open.
            if (b) GFunction.DoOpenUi(EUi.Menu1);
          }
          break;
        #endregion
      }
    }
  }
  //---------------------------------------------------------------------------
  public static void UpdateAct()
  {
    // Only UI001, UI004 and UI023 have a timer label; for UI009 or None nothing happens. At or
    // above MaxAct the timer is cleared, otherwise ActRec is shown through GetSimpleTime. A null
    // label skips that screen.
    int chkVal = CheckTarget();
    if((chkVal == (int)UpdateTarget.UI001) && (UI001_Main.Inst.mActRecL != null) )
    {
      if(GData.mRoleData.CurAct >= GData.mRoleData.MaxAct)
        UI001_Main.Inst.mActRecL.text = string.Empty;
      else
        UI001_Main.Inst.mActRecL.text = GFunction.GetSimpleTime(GData.mRoleData.ActRec);
    }
    else if((chkVal == (int)UpdateTarget.UI004) && (UI004_Explore.Inst.mActRecL != null) )
    {
      if(GData.mRoleData.CurAct >= GData.mRoleData.MaxAct)
        UI004_Explore.Inst.mActRecL.text = string.Empty;
      else
        UI004_Explore.Inst.mActRecL.text = GFunction.GetSimpleTime(GData.mRoleData.ActRec);
    }
    else if ((chkVal == (int) UpdateTarget.UI023) && (UI023_BossExplore.Inst.mActRecL != null))
    {
      if (GData.mRoleData.CurAct >= GData.mRoleData.MaxAct)
        UI023_BossExplore.Inst.mActRecL.text = string.Empty;
      else
        UI023_BossExplore.Inst.mActRecL.text = GFunction.GetSimpleTime(GData.mRoleData.ActRec);
    }
  }

  //---------------------------------------------------------------------------
  public static void UpdateDate()
  {
    // Only the main screen has a date timer. It follows the same rule as UpdateAct, using Date,
    // MaxDate and DateRec.
    int chkVal = CheckTarget();
    if((chkVal == (int)UpdateTarget.UI001) && (UI001_Main.Inst.mDateRecL != null))
    {
      if(GData.mRoleData.Date >= GData.mRoleData.MaxDate)
        UI001_Main.Inst.mDateRecL.text = string.Empty;
      else
        UI001_Main.Inst.mDateRecL.text = GFunction.GetSimpleTime(GData.mRoleData.DateRec);
    }
  }

  //---------------------------------------------------------------------------
  public static void RefreshMainUI()
  {
    // Returns early until the main screen is loaded. UpdateAllValue runs first, then every header
    // label is overwritten from role data. Coin and Gem are formatted straight from role data,
    // without caching them in mCoin or mGem as UpdateUI does.
    if (!UI001_Main.Inst.IsLoaded) return;

		UI001_Main.Inst.UpdateAllValue();
    UI001_Main.Inst.mActEgyL[0].text        = GData.mRoleData.CurAct.ToString();
    UI001_Main.Inst.mActEgyL[1].text        = GData.mRoleData.MaxAct.ToString();
    UI001_Main.Inst.mFilledS.fillAmount     = GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV);
    UI001_Main.Inst.mLVL.text               = GData.mRoleData.LV.ToString();
    UI001_Main.Inst.mExpL.text              = ( GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV)*100 ).ToString("F2")+ "%";
    UI001_Main.Inst.mCoinL.text             = GData.mRoleData.Coin.ToString("#,0");
    UI001_Main.Inst.mGemL.text              = GData.mRoleData.Gem.ToString("#,0");
    UI001_Main.Inst.mDateEngy[0].text       = GData.mRoleData.Date.ToString();
    UI001_Main.Inst.mDateEngy[1].text       = GData.mRoleData.MaxDate.ToString();
  }

  //---------------------------------------------------------------------------
  public static void RefreshExploUI()
  {
    // Reads UI004_Explore.Inst with no IsExist or loaded check, so the caller calls it only while
    // the explore screen is up. Unlike the main screen, this header has no date labels.
    UI004_Explore.Inst.mActEgyL[0].text       = GData.mRoleData.CurAct.ToString();
    UI004_Explore.Inst.mActEgyL[1].text       = GData.mRoleData.MaxAct.ToString();
    UI004_Explore.Inst.mEXPBarS.fillAmount    = GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV);
    UI004_Explore.Inst.mLVL.text              = GData.mRoleData.LV.ToString();
    UI004_Explore.Inst.mExpL.text             = ( GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV)*100 ).ToString("F2")+ "%";
    UI004_Explore.Inst.mCoinL.text            = GData.mRoleData.Coin.ToString("#,0");
    UI004_Explore.Inst.mGemL.text             = GData.mRoleData.Gem.ToString("#,0");
  }

  //---------------------------------------------------------------------------
  public static void RefreshActivityUI()
  {
    // Same header refresh as RefreshExploUI, for the boss-explore screen, with the same need for
    // an existing instance.
    UI023_BossExplore.Inst.mActEgyL[0].text = GData.mRoleData.CurAct.ToString();
    UI023_BossExplore.Inst.mActEgyL[1].text = GData.mRoleData.MaxAct.ToString();
    UI023_BossExplore.Inst.mEXPBarS.fillAmount = GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV);
    UI023_BossExplore.Inst.mLVL.text = GData.mRoleData.LV.ToString();
    UI023_BossExplore.Inst.mExpL.text = (GFunction.GetExpBar(GData.mRoleData.Exp, GData.mRoleData.LV)*100).ToString("F2") + "%";
    UI023_BossExplore.Inst.mCoinL.text = GData.mRoleData.Coin.ToString("#,0");
    UI023_BossExplore.Inst.mGemL.text = GData.mRoleData.Gem.ToString("#,0");
  }

  /// <summary>
  /// Refreshes the say-hello buttons in the friends list and in the hello message box, each only
  /// when it exists and is visible.
  /// </summary>
  public static void RefreshUIOverDay()
  {
    if (UI017_FriendsList.IsExist && UI017_FriendsList.Inst.Visible)
      UI017_FriendsList.Inst.RefreshBtnSayHello();
    if (UI017_HelloMsgBox.IsExist && UI017_HelloMsgBox.Inst.Visible)
      UI017_HelloMsgBox.Inst.RefreshBtnSayHello();
  }
}
