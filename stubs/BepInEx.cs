// Stand-in for BepInEx 5 and the game's plugin loading: what QuickLogout and the example call.
using BepInEx.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public Version Version;

        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Version = new Version(version);
        }
    }

    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency
        }

        /// <summary>
        /// Both arguments are dropped in this stub, so a missing hard dependency never stops a
        /// plugin from loading, as it does in BepInEx's chainloader.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags)
        {
        }
    }

    public abstract class BaseUnityPlugin
    {
        public ConfigFile Config;
        protected ManualLogSource Logger = new ManualLogSource();
    }

    public class ManualLogSource
    {
        public void LogInfo(object data)
        {
            Console.WriteLine("[Info] " + data);
        }

        public void LogWarning(object data)
        {
            Console.WriteLine("[Warning] " + data);
        }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata;
        public BaseUnityPlugin Instance;
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos = new Dictionary<string, PluginInfo>();

        /// Creates each plugin with its config file, then calls its Awake as Unity does.
        public static void Start(params Type[] plugins)
        {
            foreach (Type type in plugins)
            {
                BepInPlugin metadata = type.GetCustomAttribute<BepInPlugin>();
                BaseUnityPlugin plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
                plugin.Config = new ConfigFile { path = "BepInEx/config/" + metadata.GUID + ".cfg" };
                PluginInfos[metadata.GUID] = new PluginInfo { Metadata = metadata, Instance = plugin };
                type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(plugin, null);
            }
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        internal string path;

        /// Takes the file's `key = N` line, else the default, kept within range.
        public ConfigEntry<int> Bind(string section, string key, int defaultValue, ConfigDescription configDescription)
        {
            int value = defaultValue;
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string[] parts = line.Split('=');
                // The section argument is ignored here, so a `key = N` line anywhere in the file
                // matches and the last match wins; BepInEx matches keys only within their
                // [section].
                if (parts.Length == 2 && parts[0].Trim() == key && int.TryParse(parts[1], out int parsed))
                {
                    value = parsed;
                }
            }

            AcceptableValueRange<int> range = configDescription.AcceptableValues;
            return new ConfigEntry<int> { Value = Math.Max(range.MinValue, Math.Min(range.MaxValue, value)) };
        }
    }

    public class ConfigEntry<T>
    {
        public T Value;
    }

    public class ConfigDescription
    {
        internal AcceptableValueRange<int> AcceptableValues;

        public ConfigDescription(string description, AcceptableValueRange<int> acceptableValues)
        {
            AcceptableValues = acceptableValues;
        }
    }

    public class AcceptableValueRange<T>
    {
        internal T MinValue;
        internal T MaxValue;

        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
