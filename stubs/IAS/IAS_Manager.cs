// Stand-in for the IAS (in-app self-promotion ads) plugin: no ad server, so no ad is ever ready.
using System;
using UnityEngine;

public class Enums
{
    public enum AdType { Banner, Picture }
    public enum AdPosition { Bottom, Need_Params }
}

public static class IAS_Manager
{
    public static void RefreshBanners(int jsonFileId, int adTypeId, bool forceChange = false, Action onDone = null) { }
    public static void RefreshBanners(Enums.AdType adType, Enums.AdPosition position, bool forceChange = false) { }
    public static bool IsAdReady(int jsonFileId, int adTypeId, int slot) { return false; }
    public static bool IsAdReady(Enums.AdType adType, Enums.AdPosition position, int slot) { return false; }
}

public class IAS_HandlerCanvas : MonoBehaviour { }
