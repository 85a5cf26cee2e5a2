/*
 * Reads and writes Android system properties through one shared AndroidJavaClass that calls
 * SystemProperties' static get and set by name. Both device checks read the product model with an
 * empty default and test it for a substring, so an unset model makes both of them false.
 */
using UnityEngine;

namespace Svr
{
    /// <summary>
    /// Android system properties, and the device that they name.
    /// </summary>
    public class SvrSetting
    {
        static AndroidJavaClass systemProperties = new AndroidJavaClass("android.os.SystemProperties");

        public static bool IsVR9Device
        {
            get
            {
                return getProperty("ro.product.model", "").Contains("VR9");
            }
        }
        public static bool isPONE
        {
            get
            {
                return getProperty("ro.product.model", "").Contains("PONE");
            }
        }
        public static string getProperty(string key, string defaultValue)
        {
            return systemProperties.CallStatic<string>("get", key, defaultValue);
        }
        public static void setProperty(string key, string value)
        {
            systemProperties.CallStatic("set", key, value);
        }
    }
}
