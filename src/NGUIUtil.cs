/*
 * Provides static NGUI helpers around the camera at "UI Root (2D)/Camera". That camera is looked
 * up once and cached, re-found only after it is destroyed. The helpers parent new UI objects under
 * it, point anchors at it, destroy all UI under it except the update screen, load the shared font
 * once and translate labels in a subtree.
 */
using System;
using UnityEngine;

public static class NGUIUtil
{
	public const string UICAMERA_NAME = "UI Root (2D)/Camera";

	public const string FONT_PATH = "FontMSJH/MSJH_P";

	private static Camera mCamera;

	private static UnityEngine.Object mFontMSJHObj;

	public static UIFont mFontMSJH;

	public static void InitUIGameObject<T>(GameObject go) where T : Component
	{
		// Parents the object under the UI camera, then resets its local position to zero and its
		// scale to one.
		go.transform.parent = ((Component)CameraFor2DUI).gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
	}

	public static void CorrectCamera(GameObject g)
	{
		UIAnchor[] componentsInChildren = g.GetComponentsInChildren<UIAnchor>();
		foreach (UIAnchor uIAnchor in componentsInChildren)
		{
			uIAnchor.uiCamera = ComponentUtil.GetComponent<Camera>("UI Root (2D)/Camera");
		}
	}

	public static void ClearAllUI()
	{
		BetterList<GameObject> betterList = new BetterList<GameObject>();
		// Children are first copied to a list so the transform is not changed while it is being
		// enumerated. UI001_Update is kept, and every other child is destroyed at once.
		foreach (Transform transform in ((Component)CameraFor2DUI).gameObject.transform)
		{
			betterList.Add(((Component)transform).gameObject);
		}
		for (int j = 0; j < betterList.Count; j++)
		{
			if (betterList[j].name != "UI001_Update")
			{
				UnityEngine.Object.DestroyImmediate(betterList[j]);
			}
		}
		betterList.Release();
		GData.mUiMaskCount = 0;
	}

	public static void LoadFont()
	{
		// Loaded only once and reused; the object must be a GameObject with a UIFont component.
		if (NGUIUtil.mFontMSJHObj == null)
		{
			NGUIUtil.mFontMSJHObj = Resources.Load("FontMSJH/MSJH_P");
			NGUIUtil.mFontMSJH = ((NGUIUtil.mFontMSJHObj as GameObject).GetComponent<UIFont>() as UIFont);
		}
	}

	public static Camera CameraFor2DUI
	{
		get
		{
			// Unity's null check also treats a destroyed camera as missing, so the camera is
			// looked up again by path.
			if (!NGUIUtil.mCamera)
			{
				GameObject gameObject = GameObject.Find("UI Root (2D)/Camera");
				NGUIUtil.mCamera = gameObject.GetComponent<Camera>();
			}
			return NGUIUtil.mCamera;
		}
	}

	public static void AutoTranslate(GameObject g)
	{
		UILabel[] componentsInChildren = g.GetComponentsInChildren<UILabel>();
		NGUITranslateUtil.TranslateLabel(componentsInChildren);
	}
}
