/*
 * Shadows UnityEngine.Debug with a static class of the same name, so code here that calls Debug
 * resolves to it. Info, warnings and errors still reach the Unity console, and errors and
 * exceptions are also sent as analytics events through Misara.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Debug 
{
    public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

    public static void LogInfo(string message, UnityEngine.Object obj=null)
    {
        UnityEngine.Debug.Log( message, obj );
    }

    /// <summary>
    /// The message is discarded; use LogInfo to reach the Unity console.
    /// </summary>
    public static void Log(object message) 
    {
    }

    public static void LogWarning(string message, UnityEngine.Object obj=null)
    {
        UnityEngine.Debug.LogWarning(message, obj);
    }

    public static void LogError(string message, UnityEngine.Object obj = null)
    {
        Dictionary< string, object > eventParameters = new Dictionary< string, object >();
        eventParameters.Add("error_message", message );
        Misara.SendEvent( "unity_error", eventParameters );
        UnityEngine.Debug.LogError(message, obj);
    }

    public static void LogException( Exception e )
    {
        Dictionary< string, object > eventParameters = new Dictionary< string, object >();
        eventParameters.Add("exception_message", e.Message );
        eventParameters.Add("stack_trace", e.StackTrace );
        Misara.SendEvent( "unity_exception", eventParameters );
        // Only the message reaches the console; the stack trace goes only into the event.
        UnityEngine.Debug.LogError( e.Message );
    }
}
