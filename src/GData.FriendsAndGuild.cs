using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Friend list and guild members and resources. The message readers read the way the other
/// handlers do (Com_Socket.Get, little-endian). A friend record on the wire is the one the other
/// friend lists use (u32 plId, u16 plPic, u16 plPicLv, u16 plLevel, u8 plOnlineStat), preceded by
/// the friend's slot and followed by the greeting flag:
/// <code>FriendRec = u8 slot (1..30), u32 plId, u16 plPic, u16 plPicLv, u16 plLevel, u8 plOnlineStat, u8 sayHelloToday</code>
/// The slot is the index the client sends back in greetings (15,9) and removals (15,4).
/// </summary>
public static partial class GData
{
	/// <summary>Guild resources gained and not shown yet, by resource index.</summary>
	private static uint[] mAddGuildResAy = new uint[3];

	/// <summary>
	/// Friend list (reply 15,5): <c>u8 count, count x FriendRec</c>. Replaces the whole list and
	/// marks it as received, so later changes come as 15,2 and 15,4.
	/// </summary>
	public static void ReceiveFriendList(TByteArray aMsg)
	{
		for (int i = 0; i < mFriendListAy.Length; i++)
		{
			mFriendListAy[i].Clear();
		}
		byte friendNum = Com_Socket.Inst.Get<byte>(ref aMsg);
		for (int i = 0; i < friendNum; i++)
		{
			ReadFriendRec(ref aMsg);
		}
		mIsEverGetFriendList = true;
	}

	/// <summary>
	/// A friend added (15,2, after a request was accepted on either side): <c>FriendRec</c>.
	/// Redraws the screens showing friends, then the friend count (the list counts its rebuilt rows).
	/// </summary>
	public static void AddFriend(TByteArray aMsg)
	{
		uint plId = ReadFriendRec(ref aMsg);
		GUIUpdateMag.UpdateUI(UpdateType.FriendsData, (int)plId);
		GUIUpdateMag.UpdateUI(UpdateType.FriendsNum, FriendsNum);
	}

	/// <summary>
	/// A friend removed (reply 15,4, or the other side removed the player): <c>u8 slot, u32
	/// plId</c>. Empties the slot holding plId; the refresh for that player closes its info card if
	/// the card asked for the removal.
	/// </summary>
	public static void DelFriend(TByteArray aMsg)
	{
		byte slot = Com_Socket.Inst.Get<byte>(ref aMsg);
		uint plId = Com_Socket.Inst.Get<uint>(ref aMsg);
		if (!GFunction.ChkFriendIdx(slot) || mFriendListAy[slot].plId != plId)
		{
			slot = GFunction.ChkPlayerIsFriend(plId);
		}
		if (GFunction.ChkFriendIdx(slot))
		{
			mFriendListAy[slot].Clear();
		}
		GUIUpdateMag.UpdateUI(UpdateType.FriendsData, (int)plId);
		GUIUpdateMag.UpdateUI(UpdateType.FriendsNum, FriendsNum);
	}

	/// <summary>
	/// Copies the level and portrait from a player's info card into that player's friend slot, if
	/// the player is a friend.
	/// </summary>
	public static void UpdateFriendData(uint plId, ushort plLevel, ushort plPic, ushort plPicLv)
	{
		byte slot = GFunction.ChkPlayerIsFriend(plId);
		if (GFunction.ChkFriendIdx(slot))
		{
			mFriendListAy[slot].plLevel = plLevel;
			mFriendListAy[slot].plPic = plPic;
			mFriendListAy[slot].plPicLv = plPicLv;
		}
	}

	/// <summary>
	/// Reads one FriendRec into its slot; returns its plId. A slot out of range is read and dropped.
	/// </summary>
	private static uint ReadFriendRec(ref TByteArray aMsg)
	{
		TFriendClientData friendData = new TFriendClientData(true);
		byte slot = Com_Socket.Inst.Get<byte>(ref aMsg);
		friendData.plId = Com_Socket.Inst.Get<uint>(ref aMsg);
		friendData.plPic = Com_Socket.Inst.Get<ushort>(ref aMsg);
		friendData.plPicLv = Com_Socket.Inst.Get<ushort>(ref aMsg);
		friendData.plLevel = Com_Socket.Inst.Get<ushort>(ref aMsg);
		friendData.plOnlineStat = Com_Socket.Inst.Get<byte>(ref aMsg);
		friendData.sayHelloToday = Com_Socket.Inst.Get<byte>(ref aMsg);
		if (GFunction.ChkFriendIdx(slot))
		{
			friendData.tempIdx = slot;
			mFriendListAy[slot] = friendData;
		}
		return friendData.plId;
	}

