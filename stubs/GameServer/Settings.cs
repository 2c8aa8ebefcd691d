// Part of the game server stand-in: the settings screen and the player's own info (protocol notes
// 3.1): opening the settings (2,6), redeeming a serial code (2,7), binding a Facebook account
// (2,8), the head picture (2,4), and claiming an achievement (17,1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>A serial code the server hands out: what it gives, and whether it has run out.</summary>
	public sealed class SerialCode
	{
		public readonly byte Kind;
		public readonly uint Pra1;
		public readonly uint Pra2;
		public readonly bool Expired;

		public SerialCode(byte kind, uint pra1, uint pra2, bool expired)
		{
			Kind = kind;
			Pra1 = pra1;
			Pra2 = pra2;
			Expired = expired;
		}
	}

	/// <summary>One Achievement row: the condition (kind, what, target) and up to three rewards.</summary>
	public sealed class AchRow
	{
		public ushort Id;
		public byte CondKind;
		public uint CondPra;
		public uint Target;
		public readonly List<TRewardData> Rewards = new List<TRewardData>();
	}

	public sealed partial class Account
	{
		/// <summary>Serial codes this account redeemed (each once per account).</summary>
		public readonly HashSet<string> UsedCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The Facebook id this account is bound to (empty none).</summary>
		public string FacebookId = string.Empty;
	}

	public static partial class Handlers
	{
		/// <summary>
		/// The serial codes this server knows (case is ignored): a welcome gift of gems, a starter
		/// action card (ERewardKind 10, card 1), and a spring campaign code that has run out.
		/// </summary>
		public static readonly Dictionary<string, SerialCode> SerialCodes = new Dictionary<string, SerialCode>(StringComparer.OrdinalIgnoreCase)
		{
			{ "WELCOME", new SerialCode(RewardCash, 5, 0, false) },
			{ "ENERGY", new SerialCode(10, 1, 1, false) },
			{ "SPRING", new SerialCode(RewardMoney, 500, 0, true) },
		};

		// NetMsg_002_007 results: 0 accepted (30281), 1 unknown code (30282), 2 already used (30283),
		// 3 run out (30284).
		const byte CodeOk = 0, CodeUnknown = 1, CodeUsed = 2, CodeExpired = 3;

		/// <summary>
		/// 2,6 open the settings (no payload; UI001_Menu waits on 2,6). Reply 2,6: u8 how many roles
		/// were made with this player's invite code, str the invite code (NetMsg_002_006 then shows
		/// UI021_Setting).
		/// </summary>
		[Msg(2, 6)]
		static void SettingsOpen(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			int invited = 0;
			foreach (Account o in s.World.Accounts.Values)
			{
				if (o.HasRole && o.InvitedBy == a.PlId) invited++;
			}
			Log.Line("settings open acc=" + a.Name + " invited=" + invited);
			s.Send(2, 6, new Writer().U8((byte)Math.Min(invited, byte.MaxValue)).Str(a.InviteCode));
		}

		/// <summary>
		/// 2,7 redeem a serial code: str code. Reply 2,7 u8: 0 accepted (its reward comes first, as
		/// 3,0), 1 no such code, 2 this account already used it, 3 the code has run out.
		/// </summary>
		[Msg(2, 7)]
		static void SerialRedeem(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			string code = r.Str().Trim();
			SerialCode c;
			byte ret;
			if (!SerialCodes.TryGetValue(code, out c)) ret = CodeUnknown;
			else if (a.UsedCodes.Contains(code)) ret = CodeUsed;
			else if (c.Expired) ret = CodeExpired;
			else ret = CodeOk;
			Log.Line("serial code \"" + code + "\" ret=" + ret + " acc=" + a.Name);
			if (ret == CodeOk)
			{
				a.UsedCodes.Add(code);
				GiveAnyReward(s, a, c.Kind, c.Pra1, c.Pra2);
			}
			s.Send(2, 7, new Writer().U8(ret));
		}

		/// <summary>
		/// 2,8 bind an SNS account: u8 sns (1 Facebook), str access token. Reply 2,8: u16 sns, u8 0
		/// bound / 1 taken by another player / 2 not verified. No Facebook server is reachable from
		/// here, so no token can be verified: the answer is 2 (an account already bound answers 1).
		/// </summary>
		[Msg(2, 8)]
		static void SnsBind(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte sns = r.U8();
			string token = r.Str();
			byte stat = a.FacebookId.Length > 0 ? (byte)1 : (byte)2;
			Log.Line("sns bind sns=" + sns + " token=" + (token.Length > 0 ? "yes" : "no") + " stat=" + stat + " acc=" + a.Name);
			s.Send(2, 8, new Writer().U16(sns).U8(stat));
		}

		/// <summary>
		/// 2,4 head picture: u8 bag page (0 equipped), u8 slot (1-based; an equipped slot is its
		/// position + 1), u16 card id; 0, 0, 0 resets it. No reply is waited on: the client shows a
		/// card it picked at once; a reset (or a card the player does not hold) is answered with 3,0
		/// type 49 (HeadTexID) then 43 (HeadTexLV), which redraws the picture.
		/// </summary>
		[Msg(2, 4)]
		static void HeadPicture(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte page = r.U8();
			byte slot = r.U8();
			ushort card = r.U16();
			if (page == 0 && slot == 0 && card == 0)
			{
				a.Role.HeadTexID = 0;
				a.Role.HeadTexLV = 0;
				Log.Line("head picture reset acc=" + a.Name);
			}
			else
			{
				TBagCardData c = new TBagCardData(true);
				if (page == 0 && slot >= 1 && slot <= a.Equip.CardDataAy.Length) c = a.Equip.CardDataAy[slot - 1];
				else if (page >= 1 && page <= a.Bag.bagVolume && slot >= 1 && slot <= ClientSizes.BagSlots) c = a.Bag.RoleBagAy[page - 1].CardDataAy[slot - 1];
				if (c.cardId == 0 || c.cardId != card)
				{
					Log.Line("head picture refused page=" + page + " slot=" + slot + " card=" + card + " acc=" + a.Name);
				}
				else
				{
					a.Role.HeadTexID = c.cardId;
					a.Role.HeadTexLV = c.rank;
					Log.Line("head picture card=" + c.cardId + " rank=" + c.rank + " acc=" + a.Name);
					return;
				}
			}
			SendStatU16(s, 49, a.Role.HeadTexID);
			SendStatU16(s, 43, a.Role.HeadTexLV);
		}

		static Dictionary<ushort, AchRow> sAch;

		/// <summary>The Achievement table's rows by id.</summary>
		public static Dictionary<ushort, AchRow> AchRows
		{
			get
			{
				if (sAch == null)
				{
					Dictionary<ushort, AchRow> t = new Dictionary<ushort, AchRow>();
					foreach (JsonElement e in TableRows.Rows("Achievement", null))
					{
						AchRow row = new AchRow();
						row.Id = (ushort)e.GetProperty("achId").GetInt32();
						JsonElement cond = e.GetProperty("achCond");
						row.CondKind = (byte)cond.GetProperty("condKind").GetInt32();
						row.CondPra = (uint)TableRows.At(cond, "praAy", 0);
						row.Target = (uint)TableRows.At(cond, "praAy", 1);
						foreach (JsonElement w in TableRows.Items(e, "achFinRewardAy"))
						{
							TRewardData d = TableRows.Reward(w);
							if (d.rewardKind != 0) row.Rewards.Add(d);
						}
						t[row.Id] = row;
					}
					sAch = t;
				}
				return sAch;
			}
		}


		/// <summary>
		/// The account's present value for an achievement condition (EAchCondKind), as GAchMgr
		/// counts it from what the server keeps; -1 for a kind this server does not keep.
		/// </summary>
		static long AchNow(Account a, AchRow row)
		{
			TAchValueData v = a.AchValue;
			switch (row.CondKind)
			{
				case 1: return AchCount(v.workCount, row.CondPra);
				case 2: return AchCount(v.studyCount, row.CondPra);
				case 3: return AchCount(v.enhanceCount, row.CondPra);
				case 4: return AchCount(v.rankUpCount, row.CondPra);
				case 5: return AchCount(v.dateCount, row.CondPra);
				case 6: return AchCount(v.chatCount, row.CondPra);
				case 7: return AchCount(v.exploreCount, row.CondPra);
				case 8:
				{
					long best = 0;
					for (int i = 0; i < a.Club.ClubData.Length; i++)
					{
						if (row.CondPra == 0 || row.CondPra == i + 1) best = Math.Max(best, a.Club.ClubData[i].LV);
					}
					return best;
				}
				case 10: return a.Role.LV;
				case 11: return a.Role.Coin;
				case 15: return v.cardCollectSetNum;
				case 16: return v.pkResultCount[0];
				case 19: return v.highestCardPower;
				case 20: return v.highestCardHp;
				case 21: return AchCount(v.getCardRankCount, row.CondPra);
				case 22: return v.hiddenEnd;
			}
			return -1;
		}

		/// <summary>Entry pra (1-based) of a counter array, or the sum of all for 0 (GAchMgr.GetCount).</summary>
		static long AchCount(uint[] counts, uint pra)
		{
			long sum = 0;
			for (int i = 0; i < counts.Length; i++)
			{
				if (pra == 0 || pra == i + 1) sum += counts[i];
			}
			return sum;
		}

		/// <summary>
		/// 17,1 claim an achievement: u16 id. Reply 17,1: u16 id, u8 1 claimed (its rewards come
		/// first, as 3,0 / 5,8; the client then shows them) or u8 0 refused (unknown, already
		/// claimed, or its condition not reached).
		/// </summary>
		[Msg(17, 1)]
		static void AchClaim(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			AchRow row;
			string why = null;
			long now = 0;
			if (!AchRows.TryGetValue(id, out row) || id < 1 || id > ClientSizes.AchMark * 8) why = "unknown";
			else if ((a.AchMark[(id - 1) >> 3] & (1 << ((id - 1) & 7))) != 0) why = "already claimed";
			else if ((now = AchNow(a, row)) < 0) why = "condition kind " + row.CondKind + " is not kept here";
			else if (now < row.Target) why = "at " + now + " of " + row.Target;
			if (why != null)
			{
				Log.Line("achievement " + id + " refused (" + why + ") acc=" + a.Name);
				s.Send(17, 1, new Writer().U16(id).U8(0));
				return;
			}
			a.AchMark[(id - 1) >> 3] |= (byte)(1 << ((id - 1) & 7));
			Log.Line("achievement " + id + " claimed acc=" + a.Name);
			foreach (TRewardData d in row.Rewards)
			{
				GiveAnyReward(s, a, d.rewardKind, d.rewardPraAy[0], d.rewardPraAy[1]);
			}
			s.Send(17, 1, new Writer().U16(id).U8(1));
		}
	}
}
