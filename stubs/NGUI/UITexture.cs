// Stand-in for NGUI 2.x UITexture: a widget showing one texture, with the game's patched
// mWhatINeed (the name of the texture last asked for).
using UnityEngine;

[AddComponentMenu("NGUI/UI/Texture")]
public class UITexture : UIWidget
{
	/// <summary>The game's patch: the resource name most recently requested for this texture.</summary>
	public string mWhatINeed = string.Empty;
}
