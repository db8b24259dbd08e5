// Stand-in for Steamworks.NET (namespace Steamworks): no Steam client here, so Init fails and every call answers false or empty.
using System.Text;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
    }

    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
        public static explicit operator ulong(CGameID id) { return id.m_GameID; }
    }

    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    // No Steam callback ever arrives, so the handler is not kept.
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
    }

    public static class SteamAPI
    {
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }
        public static bool Init() { return false; }
        public static void Shutdown() { }
        public static void RunCallbacks() { }
    }

    /// <summary>
    /// Packsize.Test answers true without measuring anything, where Steamworks.NET compares the
    /// marshalled sizes of its structs with the packing it expects.
    /// </summary>
    public static class Packsize { public static bool Test() { return true; } }
    public static class DllCheck { public static bool Test() { return true; } }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { return new AppId_t(0); }
    }

    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName) { return false; }
        public static bool SetStat(string pchName, int nData) { return false; }
        public static bool StoreStats() { return false; }
        public static bool RequestCurrentStats() { return false; }
    }
}
