// Stand-in for NGUI 2.x UIAtlas: a list of named sprites with their rectangles.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/UI/Atlas")]
public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	/// <summary>The sprite with that name, or null.</summary>
	public Sprite GetSprite (string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			foreach (Sprite s in sprites) if (s.name == name) return s;
		}
		return null;
	}
}
