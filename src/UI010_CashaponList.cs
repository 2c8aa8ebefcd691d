/*
 * Lists the active capsule machines as up to seven buttons and opens the one chosen.
 * OnLoadComplete binds seven buttons and renames each to its slot index. OnShow fills them through
 * ShowBtn and clears the slot-to-machine list on hide, so the list always matches the visible
 * order. ToMachine maps the clicked slot to a machine, closes the player info and this list, and
 * opens that machine.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI010_CashaponList : UISingleton<UI010_CashaponList>
{
	/// <summary>
	/// Seven fixed slots. ShowBtn assumes no more than seven machines qualify.
	/// </summary>
	UILabel[] mBtnLabel = new UILabel[7];
	UISprite[] mBtnSprite = new UISprite[7];
	GameObject[] mBtn = new GameObject[7];
	/// <summary>
	/// Entry k is the machine index passed to OpenGaSha for slot k.
	/// </summary>
	List<int> mMachineIdx = new List<int>();

	void CloseUI()
	{
		Show(false);
		MonoSingleton<UI010_CashaponList>.DestroyInst();
	}

	void ToMachine(GameObject go)
	{
		ushort idx = 0;
		ushort.TryParse(go.name, out idx);

		MonoSingleton<UI010_PlayerInfo>.Inst.Show(false);
		MonoSingleton<UI010_PlayerInfo>.DestroyInst();

		MonoSingleton<UI009_Cashapon>.Inst.OpenGaSha(mMachineIdx[idx]);
		Show(false);
		MonoSingleton<UI010_CashaponList>.DestroyInst();
	}

	void ShowBtn()
	{
		int idx = 0;
		for (int i = 0; i < GData.mMachine.Length; i++)
		{
			// A machine is listed only when it is switched on and its Consume is positive.
			if (GData.mMachine[i].OnOff == 1)
			{
				if (GData.mMachineData[(byte)GData.mMachine[i].MachineKey].Consume > 0)
				{
					mBtnLabel[idx].text = GData.mMachine[i].Coupon.ToString();
					// idx => 1101 機台顯示時index要-1
					if (i > 0 && GData.mMachine[1].OnOff == 0)
					{
						mMachineIdx.Add(i - 1);
					}
					else
					{
						mMachineIdx.Add(i);
					}
					
					mBtnSprite[idx].spriteName = GFunction.GetMachineData((byte)GData.mMachine[i].MachineKey).IconName;
					idx++;
				}
			}
		}
		// Slots left unfilled are hidden.
		for (int i = idx; i < mBtn.Length; i++)
		{
			mBtn[i].SetActive(false);
		}
	}

	protected override void OnLoadComplete()
	{
		for (int i = 0; i < mBtn.Length; i++)
		{
			mBtn[i] = GameObject.Find(ResName + "/B" + i);
			// The rename must come before the label and sprite lookups below, because their paths
			// use the new name.
			mBtn[i].name = i.ToString();
			AddBtnEvent(mBtn[i], "ToMachine");
			mBtnLabel[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/" + i + "/L1");
			mBtnSprite[i] = ComponentUtil.GetComponent<UISprite>(ResName + "/" + i + "/S1");
		}
		// B7 is the close button, separate from the seven machine slots.
		AddBtnEvent(ResName + "/B7", "CloseUI");
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
			ShowBtn();
		else
			mMachineIdx.Clear();
	}
}
