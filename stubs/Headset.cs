// Stand-in for the headset's Java classes, under their Java names: plain state that the example and
// the tests set and read.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        /// <summary>
        /// A plain object in this stub, where Unity's player holds the running Android Activity.
        /// </summary>
        public static object currentActivity = new object();
    }
}

namespace android.os
{
    public class SystemProperties
    {
        /// <summary>
        /// Starts with the model VR9 and serves only what is put here, where Android answers from
        /// the device's own properties.
        /// </summary>
        public static readonly Dictionary<string, string> properties = new Dictionary<string, string> { { "ro.product.model", "VR9" } };

        public static string get(string key, string def)
        {
            string value;
            return properties.TryGetValue(key, out value) ? value : def;
        }
        public static void set(string key, string value)
        {
            properties[key] = value;
        }
    }

    public class Trace
    {
        public static readonly Stack<string> sections = new Stack<string>();

        public static void beginSection(string sectionName)
        {
            // Only records the name here, where Android also writes a marker into the system
            // trace.
            sections.Push(sectionName);
        }
        public static void endSection()
        {
            sections.Pop();
        }
    }
}

namespace com.allara.sdk
{
    public class VolumeUtils
    {
        public static int maxVolume = 15;
        public static int volume = 5;
        readonly AndroidJavaProxy listener;

        public interface VolumeListener
        {
            void onVolumeChanged(int currentvalue);
        }

        public VolumeUtils(object activity, AndroidJavaProxy listener)
        {
            this.listener = listener;
        }
        public int getCurrentVolume()
        {
            return volume;
        }
        public int getMaxVolume()
        {
            return maxVolume;
        }
        /// <summary>
        /// Tells the listener, as the system's volume broadcast would.
        /// </summary>
        public void setVolume(int value)
        {
            volume = Math.Clamp(value, 0, maxVolume);
            listener.Invoke("onVolumeChanged", new object[] { volume });
        }
    }

    public class JniUtiles
    {
        /// <summary>
        /// Names of the key queries that answer true.
        /// </summary>
        public static readonly HashSet<string> pressed = new HashSet<string>();
        public static readonly HashSet<string> installed = new HashSet<string>();
        public static bool deviceEnabled;

        public static bool nativeRecentClick()
        {
            return pressed.Contains("nativeRecentClick");
        }
        public static bool SvrControllerV2()
        {
            return pressed.Contains("SvrControllerV2");
        }
        public static bool nativeHomeButtonClick()
        {
            return pressed.Contains("nativeHomeButtonClick");
        }
        public static bool nativeVolumeUpKeyDown()
        {
            return pressed.Contains("nativeVolumeUpKeyDown");
        }
        public static bool nativeVolumeDownKeyDown()
        {
            return pressed.Contains("nativeVolumeDownKeyDown");
        }
        public static bool nativeVolumeUpKeyUp()
        {
            return pressed.Contains("nativeVolumeUpKeyUp");
        }
        public static bool nativeVolumeDownKeyUp()
        {
            return pressed.Contains("nativeVolumeDownKeyUp");
        }
        public static bool checkAppExist(string packageName)
        {
            return installed.Contains(packageName);
        }
        public static int nativeEnableDevice()
        {
            deviceEnabled = true;
            return 0;
        }
    }

    public class VRAPI
    {
        public static bool atwEnabled = true;
        public static bool vrThread;
        public static bool vrMode;

        public static bool isAtwEnabled()
        {
            return atwEnabled;
        }
        public static void setVrThread()
        {
            vrThread = true;
        }
        public static void setVrMode(object activity, bool on)
        {
            Console.WriteLine("VRAPI: setVrMode " + on);
            vrMode = on;
        }
    }
}
