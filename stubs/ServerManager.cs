// Stand-in for ServerManager, another author's plugin: its logout wait, 65 s.
using BepInEx;
using System.Diagnostics;

namespace ServerManager
{
    [BepInPlugin("modauthor.ServerManager", "ServerManager", "2.3.0")]
    public class ServerManagerPlugin : BaseUnityPlugin
    {
    }

    public static class ServerManagerRuntime
    {
        public static long GracefulExitSaveTimeoutTicks = 65 * Stopwatch.Frequency;
    }
}
