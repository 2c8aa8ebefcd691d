using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game server list.
/// </summary>
public static partial class GData
{
	/// <summary>
	/// Reads the game server list GConst.GAME_SERVER_IP_FILE ("ServerIP.txt") from the data server
	/// (RMSGlobal.GetDataServerUrl). Text, one server a line (lines split on "\n", a trailing "\r"
	/// dropped, empty lines skipped), fields split on "||":
	/// <code>serverNo||name||ip1||ip2...</code>
	/// e.g. "1||Server 1||127.0.0.1". A line with fewer than three fields or a server number that is
	/// not a u16 is skipped. Fills mServerDataDic, picks the server saved in GPlayerPrefs.GSNo if the
	/// list has it, else the first one, sets mServerNO and GDefine.GAME_SERVER_IP (its first address)
	/// and sets the download step to SvrListOk. A failed fetch or an empty list sets SomeError, and
	/// Main shows message 2012.
	/// </summary>
	public static IEnumerator LoadGameServerIP()
	{
		WWW www = new WWW(RMSGlobal.GetDataServerUrl(GConst.GAME_SERVER_IP_FILE, 0));
		yield return www;

		mServerDataDic.Clear();
		if (www.error == null)
		{
			string[] lineAy = www.text.Split(RMSGlobal.SPLIT_STRENDL, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < lineAy.Length; i++)
			{
				string[] fieldAy = lineAy[i].TrimEnd('\r').Split(RMSGlobal.SPLIT_STR, StringSplitOptions.RemoveEmptyEntries);
				ushort serverNo;
				if (fieldAy.Length < 3 || !ushort.TryParse(fieldAy[0], out serverNo))
				{
					continue;
				}
				TServerData serverData = new TServerData(true);
				serverData.gsName = fieldAy[1];
				for (int j = 2; j < fieldAy.Length; j++)
				{
					serverData.gsIPList.Add(fieldAy[j]);
				}
				mServerDataDic[serverNo] = serverData;
			}
		}
		www.Dispose();

		if (mServerDataDic.Count > 0)
		{
			ushort serverNo = (ushort)GPlayerPrefs.GSNo;
			if (!mServerDataDic.ContainsKey(serverNo))
			{
				foreach (ushort key in mServerDataDic.Keys)
				{
					serverNo = key;
					break;
				}
			}
			mServerNO = serverNo;
			GDefine.GAME_SERVER_IP = mServerDataDic[serverNo].gsIPList[0];
			RMSDownLoad.DownLoadStep = EDownLoadStep.SvrListOk;
		}
		else
		{
			RMSDownLoad.DownLoadStep = EDownLoadStep.SomeError;
		}
	}

	/// <summary>
	/// After a connection error: moves GDefine.GAME_SERVER_IP to the next address of the current
	/// server, wrapping to its first, so the next connect tries another address.
	/// </summary>
	public static void ReNewGameServerIP()
	{
		if (!mServerDataDic.ContainsKey(mServerNO))
		{
			return;
		}
		BetterList<string> ipList = mServerDataDic[mServerNO].gsIPList;
		if (ipList.Count <= 0)
		{
			return;
		}

		int nextIdx = 0;
		for (int i = 0; i < ipList.Count; i++)
		{
			if (ipList[i] == GDefine.GAME_SERVER_IP)
			{
				nextIdx = i + 1;
				break;
			}
		}
		if (nextIdx >= ipList.Count)
		{
			nextIdx = 0;
		}
		GDefine.GAME_SERVER_IP = ipList[nextIdx];
	}

	/// <summary>
	/// Switches to the server chosen on the title screen: mServerNO (which also picks the saved
	/// account of that server), GDefine.GAME_SERVER_IP (its first address) and GPlayerPrefs.GSNo, so
	/// the next start picks it again. A number not in the list changes nothing.
	/// </summary>
	public static void ChangeServeNO(ushort serverNo)
	{
		if (!mServerDataDic.ContainsKey(serverNo))
		{
			return;
		}
		mServerNO = serverNo;
		GPlayerPrefs.GSNo = serverNo;
		if (mServerDataDic[serverNo].gsIPList.Count > 0)
		{
			GDefine.GAME_SERVER_IP = mServerDataDic[serverNo].gsIPList[0];
		}
	}
}
