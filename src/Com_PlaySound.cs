/*
 * Plays sound effect mSoundEffId through AudioSys once at Start; RePlay plays it again.
 */
using UnityEngine;

public class Com_PlaySound : MonoBehaviour {

    public int mSoundEffId;

    void Start() {
        RePlay();
    }

    public void RePlay() {
        MonoSingleton<AudioSys>.Inst.PlaySound(mSoundEffId);
    }
}
