// Stand-in for the game's town prefabs (T_School, T_Shop, the CS##### figures and the CB##### models): the objects they hold that the scripts expect and never create themselves.
using HarmonyLib;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The town terrains are prefabs whose placed objects carry the game's scripts with their
	/// inspector values: the girls and the info broker (Com_NpcController, layer 11), the study,
	/// work, club and hospital boards (Com_EventController on layer 9 with a Com_SignBoard label).
	/// The blank art has none of them, so they are added to every copy of a terrain as it is
	/// made, each with its values set before it wakes, as a prefab's are. A town figure
	/// (CS#####) sits on layer 11, the layer Com_MainCam takes as a character. A girl's model
	/// (CB#####, CB#####_n) holds her touch points for home mode: a child for each ETouchPoint
	/// named after it (Head, Hand, Mouth, Breast) on the character layer, with a collider and its
	/// Com_HomeModeTouchPos.
	/// </summary>
	public static class TownPrefabs
	{
		public static void Apply()
		{
			Harmony harmony = new Harmony("player.townprefabs");
			harmony.Patch(AccessTools.Method(AccessTools.TypeByName("UnityEngine.Cloner"), "Clone"),
				postfix: new HarmonyMethod(typeof(TownPrefabs).GetMethod("Made")));
		}

		public static void Made(Object original, Object __result)
		{
			GameObject go = __result as GameObject;
			if (go == null || !(original is GameObject))
			{
				return;
			}
			string name = original.name;
			if (name == "T_School")
			{
				Npc(go, 10001, EEventKind.CharClick);
				Npc(go, 10002, EEventKind.CharClick);
				Npc(go, 10003, EEventKind.CharClick);
				Sign(go, "SignStudy1", EEventKind.DoStudy, 1, ESignType.Study);
				Sign(go, "SignStudy2", EEventKind.DoStudy, 2, ESignType.Study);
				Sign(go, "SignClub", EEventKind.DoClub, 0, ESignType.Club);
			}
			else if (name == "T_Shop")
			{
				Npc(go, 10004, EEventKind.CharClick);
				Npc(go, 10005, EEventKind.CharClick);
				Npc(go, 10007, EEventKind.CharClick);
				Npc(go, 10020, EEventKind.Tipster);
				Sign(go, "SignWork1", EEventKind.DoWork, 1, ESignType.Work);
				Sign(go, "SignWork2", EEventKind.DoWork, 2, ESignType.Work);
				Sign(go, "SignHospital", EEventKind.Hospital, 0, ESignType.Hospital);
			}
			else if (name.Length == 7 && name.StartsWith("CS"))
			{
				go.layer = 11;
			}
			else if (name.StartsWith("CB") && (name.Length == 7 || name[7] == '_'))
			{
				foreach (ETouchPoint point in System.Enum.GetValues(typeof(ETouchPoint)))
				{
					if (point != ETouchPoint.None) TouchPoint(go, point);
				}
			}
		}

		/// <summary>An object made inactive, filled, placed, then woken.</summary>
		private static GameObject Placed(GameObject parent, string name, int layer)
		{
			GameObject g = new GameObject(name);
			g.SetActive(false);
			g.layer = layer;
			g.transform.parent = parent.transform;
			return g;
		}

		private static void Npc(GameObject terrain, int npcId, EEventKind kind)
		{
			GameObject g = Placed(terrain, "Npc" + npcId, 11);
			Com_NpcController c = g.AddComponent<Com_NpcController>();
			c.mNpcId = npcId;
			c.mEventKind = kind;
			g.SetActive(true);
		}

		private static void TouchPoint(GameObject model, ETouchPoint point)
		{
			GameObject g = Placed(model, point.ToString(), 11);
			g.AddComponent<BoxCollider>();
			g.AddComponent<Com_HomeModeTouchPos>().mTouchPoint = point;
			g.SetActive(true);
		}

		private static void Sign(GameObject terrain, string name, EEventKind kind, int sub, ESignType sign)
		{
			GameObject g = Placed(terrain, name, (int)E_LAYER.COLLIDER_ACT);
			Com_EventController c = g.AddComponent<Com_EventController>();
			c.mEventKind = kind;
			c.mSubKind = sub;
			GameObject board = Placed(g, "Board", 0);
			board.AddComponent<UILabel>();
			Com_SignBoard s = board.AddComponent<Com_SignBoard>();
			s.mSignType = sign;
			s.mSubType = sub;
			board.SetActive(true);
			g.SetActive(true);
		}
	}
}
