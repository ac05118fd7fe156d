// Stand-in for UnityEngine.Application: version, data path, quitting and opened URLs are recorded for the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly List<string> openedUrls = new List<string>();

        public static string version { get; internal set; } = "1.0";
        public static string dataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static bool isPlaying => true;
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Sets a flag only, where Unity's Quit closes the player; OpenURL likewise only records.
        /// </summary>
        public static void Quit() => quitRequested = true;

        public static void OpenURL(string url) => openedUrls.Add(url);

        internal static void Reset()
        {
            quitRequested = false;
            openedUrls.Clear();
        }
    }
}
