// Stand-in for NGUI 2.x UIFilledSprite: a UISprite shown partly by fillAmount.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Sprite (Filled)")]
public class UIFilledSprite : UISprite
{
}
