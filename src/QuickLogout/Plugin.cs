/*
 * Shortens how long Logout or Quit waits for ServerManager's final save by overwriting a static
 * tick count inside that plugin through reflection, once, at load. Awake binds the configured
 * seconds, then Apply finds ServerManager's loaded instance, looks up the runtime type in that
 * instance's assembly, and writes the field. If the plugin, type or field is missing, only a
 * message is logged.
 */
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using System;
using System.Diagnostics;
using System.Reflection;

namespace QuickLogout
{
    /// Cuts how long Logout / Quit waits for ServerManager's final save.
    [BepInPlugin(Guid, "QuickLogout", Version)]
    [BepInDependency(ServerManagerGuid, BepInDependency.DependencyFlags.HardDependency)]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "modder.quicklogout";
        public const string Version = "1.0.0";

        const string ServerManagerGuid = "modauthor.ServerManager";
        const string RuntimeType = "ServerManager.ServerManagerRuntime";
        const string TimeoutField = "GracefulExitSaveTimeoutTicks";

        ConfigEntry<int> timeoutSeconds;

        void Awake()
        {
            // BepInEx clamps values outside 5 to 65 through the acceptable-value range, so Apply
            // never writes a wait outside that span.
            timeoutSeconds = Config.Bind("Logout", "TimeoutSeconds", 10, new ConfigDescription(
                "Longest wait on Logout / Quit for ServerManager's final save "
                + "(ServerManager's own value: 65). When the wait runs out, the last save the server "
                + "already confirmed is kept.",
                new AcceptableValueRange<int>(5, 65)));

            Apply();
        }

        /// The runtime type is looked up by name in ServerManager's own plugin assembly.
        void Apply()
        {
            PluginInfo info;
            if (!Chainloader.PluginInfos.TryGetValue(ServerManagerGuid, out info))
            {
                Logger.LogInfo("[quicklogout] ServerManager not installed - nothing to do");
                return;
            }

            Type runtime = info.Instance == null ? null : info.Instance.GetType().Assembly.GetType(RuntimeType);
            FieldInfo field = runtime == null ? null : runtime.GetField(TimeoutField, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            // The type check guards the later casts to long.
            if (field == null || field.FieldType != typeof(long))
            {
                Logger.LogWarning("[quicklogout] ServerManager " + info.Metadata.Version + " has no " + TimeoutField + " - logout wait left as it is");
                return;
            }

            try
            {
                long before = (long)field.GetValue(null);
                // Seconds become Stopwatch ticks: at a frequency of 10,000,000, the default 10 s
                // becomes 100,000,000. The int is widened to long before multiplying.
                field.SetValue(null, timeoutSeconds.Value * Stopwatch.Frequency);
                // Read back so the log reports the stored value.
                long after = (long)field.GetValue(null);
                Logger.LogInfo("[quicklogout] ready " + Version + ": ServerManager " + info.Metadata.Version
                    + " logout wait " + ((double)before / Stopwatch.Frequency).ToString("0.#") + " s -> "
                    + ((double)after / Stopwatch.Frequency).ToString("0.#") + " s");
            }
            catch (Exception e)
            {
                // A failed read or write is only logged, and loading goes on.
                Logger.LogWarning("[quicklogout] could not change the logout wait: " + e.Message);
            }
        }
    }
}
