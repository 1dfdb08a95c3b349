// Stand-in for the ad plug-in (VservPluginDemo): each ad shown is recorded.
using UnityEngine;

public class VservPluginDemo : MonoBehaviour
{
    private static VservPluginDemo _instance;

    public static VservPluginDemo instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("VservPluginDemo");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<VservPluginDemo>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// No ad is loaded or shown and no callback follows.
    /// </summary>
    public void ShowLaunchAdv() { Engine.Record("ad: ShowLaunchAdv"); }
    public void ShowGameOverAdv() { Engine.Record("ad: ShowGameOverAdv"); }
    public void ShowLeaderboardAdv() { Engine.Record("ad: ShowLeaderboardAdv"); }
    public void ShowAchievementsAdv() { Engine.Record("ad: ShowAchievementsAdv"); }
}
