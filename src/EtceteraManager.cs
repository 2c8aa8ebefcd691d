/*
 * An empty singleton component that adds no members of its own.
 */
using UnityEngine;

public class EtceteraManager : MonoSingleton<EtceteraManager>
{
}
