/*
 * Runs the 3D backdrop of the story mode. It holds a background quad whose texture is swapped,
 * three actor slots and a camera whose starting pose is saved. Coroutines load assets ahead of
 * time: background textures go into mPreloadResDic, one parked character instance per model goes
 * into mPreloadCharDic, and animation clips go into static per-gender dictionaries on
 * Com_AvgActorController. The Do* methods then use only what is already cached. Many commands end
 * by calling UI012_AvgMode.CommGoNext, either at once or from a camera-effect callback, to move
 * the script on. OnLoadComplete must run first, because every other member relies on the scene
 * objects it finds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI012_AvgModeBg : UISingleton<UI012_AvgModeBg>
{
    /// <summary>
    /// Com_AvgCam is disabled at load and is toggled only through ComAvgCamEnable.
    /// </summary>
    private Camera mAvgCamera = null;
    private Com_AvgCam mComAvgCam = null;

    private GameObject mAvgBg = null;
    /// <summary>
    /// Per-renderer material instance. Its mainTexture being null means no background has been
    /// shown yet, and ChangeBgPic uses that to skip the out-transition.
    /// </summary>
    private Material mAvgBgMaterial = null;

    /// <summary>
    /// Index is the script's showPos: 0 = posR, 1 = posM, 2 = posL, set in OnLoadComplete.
    /// mActorControllerAy runs parallel to it, and a null entry marks an empty slot.
    /// </summary>
    private Transform[] mActorPosAy = new Transform[3];
    /// <summary>
    /// Holding parent for characters instantiated by PreLoadCharObj until DoSetPeopleShow moves
    /// them into a slot.
    /// </summary>
    private Transform mPosLOut = null;
    private Com_AvgActorController[] mActorControllerAy = new Com_AvgActorController[3];

    /// <summary>
    /// Filled in OnLoadComplete, so ResetPos can undo the fixed pose set by SetTouchMouthPos.
    /// </summary>
    private Vector3 ORI_CAMERA_POS = Vector3.zero;
    private Vector3 ORI_CAMERA_ROTATE = Vector3.zero;
    private Vector3 ORI_BG_POS = Vector3.zero;
    static readonly Vector3 CAMERA_KISS_POS1 = new Vector3(0f, 10.8f, 0.34f);
    static readonly Vector3 CAMERA_KISS_ROTATE1 = new Vector3(21f, 180f, 0f);
    static readonly Vector3 BG_KISS_POS1 = new Vector3(0f, -1.5f, -6f);

    private Dictionary<string, UnityEngine.Object> mPreloadResDic = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// One instance per model file name, so a model can occupy only one slot at a time; showing it
    /// in another slot reparents that same object.
    /// </summary>
    private Dictionary<string, GameObject> mPreloadCharDic = new Dictionary<string, GameObject>();

    /// <summary>
    /// Non-null only while a screen vibrate started by PlayCameraEff is running; IsCameraEff reads
    /// it.
    /// </summary>
    private CameraVibrate mCVComp = null;
    #region Private
    /// <summary>
    /// Swaps the texture, advances the script, then plays the matching in-effect to reveal the new
    /// picture. It is called directly and also as the completion callback of the out-effect started
    /// in ChangeBgPic. Other effect ids only swap and advance.
    /// </summary>
    private void DoChangeBgPic(int picId, int cameraEffId)
    {
        DoChangeBgPic(picId);
        MonoSingleton<UI012_AvgMode>.Inst.CommGoNext();
        switch ((EBgPicChangeEff)cameraEffId)
        {
            case EBgPicChangeEff.Fade:
                CameraEff.Inst.StartEff(ENewCamEffect.FadeIn, 0f);
                break;
            case EBgPicChangeEff.VenetianBlind:
                CameraEff.Inst.StartEff(ENewCamEffect.VenetianBlindIn, 1.5f);
                break;
        }
    }
    private void DoChangeBgPic(int picId)
    {
        UnityEngine.Object resobj = null;
        // A name not in the cache leaves the current texture untouched, so the picture must first
        // be loaded by PreLoadAvgBg.
        string tempstr = GFunction.GetAvgBgFileName(picId);
        if (mPreloadResDic.ContainsKey(tempstr))
        {
            resobj = mPreloadResDic[tempstr];
            this.mAvgBgMaterial.mainTexture = resobj as Texture;
        }
    }

    /// <summary>
    /// Handles three cases in turn. (1) The npc already stands in this slot: it is just re-shown.
    /// (2) The slot holds the same model under another npc id: the slot is relabelled. (3) The
    /// model is cached: the cached object is moved into the slot. An invalid slot, or a model that
    /// was never preloaded, does nothing. Example: npc 5 in slot 0 is shown at slot 2;
    /// IsCharacterInAvg gives 0, not 2, so case 3 moves the object from posR to posL.
    /// </summary>
    private void DoSetPeopleShow(ushort npcId, int showKind, int showPos)
    {
        string tempstr = GFunction.GetBigCharFileName(npcId);
        if (!CheckShowPos(showPos))
        {
            return;
        }
        // IsCharacterInAvg returns -1 when the npc is absent, which never equals a slot that
        // passed CheckShowPos.
        if (IsCharacterInAvg(npcId) == showPos)
        {
            this.mActorControllerAy[showPos].Show((ECharShowKind)showKind);
        }
        else if (IsPosCharModelSame(showPos, npcId))
        {
            this.mActorControllerAy[showPos].ChangeNpcId(npcId);
            this.mActorControllerAy[showPos].Show((ECharShowKind)showKind);
        }
        else if (mPreloadCharDic.ContainsKey(tempstr))
        {
            // The old slot's reference is dropped so the npc is not listed twice. The object
            // itself is the same cached instance that is reparented below.
            if (CheckShowPos(IsCharacterInAvg(npcId)))
            {
                this.mActorControllerAy[IsCharacterInAvg(npcId)] = null;
            }
            GameObject charobj = mPreloadCharDic[tempstr];
            // Assigning transform.parent keeps the world transform and so changes localScale. The
            // scale is saved here and restored after reparenting.
            Vector3 oriScale = new Vector3(charobj.transform.localScale.x, charobj.transform.localScale.y, charobj.transform.localScale.z);
            charobj.transform.parent = this.mActorPosAy[showPos];
            float tempf = GetShowPosX((ECharShowKind)showKind);
            // x comes from GetShowPosX, the existing y is kept and z is set to 0.
            charobj.transform.localPosition = new Vector3(tempf, charobj.transform.localPosition.y, 0f);
            charobj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            charobj.transform.localScale = oriScale;

            // Runs after the new object is placed; it hides and frees whatever model occupied the
            // slot before.
            ClearShowPosObj(showPos);

            this.mActorControllerAy[showPos] = charobj.GetComponent<Com_AvgActorController>();
            this.mActorControllerAy[showPos].Init(npcId);
            this.mActorControllerAy[showPos].mModelName = tempstr;
            this.mActorControllerAy[showPos].Show((ECharShowKind)showKind);
        }
    }

    /// <summary>
    /// Applies the animation to every slot whose current mNpcId matches; unmatched ids are ignored.
    /// </summary>
    private void DoSetPeopleEmotion(ushort npcId, int actId, int emoId, int emoEffId, int idleActId, int idleEmoId) 
    {
        for (int i = 0; i < this.mActorControllerAy.Length; i++)
        {
            if (this.mActorControllerAy[i] == null)
            {
                continue;
            }
            if (this.mActorControllerAy[i].mNpcId == npcId)
            {
                this.mActorControllerAy[i].PlayAni(actId, emoId, emoEffId, idleActId, idleEmoId);
            }
        }
    }

    /// <summary>
    /// An npcId of 0 stops talk in every slot. Otherwise the matching slot talks and every other
    /// occupied slot stops.
    /// </summary>
    private void DoSetPeopleTalk(ushort npcId, float talkDuration)
    {
        for (int i = 0; i < this.mActorControllerAy.Length; i++)
        {
            if (this.mActorControllerAy[i] == null)
            {
                continue;
            }
            if (npcId == 0 || this.mActorControllerAy[i].mNpcId != npcId)
            {
                this.mActorControllerAy[i].StopTalk();
            }
            else if (this.mActorControllerAy[i].mNpcId == npcId)
            {
                this.mActorControllerAy[i].PlayTalk(talkDuration);
            }
        }
    }

    /// <summary>
    /// Matches on mOriNpcId, unlike emotion and talk, which compare mNpcId.
    /// </summary>
    private void DoPlayEffect(ushort npcId, EPlayEffType effType)
    {
        for (int i = 0; i < this.mActorControllerAy.Length; i++)
        {
            if (this.mActorControllerAy[i] == null)
            {
                continue;
            }
            if (this.mActorControllerAy[i].mOriNpcId == npcId)
            {
                this.mActorControllerAy[i].PlayEffect(effType);
            }
        }
    }

    /// <summary>
    /// Completion callback for PlayCameraEff. It clears mCVComp so IsCameraEff turns false. Fade
    /// and blind play their in-effect and advance the script only when that finishes; vibrate and
    /// other ids advance at once.
    /// </summary>
    private void DoPlayCameraEffEnd(int cameraEffId)
    {
        this.mCVComp = null;
        switch ((EBgPicChangeEff)cameraEffId)
        {
            case EBgPicChangeEff.Fade:
                CameraEff.Inst.StartEff(ENewCamEffect.FadeIn, 0f, MonoSingleton<UI012_AvgMode>.Inst.CommGoNext);
                break;
            case EBgPicChangeEff.VenetianBlind:
                CameraEff.Inst.StartEff(ENewCamEffect.VenetianBlindIn, 1.5f, MonoSingleton<UI012_AvgMode>.Inst.CommGoNext);
                break;
            case EBgPicChangeEff.ScreenVibrate:
            default:
                MonoSingleton<UI012_AvgMode>.Inst.CommGoNext();
                break;
        }
    }

    /// <summary>
    /// Returns the slot index, or -1. An npcId of 0 never matches, so 0 acts as "no character".
    /// </summary>
    private int IsCharacterInAvg(ushort npcId)
    {
        for (int i = 0; i < this.mActorControllerAy.Length; i++)
        {
            if (this.mActorControllerAy[i] == null)
            {
                continue;
            }
            if (npcId == this.mActorControllerAy[i].mNpcId && npcId != 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// True when the slot's model file name equals the npc's, meaning two npc ids share one model.
    /// </summary>
    private bool IsPosCharModelSame(int pos, ushort npcId)
    {
        if (!CheckShowPos(pos))
        {
            return false;
        }
        if (this.mActorControllerAy[pos] == null)
        {
            return false;
        }
        if (this.mActorControllerAy[pos].mModelName.Equals(GFunction.GetBigCharFileName(npcId)))
        {
            return true;
        }
        return false;
    }

    private bool CheckShowPos(int showPos)
    {
        if (showPos >= 0 && showPos < this.mActorPosAy.Length)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The object stays in mPreloadCharDic after this, so it can be shown again later.
    /// </summary>
    private void ClearShowPosObj(int showPos)
    {
        if (CheckShowPos(showPos) && this.mActorControllerAy[showPos] != null)
        {
            this.mActorControllerAy[showPos].Show(ECharShowKind.Hide);
            this.mActorControllerAy[showPos] = null;
        }
    }


    private void SetUpScale()
    {
        // Scales the whole root uniformly by 320; called at the end of OnLoadComplete.
        base.gameObject.transform.localScale = new Vector3(320f, 320f, 320f);
    }

    #endregion Private

    #region Public

    #region Base
    protected override void OnLoadComplete()
    {
        // Each GameObject.Find uses an absolute scene path. If the object is missing, Find returns
        // null and the following member access throws.
        this.mAvgCamera = GameObject.Find("UI012_AvgModeBg/AvgCamera").GetComponent<Camera>();
        this.mComAvgCam = this.mAvgCamera.gameObject.GetComponent<Com_AvgCam>();
        this.mComAvgCam.enabled = false;

        this.mAvgBg = GameObject.Find("UI012_AvgModeBg/AvgBackground/bgPic");
        MeshRenderer tmR = this.mAvgBg.GetComponent<MeshRenderer>();
        // Renderer.material returns an instance, so later texture swaps do not touch the shared
        // material asset.
        this.mAvgBgMaterial = tmR.material;

        // Captured before anything moves the camera or background, so ResetPos restores the
        // authored pose.
        this.ORI_CAMERA_POS = this.mAvgCamera.gameObject.transform.localPosition;
        this.ORI_CAMERA_ROTATE = this.mAvgCamera.gameObject.transform.localEulerAngles;
        this.ORI_BG_POS = this.mAvgBg.transform.localPosition;

        // This order fixes the slot numbering used throughout: 0 is right, 1 is middle, 2 is left.
        mActorPosAy[0] = GameObject.Find("UI012_AvgModeBg/AvgBackground/posR").transform;
        mActorPosAy[1] = GameObject.Find("UI012_AvgModeBg/AvgBackground/posM").transform;
        mActorPosAy[2] = GameObject.Find("UI012_AvgModeBg/AvgBackground/posL").transform;
        this.mPosLOut = GameObject.Find("UI012_AvgModeBg/AvgBackground/posLout").transform;
        this.SetUpScale();
    }


    protected override void OnDestroyInst()
    {
        ClearAvgObjects();
        base.OnDestroyInst();
    }

    /// <summary>
    /// Resets all state in this order. The texture is nulled, so the next transitioned ChangeBgPic
    /// skips its out-effect. Slots are hidden, then cached characters are destroyed and all caches
    /// emptied. The static clip dictionaries are shared by every actor controller, so clips must be
    /// loaded again afterwards.
    /// </summary>
    public void ClearAvgObjects()
    {
        if (this.mAvgBgMaterial != null)
        {
            this.mAvgBgMaterial.mainTexture = null;
        }
        for (int i = 0; i < this.mActorControllerAy.Length; i++)
        {
            ClearShowPosObj(i);
        }
        foreach (GameObject objItem in mPreloadCharDic.Values)
        {
            Destroy(objItem);
        }
        mPreloadCharDic.Clear();
        if (mPreloadResDic != null)
        {
            mPreloadResDic.Clear();
        }
        if (Com_AvgActorController.mAvgBoyAniClipDic != null)
        {
            Com_AvgActorController.mAvgBoyAniClipDic.Clear();
        }
        if (Com_AvgActorController.mAvgGirlAniClipDic != null)
        {
            Com_AvgActorController.mAvgGirlAniClipDic.Clear();
        }

        // Ends effect 21 on the middle slot, the same effect that PlayCameraEff toggles for Snow.
        EffectManager.EndEft(21, this.mActorPosAy[1].gameObject);
    }

    /// <summary>
    /// Clears slots 0 and 2 and leaves the middle slot as it is.
    /// </summary>
    public void HideLRCharacter()
    {
        ClearShowPosObj(0);
        ClearShowPosObj(2);
    }

    public void SetPeopleShow(ushort npcId, int showKind, int showPos)
    {
        DoSetPeopleShow(npcId, showKind, showPos);
    }
    #endregion Base

    /// <summary>
    /// If a camera effect is already running, the picture is swapped at once and only the in-effect
    /// plays. Otherwise Fade and VenetianBlind with a picture already showing play the out-effect
    /// and pass DoChangeBgPic plus its arguments as the callback. Example: the first background
    /// with Fade finds mainTexture null, so it swaps directly, followed by FadeIn with 0f.
    /// </summary>
    public void ChangeBgPic(int picId, int cameraEffId)
    {
        if (CameraEff.Inst.IsEffing)
        {
            DoChangeBgPic(picId, cameraEffId);
        }
        else
        {
            switch ((EBgPicChangeEff)cameraEffId)
            {
                case EBgPicChangeEff.None:
                    DoChangeBgPic(picId, cameraEffId);
                    break;
                case EBgPicChangeEff.Fade:
                    if (this.mAvgBgMaterial.mainTexture == null)
                    {
                        DoChangeBgPic(picId, cameraEffId);
                    }
                    else
                    {
                        CameraEff.Inst.StartEff(ENewCamEffect.FadeOut, 0f, DoChangeBgPic, picId, cameraEffId);
                    }
                    break;
                case EBgPicChangeEff.VenetianBlind:
                    if (this.mAvgBgMaterial.mainTexture == null)
                    {
                        DoChangeBgPic(picId, cameraEffId);
                    }
                    else
                    {
                        CameraEff.Inst.StartEff(ENewCamEffect.VenetianBlindOut, 1.5f, DoChangeBgPic, picId, cameraEffId);
                    }
                    break;
                case EBgPicChangeEff.ScreenVibrate:
                default:
                    DoChangeBgPic(picId, cameraEffId);
                    break;
            }
        }
    }
    public void SetPeopleEmotion(ushort npcId, int actId, int emoId, int emoEffId, int idleActId, int idleEmoId)
    {
        DoSetPeopleEmotion(npcId, actId, emoId, emoEffId, idleActId, idleEmoId);
    }

    public void SetPeopleTalk(ushort npcId, float talkDuration)
    {
        DoSetPeopleTalk(npcId, talkDuration);
    }

    /// <summary>
    /// Calls LoadAni on each occupied slot, for example after the static clip dictionaries have
    /// been refilled.
    /// </summary>
    public void DoReloadCharAni()
    {
        for (int i = 0; i < this.mActorControllerAy.Length; i++)
        {
            if (this.mActorControllerAy[i] != null)
            {
                this.mActorControllerAy[i].LoadAni();
            }
        }
    }

    public void PlayEffect(ushort npcId, EPlayEffType effType)
    {
        DoPlayEffect(npcId, effType);
    }

    /// <summary>
    /// Fade and blind play an out-effect, then DoPlayCameraEffEnd plays the in-effect and advances.
    /// Vibrate adds a CameraVibrate to the camera with DoPlayCameraEffEnd as the callback. Snow
    /// toggles effect 21 on the middle slot and advances at once. Any other id just advances.
    /// </summary>
    public void PlayCameraEff(int cameraEffId)
    {
        switch ((EBgPicChangeEff)cameraEffId)
        {
            case EBgPicChangeEff.Fade:
                CameraEff.Inst.StartEff(ENewCamEffect.FadeOut, 0f, DoPlayCameraEffEnd, cameraEffId);
                break;
            case EBgPicChangeEff.ScreenVibrate:
                // A new component is added on each call; the end callback clears the reference.
                this.mCVComp = this.mAvgCamera.gameObject.AddComponent<CameraVibrate>();
                this.mCVComp.SetDuration(0f, DoPlayCameraEffEnd, cameraEffId);
                break;
            case EBgPicChangeEff.VenetianBlind:
                CameraEff.Inst.StartEff(ENewCamEffect.VenetianBlindOut, 1.5f, DoPlayCameraEffEnd, cameraEffId);
                break;
            case EBgPicChangeEff.Snow:
                if (EffectManager.IsEftPlaying(21, this.mActorPosAy[1].gameObject))
                {
                    EffectManager.EndEft(21, this.mActorPosAy[1].gameObject);
                }
                else
                {
                    EffectManager.PlayEft(21, this.mActorPosAy[1].gameObject);
                }
                MonoSingleton<UI012_AvgMode>.Inst.CommGoNext();
                break;
            default:
                MonoSingleton<UI012_AvgMode>.Inst.CommGoNext();
                break;
        }
    }

    #region PreLoad

    public void Close()
    {
        ClearAvgObjects();
        Show(false);
    }

    /// <summary>
    /// True when the npc's model is not cached yet and still needs PreLoadCharObj.
    /// </summary>
    public bool ChkPreLoadChar(ushort npcId)
    {
        string tempstr = GFunction.GetBigCharFileName(npcId);
        return !mPreloadCharDic.ContainsKey(tempstr);
    }

    /// <summary>
    /// Loads the model through RMS into a ResObj holder, instantiates a copy, parks it under
    /// posLout, and adds the actor controller component that DoSetPeopleShow later fetches.
    /// </summary>
    public IEnumerator PreLoadCharObj(ushort npcId)
    {
        ResObj resobj = new ResObj();
        string tempstr = GFunction.GetBigCharFileName(npcId);
        if (this.mPreloadCharDic.ContainsKey(tempstr))
        {
            yield break;
        }
        yield return RMS.Inst.LoadEx(tempstr, resobj);
        if (resobj.Obj != null)
        {
            GameObject charobj = Instantiate(resobj.Obj) as GameObject;
            Vector3 oriScale = new Vector3(charobj.transform.localScale.x, charobj.transform.localScale.y, charobj.transform.localScale.z);
            charobj.transform.parent = this.mPosLOut;
            // The world y position is used as the local y.
            charobj.transform.localPosition = new Vector3(0f, charobj.transform.position.y, 0f);
            charobj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            charobj.transform.localScale = oriScale;
            charobj.AddComponent<Com_AvgActorController>();
            // Checked again after the yield because the dictionary can change while the coroutine
            // waits.
            if (!this.mPreloadCharDic.ContainsKey(tempstr))
            {
                this.mPreloadCharDic.Add(tempstr, charobj);
            }
            resobj.DelObj();
        }
    }

    /// <summary>
    /// Same pattern as PreLoadCharObj, but it stores the loaded object itself, which DoChangeBgPic
    /// later casts to Texture.
    /// </summary>
    public IEnumerator PreLoadAvgBg(int picId)
    {
        ResObj resobj = new ResObj();
        string tempstr = GFunction.GetAvgBgFileName(picId);
        if (this.mPreloadResDic.ContainsKey(tempstr))
        {
            yield break;
        }
        yield return RMS.Inst.LoadEx(tempstr, resobj);
        if (resobj.Obj != null)
        {
            if (!this.mPreloadResDic.ContainsKey(tempstr))
            {
                this.mPreloadResDic.Add(tempstr, resobj.Obj);
            }
            resobj.DelObj();
        }
    }

    /// <summary>
    /// Picks the boy dictionary when gender is 1 and the girl dictionary otherwise. It loads
    /// Face012 ("Face{0:D3}" with 12), then Mouth001, then idle001 through idle010, each prefixed
    /// with the gender header. If Face012 is already cached, the coroutine ends at once and skips
    /// the mouth and idle clips too. One ResObj is reused for every load.
    /// </summary>
    public IEnumerator PreLoadDefaultAni(ushort npcId)
    {
        ResObj resobj = new ResObj();
        string anistr = string.Empty;
        string genderhead = GFunction.GetGenderHeaderName(npcId);
        Dictionary<string, AnimationClip> anidic = null;
        if (GFunction.GetNpcGender(npcId) == 1)
        {
            anidic = Com_AvgActorController.mAvgBoyAniClipDic;
        }
        else
        {
            anidic = Com_AvgActorController.mAvgGirlAniClipDic;
        }
        // ClearAvgObjects empties these dictionaries but does not null them; a null one means
        // nothing is loaded.
        if (anidic == null)
        {
            yield break;
        }

        anistr = genderhead + string.Format("Face{0:D3}", 12);
        if (!anidic.ContainsKey(anistr))
        {
            yield return RMS.Inst.LoadEx(anistr, resobj);
            if (resobj.Obj != null)
            {
                anidic.Add(anistr, (AnimationClip)resobj.Obj);
                resobj.DelObj();
            }
        }
        else
        {
            yield break;
        }

        anistr = genderhead + "Mouth001";
        if (!anidic.ContainsKey(anistr))
        {
            yield return RMS.Inst.LoadEx(anistr, resobj);
            if (resobj.Obj != null)
            {
                anidic.Add(anistr, (AnimationClip)resobj.Obj);
                resobj.DelObj();
            }
        }

        for (int i = 1; i <= 10; i++)
        {
            anistr = genderhead + string.Format("idle{0:D3}", i);
            if (!anidic.ContainsKey(anistr))
            {
                yield return RMS.Inst.LoadEx(anistr, resobj);
                if (resobj.Obj != null)
                {
                    anidic.Add(anistr, (AnimationClip)resobj.Obj);
                    resobj.DelObj();
                }
            }
        }
    }

    /// <summary>
    /// Adds to loadDic up to four clip names: action, face, idle action and idle face. A name is
    /// added only if it is not cached, not already queued and reported by RMS as existing. The npc
    /// id stored as the value lets PreLoadAnimation pick the gender dictionary later, so one list
    /// can gather many script lines before a single load pass.
    /// </summary>
    public void GetPreLoadAniList(ref Dictionary<string, ushort> loadDic, ushort npcID, int actId, int emoId, int idleActId, int idleEmoId)
    {
        string anistr = string.Empty;
        string genderhead = GFunction.GetGenderHeaderName(npcID);
        Dictionary<string, AnimationClip> anidic = null;
        if (GFunction.GetNpcGender(npcID) == 1)
        {
            anidic = Com_AvgActorController.mAvgBoyAniClipDic;
        }
        else
        {
            anidic = Com_AvgActorController.mAvgGirlAniClipDic;
        }
        if (anidic == null)
        {
            return;
        }

        anistr = genderhead + GFunction.GetAvgActAniName(actId);
        if (!anidic.ContainsKey(anistr))
        {
            if (!loadDic.ContainsKey(anistr))
            {
                if (RMS.Inst.ChkResExists(anistr))
                {
                    loadDic.Add(anistr, npcID);
                }
            }
        }

        anistr = genderhead + GFunction.GetAvgFaceAniName(emoId);
        if (!anidic.ContainsKey(anistr))
        {
            if (!loadDic.ContainsKey(anistr))
            {
                if (RMS.Inst.ChkResExists(anistr))
                {
                    loadDic.Add(anistr, npcID);
                }
            }
        }

        anistr = genderhead + GFunction.GetAvgIdleActAniName(actId, idleActId);
        if (!anidic.ContainsKey(anistr))
        {
            if (!loadDic.ContainsKey(anistr))
            {
                if (RMS.Inst.ChkResExists(anistr))
                {
                    loadDic.Add(anistr, npcID);
                }
            }
        }

        anistr = genderhead + GFunction.GetAvgIdleFaceAniName(npcID, actId, idleEmoId);
        if (!anidic.ContainsKey(anistr))
        {
            if (!loadDic.ContainsKey(anistr))
            {
                if (RMS.Inst.ChkResExists(anistr))
                {
                    loadDic.Add(anistr, npcID);
                }
            }
        }
    }

    /// <summary>
    /// Loads each queued name into the dictionary for its npc's gender. A null dictionary stops the
    /// whole loop, not just that entry. Dictionary.Add throws if a name was cached after the list
    /// was built.
    /// </summary>
    public IEnumerator PreLoadAnimation(Dictionary<string, ushort> aniLoadDic)
    {
        ResObj resobj = new ResObj();
        Dictionary<string, AnimationClip> anidic = null;
        foreach (string objname in aniLoadDic.Keys)
        {
            if (GFunction.GetNpcGender(aniLoadDic[objname]) == 1)
            {
                anidic = Com_AvgActorController.mAvgBoyAniClipDic;
            }
            else
            {
                anidic = Com_AvgActorController.mAvgGirlAniClipDic;
            }
            if (anidic == null)
            {
                break;
            }
            yield return RMS.Inst.LoadEx(objname, resobj);
            if (resobj.Obj != null)
            {
                anidic.Add(objname, (AnimationClip)resobj.Obj);
                resobj.DelObj();
            }
        }
    }

    /// <summary>
    /// Direct form of the list pass for one line. An emoEffId of 0 means no effect; otherwise the
    /// id is mapped through EFFTYPE_TO_EFFID and preloaded. The effect preload happens before the
    /// dictionary null check, so it runs even when no clips can be stored.
    /// </summary>
    public IEnumerator PreLoadAnimation(ushort npcId, int actId, int emoId, int emoEffId, int idleActId, int idleEmoId)
    {
        ResObj resobj = new ResObj();
        string anistr = string.Empty;
        string genderhead = GFunction.GetGenderHeaderName(npcId);
        // 情绪表情特效
        if (emoEffId != 0)
        {
            if (!RMSPreLoadMgr.ChkLoadedEff(Com_AvgActorController.EFFTYPE_TO_EFFID[emoEffId]))
            {
                yield return RMSPreLoadMgr.PreLoadEffect(Com_AvgActorController.EFFTYPE_TO_EFFID[emoEffId]);
            }
        }

        Dictionary<string, AnimationClip> anidic = null;
        if (GFunction.GetNpcGender(npcId) == 1)
        {
            anidic = Com_AvgActorController.mAvgBoyAniClipDic;
        }
        else
        {
            anidic = Com_AvgActorController.mAvgGirlAniClipDic;
        }
        if (anidic == null)
        {
            yield break;
        }

        anistr = genderhead + GFunction.GetAvgActAniName(actId);
        if (!anidic.ContainsKey(anistr))
        {
            if (RMS.Inst.ChkResExists(anistr))
            {
                yield return RMS.Inst.LoadEx(anistr, resobj);
                if (resobj.Obj != null)
                {
                    anidic.Add(anistr, (AnimationClip)resobj.Obj);
                    resobj.DelObj();
                }
            }
        }

        anistr = genderhead + GFunction.GetAvgFaceAniName(emoId);
        if (!anidic.ContainsKey(anistr))
        {
            if (RMS.Inst.ChkResExists(anistr))
            {
                yield return RMS.Inst.LoadEx(anistr, resobj);
                if (resobj.Obj != null)
                {
                    anidic.Add(anistr, (AnimationClip)resobj.Obj);
                    resobj.DelObj();
                }
            }
        }

        anistr = genderhead + GFunction.GetAvgIdleActAniName(actId, idleActId);
        if (!anidic.ContainsKey(anistr))
        {
            if (RMS.Inst.ChkResExists(anistr))
            {
                yield return RMS.Inst.LoadEx(anistr, resobj);
                if (resobj.Obj != null)
                {
                    anidic.Add(anistr, (AnimationClip)resobj.Obj);
                    resobj.DelObj();
                }
            }
        }

        anistr = genderhead + GFunction.GetAvgIdleFaceAniName(npcId, actId, idleEmoId);
        if (!anidic.ContainsKey(anistr))
        {

            if (RMS.Inst.ChkResExists(anistr))
            {
                yield return RMS.Inst.LoadEx(anistr, resobj);
                if (resobj.Obj != null)
                {
                    anidic.Add(anistr, (AnimationClip)resobj.Obj);
                    resobj.DelObj();
                }
            }
        }
    }

    #endregion PreLoad

    /// <summary>
    /// Returns 0 for every kind, so each shown character sits at local x 0 of its slot.
    /// </summary>
    public float GetShowPosX(ECharShowKind showKind)
    {
        return 0f;
    }

    #region Camera
    public void ResetPos()
    {
        // Restores the values captured in OnLoadComplete.
        this.mAvgCamera.gameObject.transform.localPosition = this.ORI_CAMERA_POS;
        this.mAvgCamera.gameObject.transform.localEulerAngles = this.ORI_CAMERA_ROTATE;
        this.mAvgBg.transform.localPosition = this.ORI_BG_POS;
    }

    public void SetTouchMouthPos(byte charIdx)
    {
        // Applies the fixed camera and background close-up pose; ResetPos reverses it.
        this.mAvgCamera.gameObject.transform.localPosition = CAMERA_KISS_POS1;
        this.mAvgCamera.gameObject.transform.localEulerAngles = CAMERA_KISS_ROTATE1;
        this.mAvgBg.transform.localPosition = BG_KISS_POS1;
    }
    #endregion Camera
    #endregion Public

    #region Property
    public Camera AvgCamera
    {
        get { return this.mAvgCamera; }
    }

    public bool ComAvgCamEnable
    {
        get { return this.mComAvgCam.enabled; }
        // Acts only when the value changes. Enabling also calls StartCountDown, so setting true
        // again while already enabled does not restart the countdown.
        set
        {
            if (this.mComAvgCam.enabled != value)
            {
                this.mComAvgCam.enabled = value;
                if (value)
                {
                    this.mComAvgCam.StartCountDown();
                }
            }
        }
    }

    public bool IsCameraEff
    {
        get
        {
            // True from the start of a vibrate in PlayCameraEff until DoPlayCameraEffEnd runs.
            return this.mCVComp != null;
        }
    }
    #endregion Property
}
