/*
 * Turns a click or trigger on a scene object into a game action chosen by the inspector-set
 * mEventKind: opening a UI, starting a character or tipster talk with the server, opening study,
 * work or club screens, or a hospital visit. Awake adds a mesh collider to event objects on the
 * action collider layer. Every OnEvent call ends by moving the shared emit point to the trigger's
 * local position.
 */
using UnityEngine;

[AddComponentMenu("OBTADOR/EventController")]
public class Com_EventController : MonoBehaviour 
{
    //--- Public
    public EEventKind mEventKind;
    public EUi mUiKind;
    public int mSubKind;

    void Awake()
    {
        // Only objects with an event kind and on the action collider layer get a MeshCollider. An
        // existing one is kept.
        if (mEventKind != EEventKind.None && gameObject.layer == (int)E_LAYER.COLLIDER_ACT)
        {
            if (gameObject.GetComponent<MeshCollider>() == null)
            {
                gameObject.AddComponent<MeshCollider>();
            }
        }
    }

    private void DoCharClick()
    {
        Com_NpcController comNpc = gameObject.GetComponent<Com_NpcController>();
        if (comNpc != null)
        {
            // Records the clicked NPC, pushes its character index ahead of SendMsg, then starts
            // waiting for the server's reply to the same command.
            Com_NpcController.mLastClickNpc = comNpc.mNpcId;
            byte charIdx = GFunction.GetCharacterIdx((ushort)comNpc.mNpcId);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(charIdx);
            MonoSingleton<Com_Socket>.Inst.SendMsg((int)ECmd.TalkSlaveTalk, 0);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((int)ECmd.TalkSlaveTalk, 0);
        }
    }

    private void DoTipsterClick()
    {
        Com_NpcController comNpc = gameObject.GetComponent<Com_NpcController>();
        if (comNpc != null)
        {
            Com_NpcController.mLastClickNpc = comNpc.mNpcId;
            // Unlike a character click, nothing is pushed; the Gal sub-command is sent instead of
            // 0.
            MonoSingleton<Com_Socket>.Inst.SendMsg((int)ECmd.TalkSlaveTalk, (int)ECmdSubPlayer.Gal);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((int)ECmd.TalkSlaveTalk, (int)ECmdSubPlayer.Gal);
        }
    }

    private void DoHospitalClick()
    {
        // Sends a talk request for a fixed NPC and index only when the relation entry's special
        // status is not Normal. Otherwise it shows a message box.
        if (GData.mRelation.relationAy[(int)ECharId.EriCho].npcSpStat != (int)ENpcSpStat.Normal)
        {
            Com_NpcController.mLastClickNpc = 10007;
            MonoSingleton<Com_Socket>.Inst.Push<byte>(6);
            MonoSingleton<Com_Socket>.Inst.SendMsg((int)ECmd.TalkSlaveTalk, 0);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((int)ECmd.TalkSlaveTalk, 0);
        }
        else
        {
            GFunction.ShowMessageBox(35026);
        }
    }

    public virtual void OnEvent(Transform objTrigger)
    {
        // Kinds not listed here, including None, do nothing apart from the emit point update
        // below.
        switch(mEventKind)
        {
        case EEventKind.OpenUi:
            {
                GFunction.DoOpenUi(mUiKind);
            }
            break;
        case EEventKind.CharClick:
            DoCharClick();
            break;
        case EEventKind.DoStudy:
            MonoSingleton<UI014_CommSelect>.Inst.OpenUi(ECommSelUiMode.Study, (byte)mSubKind);
            break;
        case EEventKind.DoWork:
            MonoSingleton<UI014_CommSelect>.Inst.OpenUi(ECommSelUiMode.Work, (byte)mSubKind);
            break;
        case EEventKind.DoClub:
            {
                // A CurClub of 0 opens the club list; any other value opens the current club's
                // screen.
                if (GData.mClubSav.CurClub == 0)
                {
                    MonoSingleton<UI016_ClubList>.Inst.Show(true);
                }
                else
                {
                    MonoSingleton<UI016_Club>.Inst.Show(true);
                }
            }
            break;
        case EEventKind.Tipster:
            DoTipsterClick();
            break;
        case EEventKind.Hospital:
            DoHospitalClick();
            break;
        }

        MonoSingleton<EmitManager>.Inst.SetEmitPoint(objTrigger.localPosition);
    }
}
