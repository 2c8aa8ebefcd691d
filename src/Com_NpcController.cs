/*
 * Hosts an NPC model on an event-trigger object and makes it wander. CreateNpc builds a layer-11
 * GameObject, adds this component and calls Init; Start also calls Init when mNpcId is nonzero.
 * Init stores the id and event kind and runs LoadModel as a coroutine, which skips NPCs that
 * ChkNpcCanShow rejects, instantiates the model as a child, attaches Com_Character and seeds the
 * first wander delay. Update then sends random MoveTo targets while the character is idle. The
 * static OpenOption methods read the shared mLastClickNpc to open a dialog and always clear it.
 */
using UnityEngine;
using System.Collections;

public class Com_NpcController : Com_EventController {
    private Com_Character mCharacter = null;

	/// <summary>
	/// Wait between wander steps, re-rolled after each move to a whole number from 5 to 29.
	/// </summary>
	private float mDoRndMoveTime = 10f;
	private float mDoMoveTimeCount = 0f;

    /// <summary>
    /// Shared by all NPCs; the two Open methods consume it and reset it to 0.
    /// </summary>
    public static int mLastClickNpc = 0;

    public int mNpcId;

    //------------
    // 初始化
    //------------
    void Start(){
        if (mNpcId == 0) {
            return;
        }
        Init(mNpcId,mEventKind);
    }
	//------
	// Update
	//------
	void Update(){
		UpdateRndMove();
	}
	void OnDestroy(){
		mCharacter = null; 
	}
	//------------
	// ランダム移動
	//------------
	void UpdateRndMove(){
		// Nothing wanders until LoadModel has attached mCharacter, and only while it is idle.
		if(mCharacter != null && mCharacter.State == Com_Character.CharacterState.IDLE){
			// The counter is passed by ref with the frame time and the current wait.
			if(GFunction.ChkTimeOut(ref mDoMoveTimeCount,Time.deltaTime,mDoRndMoveTime)){
				// Next(-5, 6) yields -5 to 5, so from (20, 0, 30) a target could be (17, 0, 35); Y
				// is kept.
				float moveX =this.transform.position.x + GData.mRandomSeed.Next(-5,6);
				float moveY =this.transform.position.y;
				float moveZ =this.transform.position.z + GData.mRandomSeed.Next(-5,6);
				mCharacter.MoveTo(new Vector3(moveX,moveY,moveZ));
				//
				mDoRndMoveTime = GData.mRandomSeed.Next(5,30);
			}
		}
	}

	//---------------------------------
	// npcModel初始化
	//----------------------------------    
    private void Init(int npcId,EEventKind evtKind){
        // Id 0 means no NPC; no model is loaded.
        if (npcId == 0) {
            return;
        }
        
        mNpcId = npcId;
        mEventKind = evtKind;
        CoroutineManager.StartCoroutineEx(LoadModel());
    }
    //
    // 檢查此角色是否存在
    //
	private bool ChkNpcCanShow(){
        // Hidden when the relation value is 0, or for index 6 when relationAy[5].npcSpStat is
        // nonzero; an index that fails ChkCharacterIdx is shown.
        byte charIdx = GFunction.GetCharacterIdx((ushort)mNpcId);

        if(GFunction.ChkCharacterIdx(charIdx)){
            if(GFunction.GetCharRelation(charIdx) == 0){
                return false;
            }
            if(charIdx == 6 && GData.mRelation.relationAy[charIdx-1].npcSpStat !=0){
                return false;
            }
        }
        return true;
    }

    //---------------------------
    // モデル生成
    //---------------------------
    IEnumerator LoadModel(){
        if (!ChkNpcCanShow()) {
            yield break;
        }
        ResObj resobj = new ResObj();
        string tempstr = GFunction.GetSmallCharFileName((ushort)mNpcId);
        yield return RMS.Inst.LoadEx(tempstr, resobj);
        
        // The model is built only if loading produced an object.
        if (this.gameObject != null && resobj.Obj != null) {
            GameObject gobj = Instantiate(resobj.Obj) as GameObject;
            gobj.transform.parent = this.gameObject.transform;
            gobj.transform.localPosition = Vector3.zero;
            gobj.transform.localEulerAngles = Vector3.zero;
            gobj.transform.localScale = new Vector3(4, 4, 4);
            mCharacter = gobj.AddComponent<Com_Character>();
            // The character gets this object as its event trigger only when an event kind is set.
            if (mEventKind != EEventKind.None) { 
                mCharacter.EvtTrigger = gameObject;
            }
            mDoRndMoveTime = GData.mRandomSeed.Next(5,30);
            resobj.DelObj();
        }
        resobj = null;
    }


    //--------------------------
    // Npc Object 建立
    //--------------------------
    static public void CreateNpc(int npcId, EEventKind evtKind, Transform parentObj, Vector3 burnPos) { 
        if (npcId == 0) { 
            return; 
        } 
        GameObject obj = new GameObject("NPC"); 
        obj.transform.parent = parentObj; 
        obj.transform.localPosition = burnPos; 
        // Layer 11 is the one Com_MainCam.Up routes to Com_Character.
        obj.layer = 11; //ゲームレイヤー番号に１１を設定する。
        Com_NpcController npcScript = obj.AddComponent<Com_NpcController>(); 
        npcScript.Init(npcId, evtKind); 
    }

	//ダイアリーのオプション
	static public void OpenOption(){
        // An id of 0 or one with no NPC data opens nothing.
        if (mLastClickNpc != 0) {
            TNpcData npcData = GFunction.GetNpcData((ushort)mLastClickNpc);
            if (npcData.npcId != 0)
            {
                byte charIdx = GFunction.GetCharacterIdx(npcData.npcId);
                EAvgDefaultBgType evtDefaultBg = EAvgDefaultBgType.Default;

                MonoSingleton<UI012_AvgMode>.Inst.SetPeopleShow(npcData.npcId, 1); 
				// Same index-6 npcSpStat condition as ChkNpcCanShow, here choosing the hospital
				// background.
				if(charIdx == 6 &&  GData.mRelation.relationAy[charIdx-1].npcSpStat !=0){
					evtDefaultBg = EAvgDefaultBgType.Hospital;
				}
				MonoSingleton<UI012_AvgMode>.Inst.SetAvgData(0xffff,evtDefaultBg);
                MonoSingleton<UI012_AvgMode>.Inst.SetChatTalkInstant(GFunction.GetCharSpecialTalkStr(npcData.oriNpcId,0),npcData.npcId);
                MonoSingleton<UI012_AvgMode>.Inst.mTempNpcId = npcData.npcId;
                MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.Option, EUi.Main);
            }
        }
        mLastClickNpc = 0;
	}
	
	//リークリルブルーメールのオプション
	static public void OpenTipsterOption(){
        if (mLastClickNpc != 0) {
            TNpcData npcData = GFunction.GetNpcData((ushort)mLastClickNpc);
            if (npcData.npcId != 0) {
                MonoSingleton<UI012_AvgMode>.Inst.SetPeopleShow(npcData.npcId, 1); 
				MonoSingleton<UI012_AvgMode>.Inst.SetAvgData(0xffff,EAvgDefaultBgType.Default);
				// Unlike OpenOption, uses fixed text 95003 and TipsterOpt mode with no background
				// check.
				MonoSingleton<UI012_AvgMode>.Inst.SetChatTalkInstant(GFunction.GetText(95003),npcData.npcId);			
				MonoSingleton<UI012_AvgMode>.Inst.mTempNpcId = npcData.npcId;
                MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.TipsterOpt, EUi.Main);
            }
        }
        mLastClickNpc = 0;
	}
}
