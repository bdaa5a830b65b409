/*
 * Wraps Unity's Debug logging so messages are written only when Debug.isDebugBuild is true, which
 * holds in the Editor and in development builds; in other builds every call returns without
 * logging. D, W and E map to Debug.Log, LogWarning and LogError. Each has an object overload, a
 * string overload and a format-plus-arguments overload, and the last passes both to the matching
 * Format method.
 */
using UnityEngine;

namespace Belravio
{
    public static class Log
    {
        public static void D(object message)
        {
            if(Debug.isDebugBuild)
            {
                Debug.Log(message);
            }
        }

        public static void D(string message)
        {
            if(Debug.isDebugBuild)
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// A call with just a string binds to the string overload, not this one, so braces in a
        /// plain message are never parsed as format items.
        /// </summary>
        public static void D(string format, params object[] args)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogFormat(format, args);
            }
        }

        public static void W(object message)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogWarning(message);
            }
        }

        public static void W(string message)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogWarning(message);
            }
        }

        /// <summary>
        /// Same rule as D: a lone string goes to W(string), so formatting applies only when
        /// arguments are passed.
        /// </summary>
        public static void W(string format, params object[] args)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogWarningFormat(format, args);
            }
        }

        public static void E(object message)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogError(message);
            }
        }

        public static void E(string message)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogError(message);
            }
        }

        /// <summary>
        /// Same rule as D and W: formatting through LogErrorFormat happens only when args are
        /// supplied.
        /// </summary>
        public static void E(string format, params object[] args)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogErrorFormat(format, args);
            }
        }
    }
}
