/*
 * Replaces any label text written as "@number@" with the common string that has that id, and Start
 * applies this to every UILabel found in the scene.
 */
using System;
using UnityEngine;

public class NGUITranslateUtil : MonoBehaviour
{
	private void Start()
	{
		UILabel[] labels = UnityEngine.Object.FindObjectsOfType(typeof(UILabel)) as UILabel[];
		NGUITranslateUtil.TranslateLabel(labels);
	}

	public static void TranslateLabel(UILabel[] labels)
	{
		if (labels == null || labels.Length == 0)
		{
			return;
		}
		for (int i = 0; i < labels.Length; i++)
		{
			labels[i].text = NGUITranslateUtil.Translate(labels[i].text);
		}
	}

	public static string Translate(string needTranslate)
	{
		if (needTranslate == string.Empty)
		{
			return needTranslate;
		}
		// At least three characters are needed: two '@' markers and one between them.
		if (needTranslate.Length < 3)
		{
			return needTranslate;
		}
		if (needTranslate[0] != '@' || needTranslate[needTranslate.Length - 1] != '@')
		{
			return needTranslate;
		}
		string text = needTranslate.Substring(1, needTranslate.Length - 2);
		uint cmdid = 0u;
		// For example "@105@" yields "105" and GetCommStr(105); "@abc@" fails to parse and is
		// returned unchanged.
		return (!uint.TryParse(text, out cmdid)) ? needTranslate : GFunction.GetCommStr((int)cmdid);
	}
}
