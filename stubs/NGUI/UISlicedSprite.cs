// Stand-in for NGUI 2.x UISlicedSprite: a nine-sliced UISprite; nothing beyond the sprite's values.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Sprite (Sliced)")]
public class UISlicedSprite : UISprite
{
}
