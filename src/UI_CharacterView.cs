/*
 * Viewer for testing a character model's animation clips. On load it takes the Animation on the
 * first child of posM and sorts its clips into two popup lists: face clips, named starting with
 * "Fa", become emotions alongside a "No Emotion" entry, and all other non-mouth clips become
 * actions. Play cross-fades the chosen action, queues idle41 after it and layers the face clip on
 * top, while Update watches for non-looping clips to end. Talk toggles a mouth clip on layer 2.
 */
using UnityEngine;

public class UI_CharacterView : UISingleton<UI_CharacterView>
{
    private UIPopupList mActPopList;
    private UIPopupList mEmoPopList;
    private Animation mRoleAni;

    private string mActstr = string.Empty;
    private string mEmostr = string.Empty;

    /// <summary>
    /// Set by Play and cleared by Update once a chosen non-looping clip stops playing.
    /// </summary>
    private bool aniplaying = false;

    private string cEmoFaceHeader = "Fa";
    private string cEmoMouthHeader = "Mouth";
    
    void Update()
    {
        bool stopPlaying = false;

        if (aniplaying)
        {
            // GetClip is null for "No Emotion" or any name without a clip, so such a selection
            // never ends playback here.
            if (mRoleAni.GetClip(mActstr) != null && mRoleAni[mActstr].wrapMode != WrapMode.Loop && !mRoleAni.IsPlaying(mActstr))
            {
                stopPlaying = true;
            }

            if (mRoleAni.GetClip(mEmostr) != null && mRoleAni[mEmostr].wrapMode != WrapMode.Loop && !mRoleAni.IsPlaying(mEmostr))
            {
                stopPlaying = true;
            }

            if (stopPlaying)
            {
                // With no emotion clip selected, the face falls back to Fa_sad on layer 2.
                if (mRoleAni.GetClip(mEmostr) == null)
                {
                    mRoleAni["Fa_sad"].layer = 2;
                    mRoleAni.CrossFade("Fa_sad", 0.1f);
                }
                aniplaying = false;
            }
        }
    }

    private void BtnPlayMouseClick()
    {
        // mEmostr still holds the previous emotion here, since it is only reassigned below, so
        // that clip is stopped when the new choice is not a face clip.
        if (!IsFaceEmo(mEmoPopList.selection))
        {
            if (mRoleAni.GetClip(mEmostr) != null)
            {
                mRoleAni.Stop(mEmostr);
            }
        }
        mActstr = mActPopList.selection;
        mEmostr = mEmoPopList.selection;
        mRoleAni.CrossFade(mActstr);
        // CompleteOthers waits for the action to finish before fading into idle41.
        mRoleAni.CrossFadeQueued("idle41", 0.3f, QueueMode.CompleteOthers);

        if (mActstr != mEmostr)
        {
            if (IsFaceEmo(mEmostr))
            {
                // Layer 2 ranks above the action's layer, so the face plays over the body motion.
                mRoleAni[mEmostr].layer = 2;
                mRoleAni.CrossFade(mEmostr, 0.1f); //blend
            }
        }

        aniplaying = true;
    }

    private void BtnTalkMouseClick()
    {
        // A second press ends talking: cross-fading the emotion clip, which shares layer 2, fades
        // the mouth out; with no emotion the mouth clip is stopped.
        if (mRoleAni.IsPlaying("Mouth_talk03"))
        {
            if (mRoleAni.GetClip(mEmostr) != null)
            {
                mRoleAni.CrossFade(mEmostr);
            }
            else
            {
                mRoleAni.Stop("Mouth_talk03");
            }
        }
        else
        {
            mRoleAni["Mouth_talk03"].layer = 2;
            // Blend adds the mouth clip without fading out the other clips.
            mRoleAni.Blend("Mouth_talk03");
        }
    }

    private bool IsFaceEmo(string aniName)
    {
        if (aniName.Length < cEmoFaceHeader.Length)
        {
            return false;
        }

        // Compares the first two characters, the length of cEmoFaceHeader; e.g. "Fa_sad" gives
        // "Fa" and matches.
        string str = aniName.Substring(0, 2);
        if (str == cEmoFaceHeader)
        {
            return true;
        }
        return false;
    }

    private bool IsMouthEmo(string aniName)
    {
        if (aniName.Length < cEmoMouthHeader.Length)
        {
            return false;
        }

        // Five is the length of cEmoMouthHeader, and shorter names returned false above, so
        // Substring stays in range.
        string str = aniName.Substring(0, 5);
        if (str == cEmoMouthHeader)
        {
            return true;
        }
        return false;
    }
    
	protected override void OnLoadComplete()
	{
        mActPopList = ComponentUtil.GetComponent<UIPopupList>("UI_CharacterView/Popup_Action");
        mEmoPopList = ComponentUtil.GetComponent<UIPopupList>("UI_CharacterView/Popup_Emotion");

        mActPopList.items.Clear();
        mEmoPopList.items.Clear();
        
        AddBtnEvent("UI_CharacterView/Button_Play", "BtnPlayMouseClick");
        AddBtnEvent("UI_CharacterView/Button_Talk", "BtnTalkMouseClick");
        
        // Needs a posM object whose first child holds an Animation when the UI loads.
        mRoleAni = GameObject.Find("posM").transform.GetChild(0).GetComponent<Animation>();
        

        // Entry with no clip; selecting it leaves GetClip null, which Update and Talk treat as no
        // emotion.
        mEmoPopList.items.Add("No Emotion");
        foreach (AnimationState state in mRoleAni)
        {
            // Mouth clips go into neither list; only the Talk button plays one.
            if (!IsFaceEmo(state.name) && !IsMouthEmo(state.name))
            {
                mActPopList.items.Add(state.name);
            }
            else if (IsFaceEmo(state.name))
            {
                mEmoPopList.items.Add(state.name);
            }
        }

        mActPopList.items.Sort();
        mEmoPopList.items.Sort();

        // Assumes at least one action clip; an empty action list would throw here.
        mActPopList.selection = mActPopList.items[0];
        mEmoPopList.selection = mEmoPopList.items[0];
	}
}
