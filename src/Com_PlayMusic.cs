/*
 * Plays background music mBgmId through AudioSys each time this component is enabled.
 */
using UnityEngine;

public class Com_PlayMusic : MonoBehaviour {

    public int mBgmId;

    void OnEnable() {
        RePlay();
    }

    public void RePlay() {
        MonoSingleton<AudioSys>.Inst.PlayMusic(mBgmId);
    }
}
