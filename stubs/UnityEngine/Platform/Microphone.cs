// Stand-in for the engine's Microphone, as on a machine with no microphone: no device is listed,
// none records, and Start on a device it does not know gives no clip.
namespace UnityEngine
{
    public static class Microphone
    {
        public static string[] devices { get { return new string[0]; } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            Debug.LogError("Microphone.Start: no microphone device '" + deviceName + "'");
            return null;
        }

        public static void End(string deviceName) { }
        public static bool IsRecording(string deviceName) { return false; }
        public static int GetPosition(string deviceName) { return 0; }
    }
}
