/*
 * Sets up an editing scene for the Avg data. Start hands DoStart to CoroutineManager, and DoStart
 * loads the data tables one after another before it shows the editor UI, applies the saved audio
 * volumes and gives the role a fixed name. SaveAvgData writes the in-memory Avg dictionary back to
 * the Avg.bytes resource file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Scene_AvgEditor : MonoBehaviour
{
	private void Start()
	{
		CoroutineManager.StartCoroutineEx(DoStart());
	}

	private IEnumerator DoStart()
	{
		yield return GData.LoadAvgData();
		yield return GData.LoadTextData();
		yield return GData.LoadStructData<int, TTextData>("NpcStr", false, GData.mNpcStrDataDic);
		yield return GData.LoadStructData<ushort, TNpcData>("Npc", false, GData.mNpcDataDic);
		yield return GData.LoadStructData<int, TIntIDOneValueData>("AvgIdleToFace", true, GData.mGirlIdleToEmoDic, GData.mBoyIdleToEmoDic);

		// These UI calls run only after every load above has finished, because each yield return
		// waits for its loader.
		MonoSingleton<UI_AvgEditor>.Inst.Show(true);
		MonoSingleton<UI012_AvgMode>.Inst.Show(false, true);
		MonoSingleton<UI012_AvgModeBg>.Inst.Show(false, true);

		MonoSingleton<AudioSys>.Inst.BGMVol = GPlayerPrefs.BGMVol;
		MonoSingleton<AudioSys>.Inst.SEVol = GPlayerPrefs.SEVol;

		GData.mRoleData.FName = "PlayerName";
	}

	void SaveAvgData()
	{
		string path = Path.Combine(Application.dataPath, "Resources/Data/Avg.bytes");
		FileStream fs = File.Create(path);
		BinaryWriter bw = new System.IO.BinaryWriter(fs, System.Text.Encoding.UTF8);

		foreach (var item in GData.mAvgDataDic.Values)
		{
			// Each record is written as its id, the starting background and the BGM, then a 16-bit
			// event count followed by that many event structs; a reader must take the fields in
			// this same order.
			GDataWriter.SaveValue(bw, item.avgId);
			GDataWriter.SaveValue(bw, item.initBgPicId);
			GDataWriter.SaveValue(bw, item.initBGMId);
			GDataWriter.SaveValue(bw, (ushort)item.avgEventAy.Length);
			for (int i = 0; i < item.avgEventAy.Length; i++)
			{
				GDataWriter.SaveStruct(bw, item.avgEventAy[i]);
			}
		}
		
		fs.Close();
		bw.Close();
	}
}
