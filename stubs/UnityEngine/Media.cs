// Stand-in for UnityEngine's assets and media components: AssetBundle, Texture/Texture2D/RenderTexture, Material, Shader, Renderer, Animation, AudioSource/AudioClip/AudioListener, ParticleSystem, TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Every bundle is blank: Load gives a blank layout, a padded GameObject asset named as asked.</summary>
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>();
        private readonly Dictionary<string, string> mTypes = new Dictionary<string, string>();

        internal AssetBundle() { }

        /// <summary>
        /// A blank bundle's bytes are its table of contents: "UnityBlank name", then "asset type"
        /// lines, the type being the Unity class of the blank asset (GameObject when unlisted).
        /// </summary>
        internal AssetBundle(byte[] bytes)
        {
            string text = bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes);
            if (!text.StartsWith("UnityBlank ")) return;
            foreach (string line in text.Split('\n'))
            {
                string[] f = line.Trim().Split(' ');
                if (f.Length == 2) mTypes[f[0]] = f[1];
            }
        }

        public Object Load(string name) { return Load(name, name); }

        /// <summary>The same asset for the same key, as long as it lives.</summary>
        internal Object Load(string key, string name)
        {
            Object o;
            if (!mLoaded.TryGetValue(key, out o) || IsNull(o))
            {
                string type;
                mTypes.TryGetValue(name, out type);
                switch (type)
                {
                    case "Texture2D": o = new Texture2D(1, 1); break;
                    case "AnimationClip": o = new AnimationClip(); break;
                    case "AudioClip": o = new AudioClip(); break;
                    default:
                        GameObject g = new GameObject(name, true);
                        g.mPadded = true;
                        o = g;
                        break;
                }
                o.name = name;
                mLoaded[key] = o;
            }
            return o;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in mLoaded.Values) Engine.DestroyNow(o);
            }
            mLoaded.Clear();
        }
    }

    public class Texture : Object
    {
        internal int mWidth = 1, mHeight = 1;
        public int width { get { return mWidth; } }
        public int height { get { return mHeight; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] mPixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// The format and mipmap arguments are ignored in this stub: pixels are always kept as one
        /// Color per texel, while Unity creates the texture in the format asked for and with
        /// mipmaps when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            mWidth = Math.Max(1, width); mHeight = Math.Max(1, height);
            mPixels = new Color[mWidth * mHeight];
        }

        /// <summary>
        /// Coordinates outside the texture are dropped here, while Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < mWidth && y < mHeight) mPixels[y * mWidth + x] = color;
        }

        /// <summary>
        /// Apply does nothing in this stub; in Unity it uploads the pixel changes made by SetPixel
        /// to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>No decoding here: the texture stays blank and the load counts as done.</summary>
        public bool LoadImage(byte[] data) { return data != null; }

        internal override Object CloneAsset()
        {
            Texture2D t = (Texture2D)base.CloneAsset();
            t.mPixels = (Color[])mPixels.Clone();
            return t;
        }
    }

    public sealed class RenderTexture : Texture { }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> mProps = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only the shader and main texture are copied. Values set through SetFloat and SetVector
        /// stay with the source, while Unity's copy constructor copies every property of the source
        /// material.
        /// </summary>
        public Material(Material source) { if (source != null) { shader = source.shader; mainTexture = source.mainTexture; } }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public void SetFloat(string propertyName, float value) { mProps[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 vector) { mProps[propertyName] = vector; }
    }

    public class Renderer : Component
    {
        [SerializeField] internal Material mSharedMaterial;
        private Material mMaterial;

        /// <summary>This renderer's own copy of its material, made on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (IsNull(mMaterial))
                {
                    mMaterial = new Material(mSharedMaterial) { name = (mSharedMaterial != null ? mSharedMaterial.name : "Default") + " (Instance)" };
                    mSharedMaterial = mMaterial;
                }
                return mMaterial;
            }
            set { mMaterial = value; mSharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Always 0 in this stub, while Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>Plays nothing: a clip counts as playing for the frame it was started in (clips here have length 0).</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> mStates = new List<AnimationState>();
        private readonly Dictionary<string, int> mPlayedFrame = new Dictionary<string, int>();

        /// <summary>
        /// The state of that clip; a blank placeholder model has every clip asked for (a blank one),
        /// as a blank layout has every child.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = mStates.Find(x => x.name == name);
                if (s == null && name != null && Host.IsPadded(gameObject))
                {
                    s = new AnimationState(new AnimationClip { name = name }, name);
                    mStates.Add(s);
                }
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = mStates.Find(x => x.name == newName);
            if (s != null) mStates.Remove(s);
            mStates.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name) { AnimationState s = mStates.Find(x => x.name == name); return s != null ? s.clip : null; }

        /// <summary>
        /// Always returns true and plays nothing. Unity returns false when the animation cannot be
        /// played, for example when no clip has that name.
        /// </summary>
        public bool Play(string animation) { mPlayedFrame[animation ?? string.Empty] = Time.frameCount; return true; }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Blend(string animation) { Play(animation); }
        public void Blend(string animation, float targetWeight) { Play(animation); }

        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            Play(animation);
            return this[animation];
        }

        public void Stop(string name) { mPlayedFrame.Remove(name ?? string.Empty); }

        public bool IsPlaying(string name)
        {
            int f;
            return mPlayedFrame.TryGetValue(name ?? string.Empty, out f) && f == Time.frameCount;
        }

        public bool isPlaying
        {
            get
            {
                foreach (int f in mPlayedFrame.Values) if (f == Time.frameCount) return true;
                return false;
            }
        }

        /// <summary>The states of the added clips.</summary>
        public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>
        /// Always 0 in this stub, while Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
        /// <summary>
        /// Always true here, while Unity reports whether the clip's audio data has loaded.
        /// </summary>
        public bool isReadyToPlay { get { return true; } }
    }

    /// <summary>Plays nothing: isPlaying holds while the clip would still sound (blank clips end at once; a loop goes on).</summary>
    public sealed class AudioSource : Behaviour
    {
        private bool mPlaying;
        private double mStartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!mPlaying || IsNull(clip)) return false;
                return loop || Time.sTime - mStartTime < clip.length;
            }
        }

        public void Play() { mPlaying = !IsNull(clip); mStartTime = Time.sTime; }
        public void Stop() { mPlaying = false; }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    /// <summary>Shows nothing: no particle is ever alive.</summary>
    public sealed class ParticleSystem : Component
    {
        public float duration { get; set; }
        public void Play() { }
        public void Stop() { }
        public void Stop(bool withChildren) { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public bool IsAlive(bool withChildren) { return false; }
    }

    public sealed class TextAsset : Object
    {
        internal byte[] mBytes = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes); } }
        public byte[] bytes { get { return mBytes; } }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
}
