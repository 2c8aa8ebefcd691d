/****************************************************************************
* 	文件名：Com_SignBoard.cs  
* 	内 容：看板GameObject表示管理
* 	备考1 ：ビューのみ
*****************************************************************************/
using UnityEngine;

[AddComponentMenu("OBTADOR/SignBoard")]
public class Com_SignBoard : MonoBehaviour {
    /// <summary>
    /// Read from this GameObject in Start; without a UILabel the component destroys itself.
    /// </summary>
    private UILabel mLblText = null;
    public ESignType mSignType;
	public int mSubType;

	//
	// Unity Function
	//
	void Start() {
		mLblText = gameObject.GetComponent<UILabel>();

        if (mLblText == null)
        {
            Destroy(this);
            return;
        }
		// Joins GData.mSignList before its first text update.
		GData.mSignList.Add(this);
		//
        UpdateText();
	}
	//
	// ラベルアップデート
	//
	public void UpdateText(){
		// Study and Work show the group name, adding " Lv. n" only when the level is nonzero, e.g.
		// level 3 gives "Name Lv. 3"; Club and Hospital show fixed texts; any other type leaves
		// the label unchanged.
		int tempInt = 0;
		switch(mSignType){
		case ESignType.Study:
			tempInt = GFunction.GetStudyGrpLv((ushort)mSubType);
            if (tempInt != 0) {
                mLblText.text = GFunction.GetStudyGrpName((ushort)mSubType) + " Lv. " + tempInt.ToString();
            } 
            else {
                mLblText.text = GFunction.GetStudyGrpName((ushort)mSubType);
            }
		break;
		case ESignType.Work:
			tempInt = GFunction.GetWorkGrpLv((ushort)mSubType);
            if (tempInt != 0) {
                mLblText.text = GFunction.GetWorkGrpName((ushort)mSubType) + " Lv. " + tempInt.ToString();
            } else {
                mLblText.text = GFunction.GetWorkGrpName((ushort)mSubType);
            }
		break;
		case ESignType.Club:
			mLblText.text = GFunction.GetCommStr(30147);
		break;
		case ESignType.Hospital:
			mLblText.text = GFunction.GetCommStr(30524);
		break;
		}		
	}

}
