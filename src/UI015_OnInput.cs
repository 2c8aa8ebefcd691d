/*
 * Sends each input change to ChkInput on whichever of the creation or player info screens exists
 * and is visible, so validation reruns as the text changes.
 */
using UnityEngine;
public class UI015_OnInput : MonoBehaviour
{
    void OnInput(string text)
    {
        if (MonoSingleton<UI015_Create>.IsExist && MonoSingleton<UI015_Create>.Inst.Visible)
        {
            MonoSingleton<UI015_Create>.Inst.ChkInput();
        }
        if (MonoSingleton<UI010_PlayerInfo>.IsExist && MonoSingleton<UI010_PlayerInfo>.Inst.Visible)
        {
            MonoSingleton<UI010_PlayerInfo>.Inst.ChkInput();
        }
    }
}