	/// <summary>
	/// Member list of the player's guild (reply 18,45):
	/// <code>u8 count, count x (u8 memberIdx, u32 plId, u16 plPic, u16 plPicLv, u16 plLevel, u8 plOnlineStat, u8 guildRank, u32 sacPoint, u32 totalSacPoint)</code>
	/// guildRank is an EGuildRank (0 member, 1 leader, 2 sub-leader). The list holds the other
	/// members: a record of the player's own id is read and dropped, as the member list screen shows
	/// the player apart and counts the player's own rank separately.
	/// </summary>
	public static void ReceiveGuildMemberList(TByteArray aMsg)
	{
		mGuildMemberList.Clear();
		byte memberNum = Com_Socket.Inst.Get<byte>(ref aMsg);
		for (int i = 0; i < memberNum; i++)
		{
			TGuildMemberData memberData = new TGuildMemberData(true);
			memberData.memberIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
			memberData.commonData.plId = Com_Socket.Inst.Get<uint>(ref aMsg);
			memberData.commonData.plPic = Com_Socket.Inst.Get<ushort>(ref aMsg);
			memberData.commonData.plPicLv = Com_Socket.Inst.Get<ushort>(ref aMsg);
			memberData.commonData.plLevel = Com_Socket.Inst.Get<ushort>(ref aMsg);
			memberData.commonData.plOnlineStat = Com_Socket.Inst.Get<byte>(ref aMsg);
			memberData.guildRank = Com_Socket.Inst.Get<byte>(ref aMsg);
			memberData.sacPoint = Com_Socket.Inst.Get<uint>(ref aMsg);
			memberData.totalSacPoint = Com_Socket.Inst.Get<uint>(ref aMsg);
			if (memberData.commonData.plId != mRolePlId)
			{
				mGuildMemberList.Add(memberData);
			}
		}
		ReSortGuildMemberList();
	}

	/// <summary>
	/// A join request approved (18,37): the new member goes to the end of the list as a plain
	/// member, known by id only until the list is fetched again, and the member count goes up.
	/// </summary>
	public static void AddGuildMember(uint plId)
	{
		byte nextIdx = 0;
		for (int i = 0; i < mGuildMemberList.Count; i++)
		{
			if (mGuildMemberList[i].commonData.plId == plId)
			{
				return;
			}
			if (mGuildMemberList[i].memberIdx >= nextIdx)
			{
				nextIdx = (byte)(mGuildMemberList[i].memberIdx + 1);
			}
		}
		TGuildMemberData memberData = new TGuildMemberData(true);
		memberData.memberIdx = nextIdx;
		memberData.commonData.plId = plId;
		memberData.guildRank = (byte)EGuildRank.Member;
		mGuildMemberList.Add(memberData);
		ChangeGuildMemberNum(1);
		SetMemberListReset();
	}

	/// <summary>
	/// A member expelled (18,40): drops the member and lowers the member count; the refresh for that
	/// player closes its info card if the card asked for it.
	/// </summary>
	public static void DelGuildMember(uint plId)
	{
		for (int i = 0; i < mGuildMemberList.Count; i++)
		{
			if (mGuildMemberList[i].commonData.plId == plId)
			{
				mGuildMemberList.RemoveAt(i);
				ChangeGuildMemberNum(-1);
				SetMemberListReset();
				break;
			}
		}
		GUIUpdateMag.UpdateUI(UpdateType.FriendsData, (int)plId);
	}

	/// <summary>
	/// A member's new guild rank (18,41). The player's own rank is mGuildRank, set by the handler.
	/// </summary>
	public static void ChangeMemberRank(uint plId, byte guildRank)
	{
		for (int i = 0; i < mGuildMemberList.Count; i++)
		{
			if (mGuildMemberList[i].commonData.plId == plId)
			{
				TGuildMemberData memberData = mGuildMemberList[i];
				memberData.guildRank = guildRank;
				mGuildMemberList[i] = memberData;
				break;
			}
		}
	}

