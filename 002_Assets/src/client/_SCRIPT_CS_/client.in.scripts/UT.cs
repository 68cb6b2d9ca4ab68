/*
 * Writes messages to Unity's console through Debug.Log, prefixed with the calling method's name
 * taken from a stack trace, and formats them with string.Format and the given args. The overload
 * with a flag can instead log one line per stack frame and then the bare message.
 */
using UnityEngine;

public static class UT
{

    public static void _TRACE(string msg, params object[] args)/// CALLER 정보 출력
    {
        System.Diagnostics.StackTrace stack = new System.Diagnostics.StackTrace();
        System.Diagnostics.StackFrame[] frames = stack.GetFrames();
        string fms = "";
        // Frame 0 is this method itself, so frame 1 is its caller; the prefix becomes part of the
        // format string.
        if (frames[1] != null)
            fms = frames[1].GetMethod().Name + " >>> " + msg;
        else
            fms = msg;
        UnityEngine.Debug.Log(string.Format(fms, args));
    }

    public static void _TRACE(bool all, string msg, params object[] args)/// CALLER 정보 출력
    {
        // ALL STACK TRACE 정보 출력 >> 디버그 판별은 필수로 할 것
        System.Diagnostics.StackTrace stack = new System.Diagnostics.StackTrace();
        System.Diagnostics.StackFrame[] frames = stack.GetFrames();
        string fms = "";
        if (all)
        {
            // Stops at the first null frame; frame 0, this method, is logged too.
            for (int i = 0; i < frames.Length && frames[i] != null; ++i)
            {
                fms = frames[i].GetMethod().Name + " >>> " + msg;
                UnityEngine.Debug.Log(string.Format(fms, args));
            }
            // After the per-frame lines, the message is logged once more without a prefix.
            fms = msg;
            UnityEngine.Debug.Log(string.Format(fms, args));
        }
        else
        {
            if (frames[1] != null)
                fms = frames[1].GetMethod().Name + " >>> " + msg;
            else
                fms = msg;
            UnityEngine.Debug.Log(string.Format(fms, args));
        }
    }
}
