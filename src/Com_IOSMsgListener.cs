using UnityEngine;

/// <summary>
/// 실제 싱글톤
/// </summary>
public class Com_IOSMsgListener : MonoSingleton<Com_IOSMsgListener>
{
}
