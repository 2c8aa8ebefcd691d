/*
 * Gives each UI root a z depth inside the band for its LayerKind. Within one kind, the window most
 * recently started, enabled or clicked gets the smallest z and is drawn in front. Peers are
 * repacked from the back edge, keeping their order, only when the band has no room left in front.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 处理一个UI的顺序、层级、关联关系什么的
/// 要求都是挂在UIRoot下的第一级物体上
/// 顺序：NGUI显示物体是按Hierarchy中下面的优先，UILayer通过排序调整z的大小
///       进而调整显示顺序。
/// </summary>
public class UILayer : MonoBehaviour
{
    public enum LayerKind
    {
        Normal = 0,
        Bottom = 1,
        Top = 2,
    }

    // normal为-30~30, bottom为30~50, top为-50~-30,可根据需要修改，请保证z值不会重叠！

    public const float TOPMOST = -50;
    public const float BOTTOM = 50;

    private const float TOP_KIND_TOP = -50;
    private const float TOP_KIND_BOTTOM = -30;

    private const float NORMAL_KIND_TOP = -30;
    private const float NORMAL_KIND_BOTTOM = 30;

    private const float BOTTOM_KIND_TOP = 30;
    private const float BOTTOM_KIND_BOTTOM = 50;

    public const float EDITOR_TOP = -2;
    public const float EDITOR_BOTTOM = 2;
    public const float EDITOR_INTERVAL = 4;

    public const float LABEL_LAYER = -1;
    public const float TIP_LAYER = -1.5f;

    public LayerKind mPK; //层的种类

    private bool mIsStarted = false;
    private bool mIsLastFocus = false;

    private void Start()
    {
        UpdateUILayer();

        mIsStarted = true;
    }

    private void OnEnable()
    {
        // OnEnable does nothing before Start, so the first arrangement happens exactly once, in
        // Start.
        if (!mIsStarted)
            return;
        UpdateUILayer();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Transform aTrans = UICamera.lastHit.transform;
            if (aTrans != null)
            {
                // mIsLastFocus stops repeated clicks on the focused window from rearranging; a
                // click elsewhere clears it.
                if (aTrans.IsChildOf(gameObject.transform))
                {
                    if (!mIsLastFocus)
                    {
                        UpdateUILayer();
                    }
        
                    mIsLastFocus = true;
                }
                else
                {
                    mIsLastFocus = false;
                }
            }
        }
    }

    /// <summary>
    /// 根据种类更新UI的显示顺序
    /// </summary>
    private void UpdateUILayer()
    {
        UILayer[] layers = FindObjectsOfType(typeof(UILayer)) as UILayer[];
        // Only layers of the same kind are compared; FindObjectsOfType returns active objects
        // only, so hidden windows are ignored.
        layers = System.Array.FindAll<UILayer>(layers, delegate(UILayer layer) {return layer.Kind == Kind;});

        switch (Kind)
        {
            case LayerKind.Normal:
                ArrangeLayer(layers, NORMAL_KIND_TOP, NORMAL_KIND_BOTTOM);
                break;

            case LayerKind.Bottom:
                ArrangeLayer(layers, BOTTOM_KIND_TOP, BOTTOM_KIND_BOTTOM);
                break;

            case LayerKind.Top:
                ArrangeLayer(layers, TOP_KIND_TOP, TOP_KIND_BOTTOM);
                break;
        }
    }

    /// <summary>
    /// 排列
    /// </summary>
    private void ArrangeLayer(UILayer[] layers, float top, float min)
    {
        // When this is the only layer of its kind, it sits one step in front of the back edge, for
        // example 30 - 4 = 26 for Normal.
        if (layers.Length == 1)
        {
            Z = min - EDITOR_INTERVAL;
            return;
        }

        List<UILayer> layerList = new List<UILayer>(layers);
        layerList.Remove(this);

        // 升序排列
        layerList.Sort(delegate (UILayer a, UILayer b) {
            if (a.Z < b.Z)
                return -1;
            else if (a.Z == b.Z)
                return 0;
            return 1;
        });

        UILayer bottom = layerList[0];
        // If the frontmost peer has room in front of it, this window takes the next step: peers at
        // 26 and 22 put it at 18.
        if (bottom.Z - EDITOR_INTERVAL > top)
        {
            Z = bottom.Z - EDITOR_INTERVAL;
            return;
        }

        float lastZ = min;

        // Packs peers from the back edge in steps of four, largest z first: three Normal peers
        // become 26, 22 and 18, and this window 14. A band holds at most thirteen Normal peers, or
        // three Top peers (-34, -38, -42) with this window at -46.
        for (int i = layerList.Count - 1; i >= 0; i--)
        {
            lastZ = lastZ - EDITOR_INTERVAL;
            layerList[i].Z = lastZ;
        }

        bottom = layerList[0];
        if (bottom.Z - EDITOR_INTERVAL > top)
        {
            Z = bottom.Z - EDITOR_INTERVAL;
        }
        else
        {
            D.error("Space is not enough, can't arrange " + gameObject.name + " layer.");
            // When the band is full, this window shares the frontmost peer's z.
            Z = bottom.Z;
        }
    }

    /// <summary>
    /// Z轴
    /// </summary>
    private float Z
    {
        get { return gameObject.transform.localPosition.z; }
        set
        {
            gameObject.transform.localPosition = new Vector3(
                gameObject.transform.localPosition.x,
                gameObject.transform.localPosition.y,
                value);
        }
    }

    /// <summary>
    /// 层类型
    /// </summary>
    public LayerKind Kind
    {
        get
        {
            return mPK;
        }
        set
        {
            if (value == mPK)
                return;
            mPK = value;
            // A new kind is arranged at once in its band; setting the same kind does nothing.
            UpdateUILayer();
        }
    }
}
