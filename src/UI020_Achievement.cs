/*
 * Shows the achievement overview: finished and total counts for categories 1 to 5, a hint marker
 * on the category 0 button when GAchMgr.ChkCanClearAch returns non-zero, and six category buttons
 * that open the detail view. OnLoadComplete binds the buttons and labels and loads the category
 * tables; OnShow refreshes the counts each time the screen becomes visible. Both close paths
 * destroy the detail view if it exists, show another screen, and destroy this instance last.
 */
using UnityEngine;

public class UI020_Achievement : UISingleton<UI020_Achievement> {

    private GameObject mImgHintObj = null;
    /// <summary>
    /// Slot i holds the label for category i + 1. Category 0 has no count labels, so each array has
    /// five slots.
    /// </summary>
    private UILabel[] mLblPageNowAy = new UILabel[5] { null, null, null, null, null };
    private UILabel[] mLblPageMaxAy = new UILabel[5] { null, null, null, null, null };

    /// <summary>
    /// Static so GData.LoadAchCate runs once per process, even though both close handlers destroy
    /// the instance. A later instance skips the load.
    /// </summary>
    private static bool isLoadAchCate = false;

    void ShowInfo() {
        // Reads GData entries 1 to 5. This needs OnLoadComplete to have loaded the category tables
        // and bound all ten labels first.
        for (int i = 0; i < 5; i++) {
            mLblPageMaxAy[i].text = GData.mAchIdCateListAy[i + 1].Count.ToString();
            mLblPageNowAy[i].text = GData.mAchCateFinCount[i + 1].ToString();
        }

        if (GAchMgr.ChkCanClearAch() != 0) {
            GameObjectUtil.SetGobjActive(mImgHintObj, true);
        } else {
            GameObjectUtil.SetGobjActive(mImgHintObj, false);
        }
    }
    #region Btn & Event Callback

    void BtnCloseClick() {
        Show(false);

        if (MonoSingleton<UI020_AchievementInfo>.IsExist) {
            MonoSingleton<UI020_AchievementInfo>.DestroyInst();
        }

        MonoSingleton<UI001_Menu>.Inst.OpenMenu((int)UI001_Menu.BTN_KIND.ACHIEVEMENT);

        MonoSingleton<UI020_Achievement>.DestroyInst();
    }
    void BtnMainClick() {
        Show(false);

        if (MonoSingleton<UI020_AchievementInfo>.IsExist) {
            MonoSingleton<UI020_AchievementInfo>.DestroyInst();
        }

        MonoSingleton<UI001_Main>.Inst.Show(true);

        MonoSingleton<UI020_Achievement>.DestroyInst();
    }

    void BtnPageClick(GameObject gObj) {
        // The category index is the text after the "btnPage" prefix. For example, btnPage3 gives
        // "3" and opens category 3. A suffix that does not parse is ignored.
        string idxStr = gObj.name.Substring("btnPage".Length);
        int idx;

        if (int.TryParse(idxStr, out idx) == true) {
            MonoSingleton<UI020_AchievementInfo>.Inst.OpenAchInfo(idx);
        }
    }

    #endregion
    protected override void OnLoadComplete() {
        string path = string.Empty;

        // Each handler is named by its method name as a string.
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");

        path = ResName + "/grpPageButton";
        AddBtnEvent(path + "/btnPage0", "BtnPageClick");
        AddBtnEvent(path + "/btnPage1", "BtnPageClick");
        AddBtnEvent(path + "/btnPage2", "BtnPageClick");
        AddBtnEvent(path + "/btnPage3", "BtnPageClick");
        AddBtnEvent(path + "/btnPage4", "BtnPageClick");
        AddBtnEvent(path + "/btnPage5", "BtnPageClick");

        mImgHintObj = GameObject.Find(path + "/btnPage0/imgHint");

        path = ResName + "/grpInfo";
        mLblPageNowAy[0] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage1Now");
        mLblPageNowAy[1] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage2Now");
        mLblPageNowAy[2] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage3Now");
        mLblPageNowAy[3] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage4Now");
        mLblPageNowAy[4] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage5Now");

        mLblPageMaxAy[0] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage1Max");
        mLblPageMaxAy[1] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage2Max");
        mLblPageMaxAy[2] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage3Max");
        mLblPageMaxAy[3] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage4Max");
        mLblPageMaxAy[4] = ComponentUtil.GetComponent<UILabel>(path + "/lblPage5Max");

        if (isLoadAchCate == false) {
            GData.LoadAchCate();
            isLoadAchCate = true;
        }
    }

    protected override void OnShow(bool isShow) {
        // Runs on every show, so the counts are current again when the detail view's close button
        // brings this screen back.
        if (isShow == true) {
            ShowInfo();
        }
    }
}
