/*
 * Drives one on-screen character in the dialogue view: it loads gender-specific animation clips,
 * plays action, idle and facial clips, lip-syncs talking, faces a chosen direction and toggles
 * effects attached to named body points. Init or OnEnable starts the default pose, then PlayAni,
 * PlayTalk, PlayEffect, Show and RotateTo change what is wanted. FixedUpdate carries those
 * requests forward each step: it swaps to the idle face once an action finishes, ends talking when
 * its time runs out, and eases toward the target rotation. Facial and mouth clips sit on animation
 * layer 2, so crossfading one of them fades out the others there while body clips keep playing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Com_AvgActorController : MonoBehaviour 
{
    /// <summary>
    /// Effect-type indices of the two hand slots; PlayEffect toggles them together as a pair.
    /// </summary>
    const int EFFTYPE_FIRE_HAND = 14;
    const int EFFTYPE_THUNDER_FIST = 15;

    // EffectID
    public static readonly int[] EFFTYPE_TO_EFFID = 
    {
        0,
        2,  8,  6,  7,  3,  4,  5,
        11, 12, 13, 14, 16, 17, 18, 19,
    };
    
    /// <summary>
    /// Child object names, indexed by effect type; Init looks each one up to find its EffectPos.
    /// Slot 0 is never searched.
    /// </summary>
    static readonly string[] EFFTYPE_TO_EFFPOS = 
    {
        "None",
        "EffectItem_Bip01",  "EffectItem_Neck",  "EffectItem_Head",    String.Empty,    "EffectItem_Head",     "EffectItem_MFDown",      "EffectItem_Spine1", "EffectItem_Bip01",
        "EffectItem_Bip01",   "EffectItem_Bip01",   "EffectItem_Bip01",     "EffectItem_RForearm",     "EffectItem_LForearm", "EffectItem_Rhand",    "EffectItem_Lhand", 
    };
    
    /// <summary>
    /// Shared by every instance and keyed by the gender-prefixed clip name; LoadAni copies clips
    /// from them and GetAniClipLength reads lengths from them.
    /// </summary>
    public static Dictionary<string, AnimationClip> mAvgGirlAniClipDic = new Dictionary<string, AnimationClip>();
    public static Dictionary<string, AnimationClip> mAvgBoyAniClipDic = new Dictionary<string, AnimationClip>();

    /// <summary>
    /// Slerp fraction per fixed step, so each step closes 10% of the remaining angle: 90° left
    /// becomes 81°, then 72.9°, easing in without ever overshooting.
    /// </summary>
    float cRotateSpeed = 0.1f;
    private string mActName = String.Empty;
    private string mEmoName = String.Empty;
    private string mIdleActName = String.Empty;
    private string mIdleEmoName = String.Empty;
    Animation mActorAni;
    Transform mActorObj;
    /// <summary>
    /// True from the moment an action clip starts until UpdateAni has swapped in the idle face.
    /// </summary>
    bool mIsActPlaying;

    float mTalkTimeCount;
    float mTalkTime;
    /// <summary>
    /// Target rotation that FixedUpdate eases toward; RotateTo sets it, and DirTo also snaps to it.
    /// </summary>
    Quaternion mTempRotation = Quaternion.Euler(0, 0, 0);

    private EffectPos[] mEffPos = new EffectPos[EFFTYPE_TO_EFFID.Length];
    public ushort mOriNpcId;
    public ushort mNpcId;
    public string mModelName = String.Empty;

    /// <summary>
    /// Makes sure an Animation component exists before OnEnable, which runs right after Awake and
    /// plays clips through it.
    /// </summary>
    void Awake()
    {
        mActorAni = this.gameObject.GetComponent<Animation>();
        if (mActorAni == null)
        {
            mActorAni = this.gameObject.AddComponent<Animation>();
        }
        mActorObj = this.gameObject.transform;
    }

    private void FixedUpdate()
    {
        UpdateAni();
        UpdateTalk();
        UpdateRotate(mTempRotation);
    }
    private void OnDestroy()
    {
        mActorAni = null;
        mActorObj = null;
        mActName = String.Empty;
        mEmoName = String.Empty;
        mIdleActName = String.Empty;
        mIdleEmoName = String.Empty;
        mModelName = String.Empty;
    }
    private void OnEnable()
    {
        DoPlayAni(0, 0, 0, 12);
    }

    /// <summary>
    /// An emoId of 0 stops the current face clips first, using the previous names, so this must
    /// happen before those names are reassigned below.
    /// </summary>
    private void DoPlayAni(int actId, int emoId, int idleActId, int idleEmoId)
    {
        if (emoId == 00)
        {
            if (mActorAni.GetClip(mEmoName) != null)
            {
                mActorAni.Stop(mEmoName);
            }
            if (mActorAni.GetClip(mIdleEmoName) != null)
            {
                mActorAni.Stop(mIdleEmoName);
            }
        }

        mActName = GFunction.GetAvgActAniName(actId);
        mEmoName = GFunction.GetAvgFaceAniName(emoId);
        mIdleActName = GFunction.GetAvgIdleActAniName(actId, idleActId);
        mIdleEmoName = GFunction.GetAvgIdleFaceAniName(mNpcId, actId, idleEmoId);

        // mIsActPlaying is set only when the action clip exists; UpdateAni uses it to wait for the
        // action to end.
        if (mActorAni.GetClip(mActName) != null)
        {
            mActorAni.CrossFade(mActName);
            mIsActPlaying = true;
        }

        if (mActorAni.GetClip(mIdleActName) != null)
        {
            // During an action, the idle clip is queued to start after the action completes, with
            // a 0.5 s blend; otherwise it crossfades from whatever is playing, or starts at once
            // if nothing is playing.
            if (mIsActPlaying)
            {
                mActorAni.CrossFadeQueued(mIdleActName, 0.5f, QueueMode.CompleteOthers);
            }
            else if (mActorAni.isPlaying)
            {
                mActorAni.CrossFade(mIdleActName, 0.5f);
            }
            else
            {
                mActorAni.Play(mIdleActName);
            }
        }

        // The face goes on layer 2 so it blends over body clips. The idle face is used right away
        // only when there is neither an emotion clip nor an action clip. With an action, UpdateAni
        // applies the idle face once the action ends.
        if (mActorAni.GetClip(mEmoName) != null)
        {
            mActorAni[mEmoName].layer = 2;

            mActorAni.CrossFade(mEmoName);
        }
        else if (mActorAni.GetClip(mActName) == null && mActorAni.GetClip(mIdleEmoName) != null)
        {
            mActorAni[mIdleEmoName].layer = 2;
            mActorAni.CrossFade(mIdleEmoName);
        }
    }

    /// <summary>
    /// Marks the action done when either a non-looping action clip or a non-looping emotion clip
    /// has stopped. It also waits until no talk is running, because crossfading the idle face on
    /// layer 2 would fade out the mouth clip.
    /// </summary>
    private void UpdateAni()
    {
        bool isDone = false;
        if (mIsActPlaying)
        {
            if (mActorAni != null)
            {
                if (mActorAni.GetClip(mActName) != null)
                {
                    if (mActorAni[mActName].wrapMode != WrapMode.Loop && !mActorAni.IsPlaying(mActName))
                    {
                        isDone = true;
                    }
                }

                if (mActorAni.GetClip(mEmoName) != null)
                {
                    if (mActorAni[mEmoName].wrapMode != WrapMode.Loop && !mActorAni.IsPlaying(mEmoName))
                    {
                        isDone = true;
                    }
                }

                if (isDone && mTalkTime <= 0)
                {
                    if (mActorAni.GetClip(mIdleEmoName) != null)
                    {
                        mActorAni[mIdleEmoName].layer = 2;

                        mActorAni.CrossFade(mIdleEmoName);
                    }
                    mIsActPlaying = false;
                }
            }
        }        
    }
    /// <summary>
    /// mTalkTimeCount is passed by reference so the elapsed time carries over between steps.
    /// PlayTalk resets it to 0 at the start of each talk.
    /// </summary>
    private void UpdateTalk()
    {
        if (mTalkTime > 0)
        {
            {
                if (GFunction.ChkTimeOut(ref mTalkTimeCount, Time.deltaTime, mTalkTime))
                {
                    StopTalk();
                }
            }
        }
    }

    /// <summary>
    /// Drops as many leading characters as the gender header is long; a header of length 4 removes
    /// the first 4 characters. The result is the clip name that DoPlayAni's lookups use.
    /// </summary>
    private string GetFixedAniName(string oriName)
    {
        string genderHeader = GFunction.GetGenderHeaderName(mNpcId);
        if (genderHeader != String.Empty)
        {
            return oriName.Substring(genderHeader.Length);
        }

        return oriName;
    }

    private void UpdateRotate(Quaternion rotation)
    {
        mActorObj.rotation = Quaternion.Slerp(mActorObj.rotation, rotation, cRotateSpeed);
    }

    /// <summary>
    /// Snaps to face front first, so a repeat call with the same id still resets the facing but
    /// skips reloading clips and effect points.
    /// </summary>
    public void Init(ushort npcId)
    {
        DirTo((byte)E_LOOK_DIR.Front);

        if (mNpcId == npcId)
        {
            return;
        }
        mNpcId      = npcId;
        mOriNpcId   = GFunction.GetOriNpcId(npcId);
        LoadAni();

        DoPlayAni(0, 0, 0, 12);

        GameObject tempObj;
        // Starts at 1 because slot 0 means no effect. Slots whose child is missing are set to
        // null, and PlayEffect skips null slots.
        for (int i = 1; i < mEffPos.Length; i++)
        {
            tempObj = GameObjectUtil.FindChildGameObjectByName(this.gameObject, EFFTYPE_TO_EFFPOS[i]);
            if (tempObj != null)
            {
                mEffPos[i] = tempObj.GetComponent<EffectPos>();
            }
            else
            {
                mEffPos[i] = null;
            }
        }
    }

    /// <summary>
    /// Ignored unless the new id uses the same model file as mModelName. Clips are not reloaded,
    /// and the character turns to the front smoothly rather than snapping.
    /// </summary>
    public void ChangeNpcId(ushort npcId)
    {
        if (!GFunction.GetBigCharFileName(npcId).Equals(mModelName))
        {
            return;
        }

        mNpcId      = npcId;
        mOriNpcId   = GFunction.GetOriNpcId(npcId);
        RotateTo((byte)E_LOOK_DIR.Front);
    }

    /// <summary>
    /// Adds each clip from the gender's shared dictionary under its stripped name and skips names
    /// already present, so repeated calls add nothing twice. Genders other than female and male get
    /// no clips.
    /// </summary>
    public void LoadAni()
    {
        if (mActorAni != null)
        {
            string defaultAniName = String.Empty;
            if (GFunction.GetNpcGender(mNpcId) == (int)E_SEX.Female)
            {
                foreach (AnimationClip clip in mAvgGirlAniClipDic.Values)
                {
                    defaultAniName = GetFixedAniName(clip.name);
                    if (mActorAni.GetClip(defaultAniName) == null)
                    {
                        mActorAni.AddClip(clip, defaultAniName);
                    }
                }
            }
            else if (GFunction.GetNpcGender(mNpcId) == (int)E_SEX.Male)
            {
                foreach (AnimationClip clip in mAvgBoyAniClipDic.Values)
                {
                    defaultAniName = GetFixedAniName(clip.name);
                    if (mActorAni.GetClip(defaultAniName) == null)
                    {
                        mActorAni.AddClip(clip, defaultAniName);
                    }
                }
            }
        }
    }

    public void PlayAni(int actId, int emoId, int emoEffId, int idleActId, int idleEmoId)
    {
        DoPlayAni(actId, emoId, idleActId, idleEmoId);
        PlayEffect(emoEffId);
    }

    /// <summary>
    /// Durations at or below 0.1 s are raised to 0.1 s. The mouth clip is blended on layer 2 at
    /// full weight and runs until UpdateTalk calls StopTalk.
    /// </summary>
    public void PlayTalk(float talkDuration)
    {
        if (talkDuration <= 0.1f)
        {
            talkDuration = 0.1f;
        }
        mTalkTimeCount  = 0;
        mTalkTime       = talkDuration;
        mActorAni["Mouth001"].layer = 2;
        mActorAni.Blend("Mouth001", 1);
    }

    public void PlayEffect(EPlayEffType effType)
    {
        if (effType == EPlayEffType.None)
        {
            return;
        }

        PlayEffect((int)effType);
    }

    /// <summary>
    /// Each call toggles the effect: if it is playing it ends, otherwise it starts. Type 0 and
    /// types whose table entry is 0 do nothing.
    /// </summary>
    public void PlayEffect(int effType)
    {
        if (effType == 0)
        {
            return;
        }

        if (GFunction.ChkIdxInAyRange(effType, EFFTYPE_TO_EFFID))
        {
            int effId = EFFTYPE_TO_EFFID[effType];
            if (GFunction.ChkIdxInAyRange(effType, mEffPos) && effId != 0 && mEffPos[effType] != null)
            {
                // Both hand types drive both hand slots with the chosen effect id. If either hand
                // is playing, both end; otherwise both start.
                if(effType == EFFTYPE_FIRE_HAND || effType == EFFTYPE_THUNDER_FIST)
                {
                    if ( mEffPos[EFFTYPE_FIRE_HAND].IsEffPlaying || mEffPos[EFFTYPE_THUNDER_FIST].IsEffPlaying)
                    {
                        mEffPos[EFFTYPE_FIRE_HAND].EndEff();
                        mEffPos[EFFTYPE_THUNDER_FIST].EndEff();
                    }
                    else
                    {
                        mEffPos[EFFTYPE_FIRE_HAND].PlayEff(effId);
                        mEffPos[EFFTYPE_THUNDER_FIST].PlayEff(effId);
                    }
                }
                else
                {
                    if ( mEffPos[effType].IsEffPlaying)
                    {
                        mEffPos[effType].EndEff();
                    }
                    else
                    {
                        mEffPos[effType].PlayEff(effId);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only acts when a talk was running. Crossfading the emotion or idle face on layer 2 replaces
    /// the mouth clip, and the mouth is stopped directly only when neither face exists.
    /// </summary>
    public void StopTalk()
    {
        if (mTalkTime > 0)
        {
            if (mActorAni.GetClip(mEmoName) != null)
            {
                mActorAni[mEmoName].layer = 2;

                mActorAni.CrossFade(mEmoName);
            }
            else if (mActorAni.GetClip(mIdleEmoName) != null)
            {
                mActorAni[mIdleEmoName].layer = 2;
                mActorAni.CrossFade(mIdleEmoName);
            }
            else
            {
                mActorAni.Stop("Mouth001");
            }
        }
        mTalkTime = 0;
    }

    /// <summary>
    /// Every appear variant only activates the object, and every disappear variant only deactivates
    /// it. Turn cases ease toward the new facing, Dir cases snap to it, and unknown kinds hide the
    /// object.
    /// </summary>
    public void Show(ECharShowKind showKind)
    {
        switch (showKind)
        {
        case ECharShowKind.Show:
            this.gameObject.SetActive(true);
            break;
        case ECharShowKind.LtoRShow:
            this.gameObject.SetActive(true);
            break;
        case ECharShowKind.RtoLShow:
            this.gameObject.SetActive(true);
            break;
        case ECharShowKind.FadeIn:
            this.gameObject.SetActive(true);
            break;
        case ECharShowKind.FadeOut:
            this.gameObject.SetActive(false);
            break;
        case ECharShowKind.Hide:
            this.gameObject.SetActive(false);
            break;
        case ECharShowKind.HideToL:
            this.gameObject.SetActive(false);
            break;
        case ECharShowKind.HideToR:
            this.gameObject.SetActive(false);
            break;
        case ECharShowKind.TurnFront:
            RotateTo((byte)E_LOOK_DIR.Front);
            break;
        case ECharShowKind.TurnRightFront:
            RotateTo((byte)E_LOOK_DIR.Upper_R);
            break;
        case ECharShowKind.TurnLeftFront:
            RotateTo((byte)E_LOOK_DIR.Upper_L);
            break;
        case ECharShowKind.TurnRight:
            RotateTo((byte)E_LOOK_DIR.R);
            break;
        case ECharShowKind.TurnLeft:
            RotateTo((byte)E_LOOK_DIR.L);
            break;
        case ECharShowKind.TurnRightBack:
            RotateTo((byte)E_LOOK_DIR.Back_R);
            break;
        case ECharShowKind.TurnLeftBack:
            RotateTo((byte)E_LOOK_DIR.Back_L);
            break;
        case ECharShowKind.TurnBack:
            RotateTo((byte)E_LOOK_DIR.Back);
            break;
        case ECharShowKind.DirFront:
            DirTo((byte)E_LOOK_DIR.Front);
            break;
        case ECharShowKind.DirRightFront:
            DirTo((byte)E_LOOK_DIR.Upper_R);
            break;
        case ECharShowKind.DirLeftFront:
            DirTo((byte)E_LOOK_DIR.Upper_L);
            break;
        case ECharShowKind.DirRight:
            DirTo((byte)E_LOOK_DIR.R);
            break;
        case ECharShowKind.DirLeft:
            DirTo((byte)E_LOOK_DIR.L);
            break;
        case ECharShowKind.DirRightBack:
            DirTo((byte)E_LOOK_DIR.Back_R);
            break;
        case ECharShowKind.DirLeftBack:
            DirTo((byte)E_LOOK_DIR.Back_L);
            break;
        case ECharShowKind.DirBack:
            DirTo((byte)E_LOOK_DIR.Back);
            break;
        default:
            this.gameObject.SetActive(false);
            break;
        }
    }

    /// <summary>
    /// Maps each direction to a horizontal vector; Front looks along +Z and R along -X. An unknown
    /// value leaves the vector at zero, so the target stays unchanged.
    /// </summary>
    public void RotateTo(byte dDir)
    {
        Vector3 normalDir = Vector3.zero;
        switch (dDir)
        {
        case (byte) E_LOOK_DIR.Back:
            normalDir = new Vector3(0f, 0f, -1f);
            break;
        case (byte) E_LOOK_DIR.Back_R:
            normalDir = new Vector3(-1f, 0f, -1f);
            break;
        case (byte) E_LOOK_DIR.R:
            normalDir = new Vector3(-1f, 0f, 0f);
            break;
        case (byte) E_LOOK_DIR.Upper_R:
            normalDir = new Vector3(-1f, 0f, 1f);
            break;
        case (byte) E_LOOK_DIR.Front:
            normalDir = new Vector3(0f, 0f, 1f);
            break;
        case (byte) E_LOOK_DIR.Upper_L:
            normalDir = new Vector3(1f, 0f, 1f);
            break;
        case (byte) E_LOOK_DIR.L:
            normalDir = new Vector3(1f, 0f, 0f);
            break;
        case (byte) E_LOOK_DIR.Back_L:
            normalDir = new Vector3(1f, 0f, -1f);
            break;
        }
        if (normalDir != Vector3.zero)
        {
            // Adds the parent's local Euler angles component by component. For example, Back_R
            // gives a yaw of 225°, and with a parent yaw of 90° the target becomes 315°.
            mTempRotation = Quaternion.LookRotation(normalDir);
            mTempRotation = Quaternion.Euler(
                mTempRotation.eulerAngles.x + transform.parent.localRotation.eulerAngles.x,
                mTempRotation.eulerAngles.y + transform.parent.localRotation.eulerAngles.y,
                mTempRotation.eulerAngles.z + transform.parent.localRotation.eulerAngles.z);
        }
    }

    /// <summary>
    /// Sets the target and also applies it at once, so FixedUpdate's easing has nothing left to
    /// close.
    /// </summary>
    public void DirTo(byte dDir)
    {
        RotateTo(dDir);
        mActorObj.rotation = mTempRotation;
    }

    public void DestroySelf()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Builds the dictionary key as the gender header plus the action name, matching the prefixed
    /// keys. Any non-male id reads the girl dictionary, and a clip that is not found gives 0.
    /// </summary>
    public static float GetAniClipLength(ushort npcId, int actId)
    {
        string aniName;
        string genderHeader = GFunction.GetGenderHeaderName(npcId);
        aniName = genderHeader + GFunction.GetAvgActAniName(actId);
        if (GFunction.GetNpcGender(npcId) == (int)E_SEX.Male)
        {
            if (mAvgBoyAniClipDic.ContainsKey(aniName))
            {
                return mAvgBoyAniClipDic[aniName].length;
            }
        }
        else
        {
            if (mAvgGirlAniClipDic.ContainsKey(aniName))
            {
                return mAvgGirlAniClipDic[aniName].length;
            }
        }
        return 0;
    }
}
