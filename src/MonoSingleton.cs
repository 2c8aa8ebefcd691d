using UnityEngine;

/// <summary>
/// Base for a component of which one instance lives at a time. Inst returns the instance, taking
/// one already in the scene or else making a GameObject named after the class and adding the
/// component to it. Init runs once per instance, when it is registered.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T mInst = null;

    private bool mIsInit = false;

    /// <summary>
    /// Set by DestroyInst. The object stays in the scene until the frame ends, and Inst must not
    /// take it back in that time.
    /// </summary>
    private bool mIsDestroying = false;

    /// <summary>
    /// Registers a component that was added directly. A subclass that declares its own Awake hides
    /// this one; Inst finds such a component in the scene instead.
    /// </summary>
    private void Awake()
    {
        if (mInst == null)
        {
            Register((T)this);
        }
    }

    private static void Register(T inst)
    {
        mInst = inst;

        MonoSingleton<T> single = inst;
        if (!single.mIsInit)
        {
            single.mIsInit = true;
            single.Init();
        }
    }

    /// <summary>
    /// An active instance already in the scene, one the host added or one whose own Awake did not
    /// register it; null when there is none.
    /// </summary>
    private static T FindInst()
    {
        Object[] objAy = FindObjectsOfType(typeof(T));
        foreach (Object obj in objAy)
        {
            MonoSingleton<T> single = obj as MonoSingleton<T>;
            if (single != null && !single.mIsDestroying)
            {
                return (T)single;
            }
        }

        return null;
    }

    /// <summary>
    /// Unity's null test also treats a destroyed instance as missing, so an object removed by other
    /// means (NGUIUtil.ClearAllUI) is made again on the next use.
    /// </summary>
    public static T Inst
    {
        get
        {
            if (mInst == null)
            {
                T inst = FindInst();
                if (inst == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    // Awake runs inside AddComponent and may register the instance already.
                    inst = go.AddComponent<T>();
                }

                if (mInst != inst)
                {
                    Register(inst);
                }
            }

            return mInst;
        }
    }

    public static bool IsExist
    {
        get { return mInst != null; }
    }

    /// <summary>
    /// OnDestroyInst runs while Inst still returns the instance; its object is destroyed at the end
    /// of the frame.
    /// </summary>
    public static void DestroyInst()
    {
        if (mInst == null)
        {
            return;
        }

        T inst = mInst;
        MonoSingleton<T> single = inst;
        single.mIsDestroying = true;
        single.OnDestroyInst();

        mInst = null;
        Destroy(inst.gameObject);
    }

    /// <summary>
    /// The class name, which is also the resource name of a screen's layout, e.g. "UI001_Main".
    /// </summary>
    protected string ResName
    {
        get { return typeof(T).Name; }
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestroyInst()
    {
    }
}
