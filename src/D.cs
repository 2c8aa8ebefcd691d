/*
 * Static logging helpers whose calls are removed at compile time, arguments included, unless a
 * listed symbol is defined where they are called. Warn and error write to the Unity console, while
 * log writes to the on-screen DebugGUI and only when GDefine._Debug is set. Each takes either a
 * format string with arguments or any other object, which is written as it is.
 */
using UnityEngine;
using System.Diagnostics;

public class D
{
    /// <summary>
    /// Any of the three symbols keeps this call, so DEBUG_LEVEL_ERROR keeps all three loggers while
    /// DEBUG_LEVEL_LOG keeps only this one.
    /// </summary>
    [Conditional("DEBUG_LEVEL_WARN")]
    [Conditional("DEBUG_LEVEL_ERROR")]
    [Conditional("DEBUG_LEVEL_LOG")]
    public static void log(object format, params object[] paramList)
    {
        if (GDefine._Debug)
        {
            if (format is string)
            {
                DebugGUI.Inst.Log(string.Format(format as string, paramList));
            }
            else
            {
                DebugGUI.Inst.Log(format.ToString());
            }
        }
    }

    [Conditional("DEBUG_LEVEL_WARN")]
    [Conditional("DEBUG_LEVEL_ERROR")]
    public static void warn(object format, params object[] paramList)
    {
        if (format is string)
        {
            UnityEngine.Debug.LogWarning(string.Format(format as string, paramList));
        }
        else
        {
            UnityEngine.Debug.LogWarning(format);
        }
    }

    [Conditional("DEBUG_LEVEL_ERROR")]
    public static void error(object format, params object[] paramList)
    {
        if (format is string)
        {
            UnityEngine.Debug.LogError(string.Format(format as string, paramList));
        }
        else
        {
            UnityEngine.Debug.LogError(format);
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_LEVEL_LOG")]
    public static void assert(bool condition)
    {
        // With no message the editor pauses on failure; the overload that takes a message only
        // logs.
        assert(condition, string.Empty, true);
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_LEVEL_LOG")]
    public static void assert(bool condition, string assertString)
    {
        assert(condition, assertString, false);
    }

    [Conditional("DEBUG_LEVEL_LOG")]
    [Conditional("UNITY_EDITOR")]
    public static void assert(bool condition, string assertString, bool pauseOnFail)
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError("assert failed! " + assertString);
            if (pauseOnFail)
            {
                // Debug.Break pauses the editor's player at the end of the current frame.
                UnityEngine.Debug.Break();
            }
        }
    }
}
