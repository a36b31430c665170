// Stand-in for the AdMob_Manager ads plugin (no ad server here): each call is recorded in Calls and logged; no ad ever opens.
using System.Collections.Generic;
using UnityEngine;

public class AdMob_Manager : MonoBehaviour
{
    public static AdMob_Manager Instance;
    public static readonly List<string> Calls = new List<string>();
    public bool EnableAdMob = true, IntLoadOnStart = true, BannerLoadOnStart = true;
    public bool IsIntClosed;
    public bool IsAdActive { get { return false; } }

    static AdMob_Manager() { Engine.Resetting += () => { Instance = null; Calls.Clear(); }; }

    private void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private static void Record(string call) { Calls.Add(call); Debug.Log("AdMob: " + call + " (no ad server, nothing shown)"); }

    public void LoadInterstitial(bool first = false, bool second = false) { Record($"LoadInterstitial({first}, {second})"); }
    public void ShowInterstitial(bool flag = false) { Record($"ShowInterstitial({flag})"); }
    public void CancelInterstitial() { Record("CancelInterstitial()"); }
    public void LoadPositionedBanner(bool flag = false) { Record($"LoadPositionedBanner({flag})"); }
    public void HideBanner(bool flag = false) { Record($"HideBanner({flag})"); }
}