	/// <summary>
	/// Orders the members for the list: the leader, then sub-leaders, then members; within a rank
	/// the online ones (plOnlineStat 0) first, then by contribution, highest first, then by their
	/// place in the server's list.
	/// </summary>
	public static void ReSortGuildMemberList()
	{
		mGuildMemberList.Sort(CompareGuildMember);
	}

	/// <summary>Clears the finish time of every guild building (no building in progress).</summary>
	public static void ClearAllBuildTime()
	{
		for (int i = 0; i < mSelfBuildAy.Length; i++)
		{
			mSelfBuildAy[i].buildTimeSec = 0;
		}
	}

	/// <summary>
	/// Keeps a gain of guild resource resIdx (0 to 2) from a stat update (3,0 type 85) until it is
	/// shown by ChkAddGuildRes.
	/// </summary>
	public static void AddGuildRes(int resIdx, int addNum)
	{
		if (resIdx >= 0 && resIdx < mAddGuildResAy.Length && addNum > 0)
		{
			mAddGuildResAy[resIdx] += (uint)addNum;
		}
	}

	/// <summary>
	/// True while a screen is in a flow that shows the kept gain itself when it ends (explore, bag,
	/// gacha result, guild quest) or a reward or level-up popup is up; the gain then waits for that
	/// flow's ChkAddGuildRes instead of popping up over it.
	/// </summary>
	public static bool NeedDelayAddGuildRes()
	{
		return UI022_Reward.IsExist
			|| UI022_LvUp.IsExist
			|| (UI004_Explore.IsExist && UI004_Explore.Inst.Visible)
			|| (UI023_BossExplore.IsExist && UI023_BossExplore.Inst.Visible)
			|| (UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
			|| (UI009_CashaponInfo.IsExist && UI009_CashaponInfo.Inst.Visible)
			|| (UI026_GuildQuest.IsExist && UI026_GuildQuest.Inst.Visible);
	}

	/// <summary>
	/// Shows the guild resources gained since the last call in the reward popup, one guild resource
	/// reward (kind GuildRes, resource id 1 to 3, amount) per resource, and forgets them. Nothing
	/// kept, nothing shown.
	/// </summary>
	public static void ChkAddGuildRes()
	{
		bool isAdd = false;
		for (int i = 0; i < mAddGuildResAy.Length; i++)
		{
			if (mAddGuildResAy[i] > 0)
			{
				UI022_Reward.SetReward((byte)ERewardKind.GuildRes, (uint)(i + 1), mAddGuildResAy[i]);
				mAddGuildResAy[i] = 0;
				isAdd = true;
			}
		}
		if (isAdd)
		{
			UI022_Reward.OpenReward();
		}
	}

	/// <summary>
	/// The member list changed: the member list screen re-sorts and redraws its rows the next time it
	/// is shown (UI026_MemberList.IsReset).
	/// </summary>
	private static void SetMemberListReset()
	{
		if (UI026_MemberList.IsExist)
		{
			UI026_MemberList.Inst.IsReset = true;
		}
	}

	private static int CompareGuildMember(TGuildMemberData a, TGuildMemberData b)
	{
		int result = GuildRankOrder(a.guildRank).CompareTo(GuildRankOrder(b.guildRank));
		if (result == 0)
		{
			result = (a.commonData.plOnlineStat == 0 ? 0 : 1).CompareTo(b.commonData.plOnlineStat == 0 ? 0 : 1);
		}
		if (result == 0)
		{
			result = b.sacPoint.CompareTo(a.sacPoint);
		}
		if (result == 0)
		{
			result = a.memberIdx.CompareTo(b.memberIdx);
		}
		return result;
	}

	private static int GuildRankOrder(byte guildRank)
	{
		if (guildRank == (byte)EGuildRank.Leader)
		{
			return 0;
		}
		if (guildRank == (byte)EGuildRank.SubLeader)
		{
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Changes the member count of the player's guild, and of the guild on the info screen when it
	/// is the same guild.
	/// </summary>
	private static void ChangeGuildMemberNum(int addNum)
	{
		mSelfGuildData.guildMemberNum = (ushort)Math.Max(0, mSelfGuildData.guildMemberNum + addNum);
		if (mTempGuildData.guildID == mGuildID)
		{
			mTempGuildData.guildMemberNum = (ushort)Math.Max(0, mTempGuildData.guildMemberNum + addNum);
		}
	}
}
