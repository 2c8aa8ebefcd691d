/*
 * Editor panel that plays the AVG script whose id is typed in: the id is parsed and checked, then
 * handed to UI012_AvgMode, which is flagged as running in editor mode.
 */
using UnityEngine;

public class UI_AvgEditor : UISingleton<UI_AvgEditor>
{
    private UIInput mEdtAvgId;
    
	protected override void OnLoadComplete()
	{
        AddBtnEvent("UI_AvgEditor/btnPlay", "BtnPlayMouseClick");
        mEdtAvgId = ComponentUtil.GetComponent<UIInput>("UI_AvgEditor/Input");
        mEdtAvgId.text = "1"; //default
	}

    public void BtnPlayMouseClick()
    {
        int avg_id = 0;
        string idStr = mEdtAvgId.text;
        bool transresult = int.TryParse(idStr, out avg_id);

        // Non-numeric text or an id with no data does nothing; the cast to ushort wraps values
        // outside 0 to 65535.
        if (transresult && GFunction.ChkAvgDataExists((ushort)avg_id))
        {
            MonoSingleton<UI012_AvgMode>.Inst.SetAvgData((ushort)avg_id);
            MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.Avg, EUi.Main);
            MonoSingleton<UI012_AvgMode>.Inst.mIsEditorMode = true;
        }
    }
}
