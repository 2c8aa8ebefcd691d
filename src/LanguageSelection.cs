using UnityEngine;

/// <summary>
/// This script makes it easy to create a drop-down list populated by the existing localizations.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();

		mList.eventReceiver = gameObject;
		// OnLanguageSelection is reached by name through functionName, so renaming the method
		// breaks the link.
		mList.functionName = "OnLanguageSelection";
	}

	void UpdateList ()
	{
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				// Null language assets are skipped, so item positions may not match positions in
				// languages.
				if (asset != null) mList.items.Add(asset.name);
			}
			mList.selection = Localization.instance.currentLanguage;
		}
	}

	/// <summary>
	/// Make it possible to switch languages the usual way.
	/// </summary>

	void OnLanguageSelection (string language)
	{
		if (Localization.instance != null) Localization.instance.currentLanguage = language;
	}
}
