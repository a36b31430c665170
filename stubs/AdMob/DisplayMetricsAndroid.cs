// Stand-in for the AdMob plugin's DisplayMetricsAndroid (Android screen metrics): the device density is 1.
public static class DisplayMetricsAndroid
{
    public static float Density { get { return 1f; } }
}
