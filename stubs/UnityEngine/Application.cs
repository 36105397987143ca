// Stand-in for Unity's Application, Screen, SleepTimeout, RuntimePlatform and NetworkReachability (UnityEngine):
// a Linux desktop player (never a web player) on a 1280x720 screen, reachable by local network.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXWebPlayer,
        WindowsWebPlayer,
        LinuxPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        // No web page around the player: the call is only logged.
        public static void ExternalCall(string functionName, params object[] args) =>
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args.Select(Convert.ToString)) + ")");
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
