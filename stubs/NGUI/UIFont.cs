// Stand-in for NGUI 2.x UIFont: a font asset the labels point at; no glyphs are kept.
using UnityEngine;

[AddComponentMenu("NGUI/UI/Font")]
public class UIFont : MonoBehaviour
{
}
