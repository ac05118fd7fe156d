// Stand-in for UnityEngine.SystemInfo: a device identifier that stays the same for this machine and user.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(
            System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }
}
