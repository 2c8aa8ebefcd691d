using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flying reward icons on the main screen: a gain (energy, money, exp, a stat ...) rises from the
/// place the player touched in the area, flies into the camera, and on arrival the main screen's
/// counters catch up and a "+value" notice scrolls. The icons are children of CamTrans, a holder
/// kept at the main camera's place, and fly to EndPos in front of it.
/// </summary>
public class EmitManager : MonoSingleton<EmitManager>
{
    /// <summary>
    /// Resource name of the icon prefab; the type shows in the notice on arrival.
    /// </summary>
    private const string EMIT_RES_NAME = "EmitItem";

    /// <summary>
    /// Where the icons end, in the holder's space: the top of the view, in front of the camera.
    /// </summary>
    private static readonly Vector3 END_POS = new Vector3(0.0f, 2.0f, 8.0f);

    private Object mEmitObj = null;
    private bool mIsLoading = false;
    private Vector3 mEmitPoint = Vector3.zero;

    /// <summary>
    /// Icons that have not arrived yet; before they fly they are not under the holder, so they are
    /// removed here when the manager goes.
    /// </summary>
    private List<GameObject> mItemList = new List<GameObject>();

    private void OnEmitLoaded(Object aObj)
    {
        mEmitObj = aObj;
        mIsLoading = false;
    }

    /// <summary>
    /// The gain reaches the main screen: the notice scrolls and the counters show the present
    /// values.
    /// </summary>
    private void Arrive(EmitType type, int val)
    {
        if (MonoSingleton<UI001_Main>.IsExist)
        {
            MonoSingleton<UI001_Main>.Inst.AddScroll(type, val);
            GUIUpdateMag.RefreshMainUI();
        }
    }

    /// <summary>
    /// Called when the main screen shows: puts the holder at the main camera and loads the icon
    /// once.
    /// </summary>
    public void LoadEmit()
    {
        Camera cam = Camera.main;
        if (cam != null)
        {
            transform.position = cam.transform.position;
            transform.rotation = cam.transform.rotation;
        }

        if (mEmitObj == null && !mIsLoading)
        {
            mIsLoading = true;
            MonoSingleton<RMS>.Inst.LoadEx(EMIT_RES_NAME, OnEmitLoaded);
        }
    }

    /// <summary>
    /// Sends one icon for a gain of val. Until the icon is loaded the gain arrives at once.
    /// </summary>
    public void EmitItem(EmitType type, int val)
    {
        if (mEmitObj == null)
        {
            Arrive(type, val);
            return;
        }

        GameObject gObj = Instantiate(mEmitObj) as GameObject;
        gObj.name = EMIT_RES_NAME;
        gObj.transform.position = mEmitPoint;

        global::EmitItem item = gObj.AddComponent<global::EmitItem>();
        item.mType = type;
        item.mValue = val;

        mItemList.Add(gObj);
    }

    /// <summary>
    /// An icon has reached EndPos; the icon destroys itself after this.
    /// </summary>
    public void DelItem(GameObject gObj, EmitType type)
    {
        mItemList.Remove(gObj);

        global::EmitItem item = gObj.GetComponent<global::EmitItem>();
        Arrive(type, item != null ? item.mValue : 0);
    }

    /// <summary>
    /// The main camera moved; the holder follows it.
    /// </summary>
    public void SetEmitCamPos(Vector3 camPos)
    {
        transform.position = camPos;
    }

    /// <summary>
    /// The place the next icons start from: the area object the player touched.
    /// </summary>
    public void SetEmitPoint(Vector3 emitPoint)
    {
        mEmitPoint = emitPoint;
    }

    protected override void OnDestroyInst()
    {
        foreach (GameObject gObj in mItemList)
        {
            if (gObj != null)
            {
                Destroy(gObj);
            }
        }
        mItemList.Clear();

        base.OnDestroyInst();
    }

    public Transform CamTrans
    {
        get { return transform; }
    }

    public Vector3 EndPos
    {
        get { return END_POS; }
    }
}
