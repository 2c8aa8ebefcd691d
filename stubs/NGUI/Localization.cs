// Stand-in for NGUI 2.x Localization: the language assets and the current language (kept in
// PlayerPrefs "Language" as NGUI does). No text is looked up through it in the game.
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Localization")]
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>The scene's Localization, made on an object of its own when there is none.</summary>
	static public Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;

				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	public string startingLanguage = "English";
	public TextAsset[] languages;

	string mLanguage;

	/// <summary>Name of the language in use: one of the language assets, or a TextAsset under Resources.</summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;

			if (!string.IsNullOrEmpty(value))
			{
				if (languages != null)
				{
					foreach (TextAsset asset in languages)
					{
						if (asset != null && asset.name == value) { Load(asset); return; }
					}
				}
				TextAsset txt = Resources.Load(value) as TextAsset;
				if (txt != null) { Load(txt); return; }
			}
			mLanguage = value;
		}
	}

	void Awake ()
	{
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
			currentLanguage = PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetString("Language") : startingLanguage;
		}
		else if (mInstance != this) Destroy(gameObject);
	}

	void OnDestroy () { if (mInstance == this) mInstance = null; }

	void Load (TextAsset asset)
	{
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);
	}
}
