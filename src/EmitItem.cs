/*
 * Waits 1.5 s, then moves the item under EmitManager's camera transform and tweens it to the
 * manager's end position over 0.5 s. After that it reports itself to the manager and is destroyed.
 */
using UnityEngine;

public class EmitItem : MonoBehaviour {
    public EmitType mType;
    public int mValue;
    float mTime = 1.5f;

    void Start() {
        Invoke("Move", mTime);
    }

    void Move() {
        Vector3 curPos = transform.position;
        transform.parent = MonoSingleton<EmitManager>.Inst.CamTrans;
        // Restoring the world position makes the tween start from where the item already was.
        transform.position = curPos;
        Holoville.HOTween.HOTween.To(gameObject.transform, 0.5f,
            new Holoville.HOTween.TweenParms().Prop("localPosition",
            MonoSingleton<EmitManager>.Inst.EndPos).OnComplete(
            delegate() { DelItem(); }));
    }

    void DelItem() {
        // If the manager no longer exists, the item is neither reported nor destroyed.
        if (MonoSingleton<EmitManager>.IsExist) {
            MonoSingleton<EmitManager>.Inst.DelItem(gameObject, mType);
            Destroy(gameObject);
        }
    }
}
