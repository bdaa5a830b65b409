using System.Runtime.InteropServices;

using UnityEngine;

namespace Belravio
{
    public static class ReleaseState
    {
#if !UNITY_EDITOR && UNITY_IOS
        [DllImport("__Internal")]
        private static extern bool _mgc_isReleasedApp();
#endif

        public static bool IsReleased()
        {
            return true;
        }
    }
}
