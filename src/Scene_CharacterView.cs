/*
 * Previews one NPC's large character model. Start looks up the anchor and the id input box and
 * loads the Npc table. BtnPlayClick runs LoadChar, which reads the id, caches the two animation
 * clips the preview needs, replaces any earlier model, and places the new one under the anchor
 * with an actor controller attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene_CharacterView : MonoBehaviour
{
	private GameObject mCharObj;
	private GameObject mCharPos;
	private UIInput mInput;
	
	private void Start()
	{
		mCharPos = GameObject.Find("UI012_AvgModeBg/AvgBackground/posM");
		mInput = ComponentUtil.GetComponent<UIInput>("UI_AvgEditor/Input");

		CoroutineManager.StartCoroutineEx(DoStart());
	}

	private void BtnPlayClick()
	{
		CoroutineManager.StartCoroutineEx(LoadChar());
	}

	private IEnumerator DoStart()
	{
		yield return GData.LoadStructData<ushort, TNpcData>("Npc", false, GData.mNpcDataDic);
	}

	private IEnumerator LoadChar()
	{
		ResObj resObj = new ResObj();
		ushort npcid = (ushort)StringUtil.ToInt(mInput.text);
		string tempStr = string.Empty;
		string anistr = string.Empty;
		string gender = GFunction.GetGenderHeaderName(npcid);

		Dictionary<string, AnimationClip> anidic = null;

		// Gender 1 uses the shared boy clip dictionary, and any other value uses the girl one.
		// Clips added here stay cached for later calls.
		if (GFunction.GetNpcGender(npcid) == 1)
		{
			anidic = Com_AvgActorController.mAvgBoyAniClipDic;
		}
		else
		{
			anidic = Com_AvgActorController.mAvgGirlAniClipDic;
		}
		
		if (anidic == null) { yield break; }

		// D3 pads to three digits, so this looks up the gender prefix followed by "idle001", and
		// the next lookup uses "Face012".
		anistr = gender + string.Format("idle{0:D3}", 1);
		if (anidic.ContainsKey(anistr) == false)
		{
			yield return MonoSingleton<RMS>.Inst.LoadEx(anistr, resObj, null, null);
			anidic.Add(anistr, resObj.Obj as AnimationClip);
			resObj.DelObj();
		}

		anistr = gender + string.Format("Face{0:D3}", 12);
		if (anidic.ContainsKey(anistr) == false)
		{
			yield return MonoSingleton<RMS>.Inst.LoadEx(anistr, resObj, null, null);
			anidic.Add(anistr, resObj.Obj as AnimationClip);
			resObj.DelObj();
		}


		if (mCharObj != null)
		{
			Destroy(mCharObj);
		}
		
		tempStr = GFunction.GetBigCharFileName(npcid);
		yield return MonoSingleton<RMS>.Inst.LoadEx(tempStr, resObj, null, null);

		if (resObj.Obj != null)
		{
			mCharObj = Instantiate(resObj.Obj) as GameObject;
			
			// The scale is saved before reparenting and restored afterwards, so the model keeps
			// its own local scale under the anchor.
			Vector3 oriScale = new Vector3(mCharObj.transform.localScale.x,
				                               mCharObj.transform.localScale.y,
				                               mCharObj.transform.localScale.z);
			
			mCharObj.transform.parent = mCharPos.transform;
			// This centres the model under the anchor in x and z, while y takes the model's world
			// height.
			mCharObj.transform.localPosition = new Vector3(0, mCharObj.transform.position.y, 0);
			mCharObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
			mCharObj.transform.localScale = oriScale;
			Com_AvgActorController control = mCharObj.AddComponent<Com_AvgActorController>();
			
			control.Init(npcid);
			// Face 12 matches the Face012 clip cached above.
			control.PlayAni(0, 0, 12, 1, 12);
		}
		resObj.DelObj();
	}
}
