/*
 * Connects Unity to the Android Java layer and to a native render library for a dual-surface VR
 * display. The static constructor gets the current activity, builds a volume helper with a
 * listener, sets up optional tracing and caches JNI method IDs for the key queries. On IsVR9Device
 * it also loads the Java class whose state SetUp reads. The key properties call those cached
 * static boolean methods each time they are read. Rendering goes through one native render-event
 * function: PostRender waits, then enables VR mode and creates the dual surface, then draws it on
 * each later call, and OnQuite destroys it.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering;

namespace SVR
{
    public class AtwAPI
    {
        public const string LibFileName = "avr_api";
        const string AVR_CLASS = "com.allara.sdk.VRAPI";
        /// <summary>
        /// Guards SetVrThread so that the Java setVrThread call is made at most once per process.
        /// </summary>
        private static bool vrThreadSet = false;
        private static bool atwEnabled = false;
        public static int display_refresh_rate = 72;
        /// <summary>
        /// Set only by SetUp, which runs only on IsVR9Device, so it stays null on other devices and
        /// SetVrThread and EnginEnter depend on that device.
        /// </summary>
        static AndroidJavaClass avrClass = null;
        static AndroidJavaObject activity = null;
        static AndroidJavaClass traceClass = null;
        static AndroidJavaClass jniutils = null;
        static AndroidJavaObject mVolumeUtils = null;
        /// <summary>
        /// Looked up once in the static constructor, so the key getters below skip a method lookup
        /// on every read.
        /// </summary>
        static IntPtr nativeRecentClick_methodid;
        static IntPtr SvrControllerV2_methodid;
        static IntPtr nativeHomeButtonClick_methodid;
        static IntPtr nativeVolumeUpKeyDown_methodid;
        static IntPtr nativeVolumeDownKeyDown_methodid;
        static IntPtr nativeVolumeUpKeyUp_methodid;
        static IntPtr nativeVolumeDownKeyUp_methodid;
        /// <summary>
        /// One shared argument array, reused by every call to the no-argument Java boolean methods.
        /// </summary>
        static jvalue[] NullValue = new jvalue[] { new jvalue() { l = System.IntPtr.Zero } };
        static bool mTracable = false;
        public static Action<int> OnVolumeChanged;
        /// <summary>
        /// Read once, when the class is first used, and not refreshed afterwards.
        /// </summary>
        public static int MaxVolume { get; private set; }
        #region native method
        [DllImport(LibFileName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int nativePrepareFrame(AvrQuatf pose);

        [DllImport(LibFileName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int nativeGetOrientation(double absTime, ref AvrQuatf pose);

        [DllImport(LibFileName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TriggerShowDualSurface(bool show);

        [DllImport(LibFileName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int nativeResetHeadTracker(int mode);

        [DllImport(LibFileName)]
        private static extern IntPtr GetRenderEventFunc();
        [DllImport(LibFileName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TriggerHover(bool hover);

        [DllImport(LibFileName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetScreenPoint(float left, float right);

        [DllImport(LibFileName, CallingConvention = CallingConvention.Cdecl)] 
        private static extern void ShowHand();
        #endregion
        static bool mIsCreated = false;
        /// <summary>
        /// Counts PostRender calls made before the dual surface exists.
        /// </summary>
        static int count = 0;
        public static bool UnityRecent()
        {
            // Each read makes a new JNI call, and the result is not cached.
            return AndroidJNI.CallStaticBooleanMethod(jniutils.GetRawClass(), nativeRecentClick_methodid,NullValue);
        }
        public static bool HomeClick()
        {
            return AndroidJNI.CallStaticBooleanMethod(jniutils.GetRawClass(), nativeHomeButtonClick_methodid, NullValue);
        }
        public static bool SvrControllerV2
        {
            get
            {
                return AndroidJNI.CallStaticBooleanMethod(jniutils.GetRawClass(), SvrControllerV2_methodid, NullValue);
            }
        }
        /// <summary>
        /// Gives the Java side's key state at the moment of the read. The volume listener checks
        /// this and VolumeDownKeyDown before it forwards a change.
        /// </summary>
        public static bool VolumeUpKeyDown
        {
            get
            {
                return AndroidJNI.CallStaticBooleanMethod(jniutils.GetRawClass(), nativeVolumeUpKeyDown_methodid, NullValue);
            }
        }
        public static bool VolumeDownKeyDown
        {
            get
            {
                return AndroidJNI.CallStaticBooleanMethod(jniutils.GetRawClass(), nativeVolumeDownKeyDown_methodid, NullValue);
            }
        }
        public static bool VolumeUpKeyUp
        {
            get
            {
                return AndroidJNI.CallStaticBooleanMethod(jniutils.GetRawClass(), nativeVolumeUpKeyUp_methodid, NullValue);
            }
        }
        public static bool VolumeDownKeyUp
        {
            get
            {
                return AndroidJNI.CallStaticBooleanMethod(jniutils.GetRawClass(), nativeVolumeDownKeyUp_methodid, NullValue);
            }
        }
        public static void showHand()
        {
            if (Svr.SvrSetting.IsVR9Device) ShowHand();
        }
        public static void SetScreenPointInternal()
        {
            if (Svr.SvrSetting.IsVR9Device) SetScreenPoint(0, 0);
        }
        /// <summary>
        /// Runs once, before any member is first used, so every getter can count on jniutils and
        /// the cached method IDs.
        /// </summary>
        static AtwAPI()
        {
            if (activity == null)
            {
                activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                mVolumeUtils = new AndroidJavaObject("com.allara.sdk.VolumeUtils", new object[]{
                activity,
                new VolumeListener()
                });
                // Has to come after mVolumeUtils is built, because GetMaxVolume returns 0 when the
                // helper is null.
                MaxVolume = GetMaxVolume();

                traceClass = new AndroidJavaClass("android.os.Trace");
                // The property text has to parse as true or false in any letter case, and tracing
                // is on only for true.
                mTracable = bool.Parse(Svr.SvrSetting.getProperty("persist.allara.traceable", "false"));

                jniutils = new AndroidJavaClass("com.allara.sdk.JniUtiles");
                nativeRecentClick_methodid = AndroidJNI.GetStaticMethodID(jniutils.GetRawClass(), "nativeRecentClick", "()Z");
                SvrControllerV2_methodid = AndroidJNI.GetStaticMethodID(jniutils.GetRawClass(), "SvrControllerV2", "()Z");
                nativeHomeButtonClick_methodid = AndroidJNI.GetStaticMethodID(jniutils.GetRawClass(), "nativeHomeButtonClick", "()Z");
                nativeVolumeUpKeyDown_methodid = AndroidJNI.GetStaticMethodID(jniutils.GetRawClass(), "nativeVolumeUpKeyDown", "()Z");
                nativeVolumeDownKeyDown_methodid = AndroidJNI.GetStaticMethodID(jniutils.GetRawClass(), "nativeVolumeDownKeyDown", "()Z");
                nativeVolumeUpKeyUp_methodid = AndroidJNI.GetStaticMethodID(jniutils.GetRawClass(), "nativeVolumeUpKeyUp", "()Z");
                nativeVolumeDownKeyUp_methodid = AndroidJNI.GetStaticMethodID(jniutils.GetRawClass(), "nativeVolumeDownKeyUp", "()Z");

            }
            // Other devices return here, which leaves avrClass null.
            if (!Svr.SvrSetting.IsVR9Device)
                return;
            SetUp();
        }
        static void SceneManager_sceneLoaded(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.LoadSceneMode arg1)
        {
            EnginEnter();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        }
        internal static bool CheckAppExist(string packagename)
        {
            // Returns false, without any Java call, when the helper class was never loaded.
            if (jniutils == null)
                return false;
            return jniutils.CallStatic<bool>("checkAppExist", packagename);
        }
        private static void SetUp()
        {
            // Makes a second call a no-op, so the class is loaded and its state read only once.
            if(avrClass!=null)
                return;
            avrClass = new AndroidJavaClass(AtwAPI.AVR_CLASS);
            atwEnabled = avrClass.CallStatic<bool>("isAtwEnabled");
            Svr.SvrLog.Log("atwEnabled:" + atwEnabled);
        }
        /// <summary>
        /// Each BeginTrace needs a matching EndTrace on the same thread, as android.os.Trace
        /// sections nest. Both calls do nothing unless tracing is on.
        /// </summary>
        public static void BeginTrace(string name)
        {
            if (traceClass != null && mTracable)
                traceClass.CallStatic("beginSection", name);
        }
        public static void EndTrace()
        {
            if (traceClass != null && mTracable)
                traceClass.CallStatic("endSection");
        }
        public static int GetCurrentVolume()
        {
            Debug.Log("getCurrentVolume");
            // Stays 0 when there is no helper, which a caller can't tell apart from a real volume
            // of 0.
            int volume = 0;

            if (mVolumeUtils != null)
            {
                volume = mVolumeUtils.Call<int>("getCurrentVolume");
                Debug.Log("getCurrentVolume:" + volume);
            }
            return volume;
        }
        static int GetMaxVolume()
        {
            Debug.Log("getMaxVolume");
            int volume = 0;
            if (mVolumeUtils != null)
            {
                volume = mVolumeUtils.Call<int>("getMaxVolume");
                Debug.Log("getMaxVolume:" + volume);
            }
            return volume;
        }
        public static void SetVolume(int volume)
        {
            // Does nothing, and gives no error, when the helper is missing.
            if (mVolumeUtils != null)
            {
                mVolumeUtils.Call("setVolume",volume);
            }
        }

        public static int PrepareFrame(AvrQuatf pose)
        {
            return nativePrepareFrame(pose);
        }

        public static void SetVrThread()
        {
            if (vrThreadSet)
                return;
            // The flag is set before the Java call, so if that call throws, later calls do not
            // retry it.
            vrThreadSet = true;
            avrClass.CallStatic("setVrThread");
        }

        internal static void AddCameraCommanBuffer(Camera mainCam)
        {
            Debug.Log("AtwAPI.AddCameraCommanBuffer");
            if (mainCam == null)
            {
                Debug.LogError("Did not find MainCamera!");
                return;
            }

            // Removes every command buffer already on the camera, including any added elsewhere,
            // so repeated calls leave exactly one plugin buffer.
            mainCam.RemoveAllCommandBuffers();

            CommandBuffer cBuf = new CommandBuffer();
            // Inside namespace SVR, PluginEvent resolves to SVR.PluginEvent rather than the global
            // enum, so this passes BeforeForwardOpaque, which is 3.
            cBuf.IssuePluginEvent(AtwAPI.GetRenderEventFunc() , (int)PluginEvent.BeforeForwardOpaque);
            mainCam.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, cBuf);
        }

        internal static void EnginEnter()
        {
            // Skipped entirely when isPONE is set. Otherwise it needs both jniutils and avrClass
            // to exist.
            if (!Svr.SvrSetting.isPONE)
            {
                // The trace section wraps enabling the device, switching to VR mode and writing
                // the two properties, and EndTrace closes it on the same thread.
                BeginTrace("setvrmode-unity");
                jniutils.CallStatic<int>("nativeEnableDevice");
                avrClass.CallStatic("setVrMode", activity, true);
                Svr.SvrSetting.setProperty("service.bootanim.exit", "1");
                Svr.SvrSetting.setProperty("sdk.loading", "1");
                Debug.Log("SceneManager_sceneLoaded:" + Svr.SvrSetting.getProperty("service.bootanim.exit", ""));
                EndTrace();
            }
        }


        public static void PostRender()
        {
            if (!Svr.SvrSetting.IsVR9Device)
                return;
            // Calls 1 to 3 only raise count. Call 4 enters the engine and creates the surface but
            // draws nothing. Call 5 and every later call issue DrawDual.
            if (!mIsCreated)
            {
                count++;
                if (count > 3)
                {
                    EnginEnter();
                    CreatDual();
                    mIsCreated = true;
                }
            }
            else
            {
                // Queued for the render thread through the native callback, once per PostRender
                // call after creation.
                GL.IssuePluginEvent(GetRenderEventFunc(), (int)PluginEvent.DrawDual);
            }
        }

        internal static void CreatDual()
        {
            Debug.Log("OnRenderEvent:CreatDual");
            // Event 0 of SVR.PluginEvent, sent once from PostRender when count first goes above 3.
            GL.IssuePluginEvent(AtwAPI.GetRenderEventFunc(), (int)PluginEvent.CreatDual);
        }
        internal static void OnQuite()
        {
            if (Svr.SvrSetting.IsVR9Device)
                GL.IssuePluginEvent(AtwAPI.GetRenderEventFunc(), (int)PluginEvent.DestroyDual);
        }

        public static void ShowDualSurface(bool show)
        {
            if (Svr.SvrSetting.IsVR9Device)
                TriggerShowDualSurface(show);
        }
        public static void OnHover(bool hover)
        {
            if (Svr.SvrSetting.IsVR9Device)
                TriggerHover(hover);
        }
        /// <summary>
        /// A Java interface proxy. The Java side calls onVolumeChanged by name, so the method name
        /// and its int parameter have to match the Java interface.
        /// </summary>
        public sealed class VolumeListener : AndroidJavaProxy
        {
            public VolumeListener() : base("com.allara.sdk.VolumeUtils$VolumeListener"){}

            public void onVolumeChanged(int currentvalue)
            {
                Svr.SvrLog.Log("onVolumeChanged");
                // A change reported while neither volume key reads as down is dropped, and so is
                // any change when no handler is attached.
                if (OnVolumeChanged != null && (VolumeUpKeyDown || VolumeDownKeyDown))
                    OnVolumeChanged(currentvalue);
            }
        }
    }
}
