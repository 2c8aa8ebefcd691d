// Part of the game server stand-in: a fight between two teams of cards and its battle report, the
// 7,1 that BattleSys.SetMsg reads and UI005_Battle plays (protocol notes 2.6). Any area that fights
// (explore, PK, boss raid, guild battle, cheer) builds a Battle, adds the cards, calls Fight and
// sends Report(). Card strength comes from the card tables as GCardSys computes it; the step kinds
// and battle kinds are the game's own EBattleFunc / EBattleKind values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	/// <summary>One card in a fight: its report slot (1..5 own, 6..10 enemy) and its fighting values.</summary>
	public sealed class Fighter
	{
		public TBagCardData Card;
		public byte Slot;
		public uint MaxHp;
		public uint Hp;
		public uint Atk;
		public CardStats.SkillRow Skill;
		/// <summary>Rates in percent (CardMark mark1 dodgeRate / criRate).</summary>
		public int Dodge, Crit;
		/// <summary>Running sums: a skill fires each time its sum passes 10000 (probability in 1/10000), a dodge or a critical hit each time its sum passes 100.</summary>
		public int SkillSum, DodgeSum, CritSum;

		public bool Alive { get { return Hp > 0; } }
	}

	/// <summary>
	/// A fight and its 7,1 report. Rules the client relies on: the first own and enemy fighters are
	/// the highest live slots and a fallen one is followed by the nearest live lower slot
	/// (UI005_Battle.GetNextFighterIdx); helper and combo steps come before the first DAMAGE or
	/// SKILL (call FriendHelp before Fight); a card that falls gets a CARD_FALL step after the hit;
	/// the result step (ResultKind) is the last recorded step, reward lines (REWARD_DATA) after it.
	/// </summary>
	public sealed class Battle
	{
		public const int SideSize = 5;
		/// <summary>Blows before a fight that nobody wins is called lost for the own side.</summary>
		public const int MaxBlows = 300;

		public readonly byte Kind;
		public readonly ushort Id;
		public readonly List<Fighter> Own = new List<Fighter>();
		public readonly List<Fighter> Enemy = new List<Fighter>();
		public readonly List<TRewardData> Rewards = new List<TRewardData>();
		/// <summary>Header byte BattleSys keeps as CanContinue.</summary>
		public byte CanContinue;
		/// <summary>WAR_END prices; both 0 means the loss offers no revive.</summary>
		public ushort RevivePrice, PowerRevivePrice;
		/// <summary>WAR_END result: 1 the own side won, 0 it lost.</summary>
		public byte Result;
		/// <summary>
		/// The result step: WAR_END (u8 result, u16 revive price, u16 power revive price) unless an
		/// area ends on its own (PLAYER_WIN for a duel, PLAYER_FAIL for a cheer,
		/// COROSSEUM_PLAYER_FAIL, ARENA_PLAYER_FAIL, see EBattleFunc); then ResultFields writes its
		/// fields after the result byte.
		/// </summary>
		public EBattleFunc ResultKind = EBattleFunc.WAR_END;
		public Action<Writer> ResultFields;
		/// <summary>The part after the steps that BattleSys reads by battle kind (names, help data).</summary>
		public Action<Writer> Tail;
		/// <summary>Counts of the steps written, by EBattleFunc, for the log.</summary>
		public readonly SortedDictionary<byte, int> StepCount = new SortedDictionary<byte, int>();

		readonly Writer mSteps = new Writer();
		int mStepNum;
		readonly List<ushort> mOwnCombos = new List<ushort>();
		readonly List<ushort> mEnemyCombos = new List<ushort>();
		/// <summary>Max and current hit points of each card as the fight opens (after combos), for the report.</summary>
		readonly Dictionary<Fighter, uint[]> mStart = new Dictionary<Fighter, uint[]>();

		public Battle(byte kind, ushort id)
		{
			Kind = kind;
			Id = id;
		}

		/// <summary>Adds a card to the own side (slot 1, 2 ...); at most five. Hp below 0 means full.</summary>
		public Fighter AddOwn(TBagCardData card, long hp = -1) { return Add(Own, 1, card, hp); }

		/// <summary>Adds a card to the enemy side (slot 6, 7 ...); at most five. Hp below 0 means full.</summary>
		public Fighter AddEnemy(TBagCardData card, long hp = -1) { return Add(Enemy, SideSize + 1, card, hp); }

		Fighter Add(List<Fighter> side, int first, TBagCardData card, long hp)
		{
			if (side.Count >= SideSize || card.cardId == 0) return null;
			Fighter f = CardStats.Make(card);
			f.Slot = (byte)(first + side.Count);
			if (hp >= 0 && hp < f.MaxHp) f.Hp = (uint)hp;
			// The sums start part way, by slot, so that dodges and critical hits fall at different
			// blows, and the same teams always fight the same fight.
			f.DodgeSum = f.Slot * 37 % 100;
			f.CritSum = (f.Slot * 53 + 11) % 100;
			side.Add(f);
			return f;
		}

		/// <summary>Multiplies a side's attack and hit points (a revive with strength, a helper).</summary>
		public void Boost(bool own, float atk, float hp)
		{
			foreach (Fighter f in own ? Own : Enemy)
			{
				f.Atk = (uint)Math.Max(1, f.Atk * atk);
				bool full = f.Hp == f.MaxHp;
				f.MaxHp = (uint)Math.Max(1, f.MaxHp * hp);
				f.Hp = full ? f.MaxHp : Math.Min(f.Hp, f.MaxHp);
			}
		}

		/// <summary>
		/// A friend's card helps the own side: the REWARD step (shown as the friend panel: card,
		/// level, and the card whose ability it lends) and that ability on the own side.
		/// </summary>
		public void FriendHelp(ushort card, ushort level)
		{
			Step(EBattleFunc.REWARD).U16(card).U16(level).U16(card);
			CardStats.MarkBonus(CardStats.CardMark2(card), out float atk, out float hp);
			Boost(true, atk, hp);
		}

		/// <summary>
		/// Runs the fight: the combos of each side (RANDOM_CMBO, with their ability), then blows
		/// in turn, own side first, until a side has no card standing (or MaxBlows: lost); then
		/// the result step and, after a win, the reward lines. Sets Result. The accounts (may be
		/// null) are the sides' owners, whose relations count for combos.
		/// </summary>
		public void Fight(Account ownAccount = null, Account enemyAccount = null)
		{
			Combos(Own, ownAccount, mOwnCombos, 1);
			Combos(Enemy, enemyAccount, mEnemyCombos, 2);
			foreach (Fighter f in Own) mStart[f] = new uint[] { f.MaxHp, f.Hp };
			foreach (Fighter f in Enemy) mStart[f] = new uint[] { f.MaxHp, f.Hp };
			bool ownTurn = true;
			for (int blow = 0; blow < MaxBlows && Active(Own) != null && Active(Enemy) != null; blow++)
			{
				Fighter a = Active(ownTurn ? Own : Enemy);
				Fighter t = Active(ownTurn ? Enemy : Own);
				Blow(a, t);
				ownTurn = !ownTurn;
			}
			Result = (byte)(Active(Own) != null && Active(Enemy) == null ? BattleSys.win_kind.WinKindNormal : BattleSys.win_kind.WinKindNormalLose);
			Writer end = Step(ResultKind).U8(Result);
			if (ResultFields != null) ResultFields(end);
			else if (ResultKind == EBattleFunc.WAR_END) end.U16(RevivePrice).U16(PowerRevivePrice);
			if (Result == (byte)BattleSys.win_kind.WinKindNormal)
			{
				foreach (TRewardData r in Rewards)
				{
					Step(EBattleFunc.REWARD_DATA).U8(r.rewardKind).U32(r.rewardPraAy[0]).U32(r.rewardPraAy[1]);
				}
			}
		}

		/// <summary>A reward line shown after a win (the caller grants it).</summary>
		public void Reward(byte kind, uint pra1, uint pra2)
		{
			TRewardData r = new TRewardData(true);
			r.rewardKind = kind;
			r.rewardPraAy[0] = pra1;
			r.rewardPraAy[1] = pra2;
			Rewards.Add(r);
		}

		/// <summary>The fighter of a side: its highest slot still standing.</summary>
		static Fighter Active(List<Fighter> side)
		{
			for (int i = side.Count - 1; i >= 0; i--)
			{
				if (side[i].Alive) return side[i];
			}
			return null;
		}

		void Blow(Fighter a, Fighter t)
		{
			float mul = 1f;
			if (a.Skill != null && a.Skill.Probability > 0)
			{
				a.SkillSum += a.Skill.Probability;
				if (a.SkillSum >= 10000)
				{
					a.SkillSum -= 10000;
					Step(EBattleFunc.SKILL).U8(a.Slot).U16(a.Skill.Id);
					if (a.Skill.Kind == 1)
					{
						// A healing skill (TSkillData kind 1) gives back the part of the hit points above 100 %.
						uint heal = (uint)Math.Max(1, a.MaxHp * (a.Skill.Rate - 10000) / 10000);
						a.Hp = Math.Min(a.MaxHp, a.Hp + heal);
						Step(EBattleFunc.DODGE).U8(a.Slot).U32(a.Hp);
						return;
					}
					mul = a.Skill.Rate / 10000f;
				}
			}
			t.DodgeSum += t.Dodge;
			if (mul == 1f && t.DodgeSum >= 100)
			{
				t.DodgeSum -= 100;
				Step(EBattleFunc.DAMAGE).U8(a.Slot).U8(t.Slot).U8((byte)BattleSys.attack_result.ATKTargetEscape).U32(0).U32(t.Hp);
				return;
			}
			a.CritSum += a.Crit;
			if (a.CritSum >= 100)
			{
				a.CritSum -= 100;
				mul *= 1.5f;
			}
			uint damage = (uint)Math.Max(1, a.Atk * mul);
			t.Hp = damage >= t.Hp ? 0 : t.Hp - damage;
			Step(EBattleFunc.DAMAGE).U8(a.Slot).U8(t.Slot).U8(0).U32(damage).U32(t.Hp);
			if (!t.Alive)
			{
				Step(EBattleFunc.CARD_FALL).U8(t.Slot);
			}
		}

		/// <summary>
		/// The combos a side's cards make (Combo rows: every item on the side, kind 1 items by card
		/// id, other kinds by the card's NPC; an item's love points need that relation). Each is a
		/// RANDOM_CMBO step (side 1 own, 2 enemy) and adds its ability to the side.
		/// </summary>
		void Combos(List<Fighter> side, Account owner, List<ushort> found, byte who)
		{
			foreach (CardStats.ComboRow c in CardStats.Combos)
			{
				bool all = c.Items.Count > 0;
				for (int i = 0; i < c.Items.Count && all; i++)
				{
					bool has = false;
					foreach (Fighter f in side)
					{
						if (c.Kind == 1 ? f.Card.cardId == c.Items[i] : CardStats.NpcOf(f.Card.cardId) == c.Items[i]) has = true;
					}
					ushort npc = c.Kind == 1 ? CardStats.NpcOf(c.Items[i]) : c.Items[i];
					int rel = npc >= 10001 && npc <= 10005 ? npc - 10001 : (npc == 10007 ? 5 : -1);
					if (c.Love[i] > 0 && (owner == null || rel < 0 || owner.Relation.relationAy[rel].Preference < c.Love[i])) has = false;
					all = has;
				}
				if (!all) continue;
				found.Add(c.Id);
				Step(EBattleFunc.RANDOM_CMBO).U8(who).U16(c.Id);
				CardStats.MarkBonus(c.Mark2, out float atk, out float hp);
				Boost(who == 1, atk, hp);
			}
		}

		Writer Step(EBattleFunc kind)
		{
			mStepNum++;
			byte k = (byte)kind;
			StepCount[k] = StepCount.TryGetValue(k, out int n) ? n + 1 : 1;
			return mSteps.U8(k);
		}

		/// <summary>
		/// The 7,1 payload: u8 0 (play), u8 kind, u16 id, u8 canContinue, both sides (u8 count,
		/// per card u8 slot, the 16-byte card, u32 max hp, u32 hp), u16 steps, the steps, the tail.
		/// The sides are written as they stood when the blows began.
		/// </summary>
		public byte[] Report()
		{
			Writer w = new Writer().U8(0).U8(Kind).U16(Id).U8(CanContinue);
			WriteSide(w, Own);
			WriteSide(w, Enemy);
			w.U16(mStepNum).Bytes(mSteps.ToArray());
			if (Tail != null) Tail(w);
			return w.ToArray();
		}

		void WriteSide(Writer w, List<Fighter> side)
		{
			w.U8(side.Count);
			foreach (Fighter f in side)
			{
				uint[] hp;
				if (!mStart.TryGetValue(f, out hp)) hp = new uint[] { f.MaxHp, f.Hp };
				w.U8(f.Slot);
				Handlers.WriteCard(w, f.Card);
				w.U32(hp[0]).U32(hp[1]);
			}
		}

		/// <summary>One line for the log: result, steps by kind, combos.</summary>
		public string Summary()
		{
			StringBuilder b = new StringBuilder();
			b.Append("result=").Append(Result == 1 ? "win" : "lose").Append(" steps=").Append(mStepNum);
			foreach (KeyValuePair<byte, int> k in StepCount) b.Append(' ').Append((EBattleFunc)k.Key).Append('=').Append(k.Value);
			if (mOwnCombos.Count > 0) b.Append(" combos=").Append(string.Join(",", mOwnCombos));
			return b.ToString();
		}
	}

	/// <summary>
	/// The card values a fight needs, read from the readable tables (Card, CardMark, Skill, Combo)
	/// and computed as GCardSys does: hit points and attack are the mark1 base plus level and rank
	/// growth, times the rarity bonus, times the card's own ability (mark2 effects 5 and 6).
	/// </summary>
	public static class CardStats
	{
		public sealed class CardRow { public ushort Id; public byte Kind; public ushort Npc; public byte Rarity; public ushort Mark1, Mark2, Skill; }
		public sealed class Mark1Row { public int HpBase, HpRank, HpLv, SpBase, SpRank, SpLv, Dodge, Crit; }
		public sealed class Mark2Row { public int Eff1, Pra1, Eff2, Pra2; }
		public sealed class SkillRow { public ushort Id; public byte Kind; public int Rate, Probability; }
		public sealed class ComboRow { public ushort Id, Mark2; public byte Kind; public List<ushort> Items = new List<ushort>(); public List<int> Love = new List<int>(); }

		public static readonly Dictionary<ushort, CardRow> Cards = new Dictionary<ushort, CardRow>();
		static readonly Dictionary<ushort, Mark1Row> sMark1 = new Dictionary<ushort, Mark1Row>();
		static readonly Dictionary<ushort, Mark2Row> sMark2 = new Dictionary<ushort, Mark2Row>();
		static readonly Dictionary<int, int> sRarity = new Dictionary<int, int>();
		static readonly Dictionary<ushort, SkillRow> sSkills = new Dictionary<ushort, SkillRow>();
		public static readonly List<ComboRow> Combos = new List<ComboRow>();
		static bool sLoaded;
		static readonly object sLock = new object();

		static void Load()
		{
			lock (sLock)
			{
				if (sLoaded) return;
				sLoaded = true;
				foreach (JsonElement r in TableRows.Rows("Card", null))
				{
					CardRow c = new CardRow();
					c.Id = (ushort)TableRows.Num(r, "cardId");
					c.Kind = (byte)TableRows.Num(r, "cardKind");
					c.Npc = (ushort)TableRows.Num(r, "npcId");
					c.Rarity = (byte)TableRows.Num(r, "cardRarity");
					c.Mark1 = (ushort)TableRows.At(r, "cardMarkAy", 0);
					c.Mark2 = (ushort)TableRows.At(r, "cardMarkAy", 1);
					c.Skill = (ushort)TableRows.Num(r, "cardSkill");
					Cards[c.Id] = c;
				}
				foreach (JsonElement r in TableRows.Rows("CardMark", "mCardMark1DataDic"))
				{
					Mark1Row m = new Mark1Row();
					m.HpBase = (int)TableRows.Num(r, "hpBase"); m.HpRank = (int)TableRows.Num(r, "hpRankGrow"); m.HpLv = (int)TableRows.Num(r, "hpLvGrow");
					m.SpBase = (int)TableRows.Num(r, "spBase"); m.SpRank = (int)TableRows.Num(r, "spRankGrow"); m.SpLv = (int)TableRows.Num(r, "spLvGrow");
					m.Dodge = (int)TableRows.Num(r, "dodgeRate"); m.Crit = (int)TableRows.Num(r, "criRate");
					sMark1[(ushort)TableRows.Num(r, "markId")] = m;
				}
				foreach (JsonElement r in TableRows.Rows("CardMark", "mCardMark2DataDic"))
				{
					Mark2Row m = new Mark2Row();
					m.Eff1 = (int)TableRows.Num(r, "effId1"); m.Pra1 = (int)TableRows.At(r, "pra1Ay", 0);
					m.Eff2 = (int)TableRows.Num(r, "effId2"); m.Pra2 = (int)TableRows.At(r, "pra2Ay", 0);
					sMark2[(ushort)TableRows.Num(r, "markId")] = m;
				}
				foreach (JsonElement r in TableRows.Rows("CardMark", "mCardRarityDataDic"))
				{
					sRarity[(int)TableRows.Num(r, "rarity")] = (int)TableRows.Num(r, "bonus");
				}
				foreach (JsonElement r in TableRows.Rows("Skill", null))
				{
					SkillRow s = new SkillRow();
					s.Id = (ushort)TableRows.Num(r, "skillId");
					s.Kind = (byte)TableRows.Num(r, "kind");
					s.Rate = (int)TableRows.Num(r, "damagerate");
					s.Probability = (int)TableRows.Num(r, "probability");
					sSkills[s.Id] = s;
				}
				foreach (JsonElement r in TableRows.Rows("Combo", null))
				{
					ComboRow c = new ComboRow();
					c.Id = (ushort)TableRows.Num(r, "comboID");
					c.Mark2 = (ushort)TableRows.Num(r, "mark2ID");
					c.Kind = (byte)TableRows.Num(r, "comboKind");
					foreach (JsonElement it in TableRows.Items(r, "comboItemAy"))
					{
						ushort id = (ushort)TableRows.Num(it, "itemId");
						if (id == 0) continue;
						c.Items.Add(id);
						c.Love.Add((int)TableRows.Num(it, "needLovePoint"));
					}
					// Kinds 2 and 4 are made of stats, not cards: no team makes them.
					if (c.Kind != 2 && c.Kind != 4) Combos.Add(c);
				}
				Log.Line("battle data: cards=" + Cards.Count + " skills=" + sSkills.Count + " combos=" + Combos.Count);
			}
		}

		public static CardRow Row(ushort cardId)
		{
			Load();
			CardRow c;
			return Cards.TryGetValue(cardId, out c) ? c : null;
		}

		public static ushort NpcOf(ushort cardId)
		{
			CardRow c = Row(cardId);
			return c != null ? c.Npc : (ushort)0;
		}

		/// <summary>The ability (mark2) a card row carries, which it lends as a helper.</summary>
		public static ushort CardMark2(ushort cardId)
		{
			CardRow c = Row(cardId);
			return c != null ? c.Mark2 : (ushort)0;
		}

		/// <summary>Attack and hit point multipliers of an ability (GCardSys.GetMark2AtkBonus / GetMark2HPBonus).</summary>
		public static void MarkBonus(ushort mark2, out float atk, out float hp)
		{
			Load();
			atk = 1f;
			hp = 1f;
			Mark2Row m;
			if (mark2 == 0 || !sMark2.TryGetValue(mark2, out m)) return;
			foreach (int[] e in new int[][] { new int[] { m.Eff1, m.Pra1 }, new int[] { m.Eff2, m.Pra2 } })
			{
				if (e[0] == 6) atk += e[1] / 10000f;
				else if (e[0] == 16) atk -= e[1] / 10000f;
				else if (e[0] == 5) hp += e[1] / 10000f;
				else if (e[0] == 15) hp -= e[1] / 10000f;
			}
		}

		/// <summary>A card as a fighter, at full hit points.</summary>
		public static Fighter Make(TBagCardData card)
		{
			Load();
			Fighter f = new Fighter();
			f.Card = card;
			CardRow c = Row(card.cardId);
			Mark1Row m = null;
			if (c != null) sMark1.TryGetValue(c.Mark1, out m);
			int bonus = 0;
			if (c != null) sRarity.TryGetValue(c.Rarity, out bonus);
			int lv = card.ranklv, rank = card.rank;
			uint hp = 1, atk = 1;
			if (m != null)
			{
				// GCardSys.GetBaseHP / GetBaseAtk keep the low 16 bits, and GetCardHP / GetCardAtk cast again.
				hp = (ushort)((ushort)(m.HpBase + lv * m.HpLv + rank * m.HpRank) * (bonus / 10000f));
				atk = (ushort)((ushort)(m.SpBase + lv * m.SpLv + rank * m.SpRank) * (bonus / 10000f));
				f.Dodge = m.Dodge;
				f.Crit = m.Crit;
			}
			MarkBonus(GameData.KindOf(card.cardId) == 3 || GameData.KindOf(card.cardId) == 5 ? (ushort)0 : card.mark2id, out float atkMul, out float hpMul);
			f.MaxHp = (uint)Math.Max(1, hp * hpMul);
			f.Hp = f.MaxHp;
			f.Atk = (uint)Math.Max(1, atk * atkMul);
			if (c != null && c.Skill != 0) sSkills.TryGetValue(c.Skill, out f.Skill);
			return f;
		}
	}
}
