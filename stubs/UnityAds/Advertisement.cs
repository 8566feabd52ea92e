// Stand-in for Unity Ads (UnityEngine.Advertisements): off-device no ad is ever ready.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public static class Advertisement
    {
        public static void Initialize(string gameId)
        {
            Debug.Log("Unity Ads: initialised for game " + gameId);
        }

        public static bool IsReady(string placementId)
        {
            return false;
        }

        public static void Show(string placementId)
        {
            Debug.LogWarning("Unity Ads: no ad ready for placement " + placementId);
        }
    }
}
