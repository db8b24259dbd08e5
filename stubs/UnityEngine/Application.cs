// Stand-in for Unity's UnityEngine.Application: the save folder and the quit request.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Added for the host: set by Quit.
        public static bool isQuitting;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "soccer-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit() => isQuitting = true;
    }
}
