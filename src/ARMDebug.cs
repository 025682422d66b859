/*
 * Static logging hooks with empty bodies marked Conditional, so calls to them vanish unless the
 * calling file defines the matching symbol; ResetCount stamps startTime only while it is still 0.
 */
using System;
using UnityEngine;
using System.Diagnostics;

public static class ARMDebug
{

#pragma warning disable 414

    public static long startTime = 0;
    public static long lastTotal;
    
    [Conditional("DEBUG_LOG_INFO")]
    public static void Log (object o)
    {
    }
    
    [Conditional("DEBUG_LOG_WARN")]
    public static void LogWarning (object o)
    {
    }
    
    [Conditional("DEBUG_LOG_ERROR")]
    public static void LogError (object o)
    {
    }

    public static long getCurrentMiliseconds()
    {
        // Ticks are 100 ns units, so dividing by 10 gives microseconds of local time.
        return DateTime.Now.Ticks / 10;
    }

    public static void ResetCount()
    {
        if( startTime == 0 )
        {
            startTime = getCurrentMiliseconds();
        }
    }

    [Conditional("DEBUG_LOG_TIME")]
    public static void LogTime(string logText)
    {
    }
}
