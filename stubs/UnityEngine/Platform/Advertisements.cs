// Stand-in for the engine's ads service (UnityEngine.Advertisements): there is no ad network here;
// initialising only logs the game id.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement.Initialize " + gameId + ": no ads on this machine");
        }
    }
}
