using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using android.os;
using com.allara.sdk;
using Svr;
using SVR;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// AtwAPI's static constructor runs once a process, so the headset is set up before its first use:
/// a traceable VR9.
/// </summary>
public class HeadsetTest
{
    /// <summary>
    /// Read sequentially from the export's address, so the fields must keep the order and types of
    /// the native block; a change here misreads every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    protected struct AvrState
    {
        public AvrQuatf head;
        public int calls, opaque, surface, frames, show, hover, hands;
        public float left, right;
    }

    /// <summary>
    /// The property is set first so that it is already present when AtwAPI's static constructor
    /// runs, which happens only once in the process.
    /// </summary>
    static HeadsetTest()
    {
        SystemProperties.properties["persist.allara.traceable"] = "true";
        RuntimeHelpers.RunClassConstructor(typeof(AtwAPI).TypeHandle);
    }
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts on VR9 with no key pressed
    /// even after another test switched the model.
    /// </summary>
    public HeadsetTest()
    {
        SystemProperties.properties["ro.product.model"] = "VR9";
        JniUtiles.pressed.Clear();
    }
    /// <summary>
    /// PtrToStructure copies the block, so the returned AvrState is a snapshot that later native
    /// work does not change.
    /// </summary>
    protected static AvrState Avr()
    {
        IntPtr library = NativeLibrary.Load("avr_api", typeof(AtwAPI).Assembly, null);
        return Marshal.PtrToStructure<AvrState>(NativeLibrary.GetExport(library, "avr_state"));
    }
    [DllImport("avr_api")]
    protected static extern IntPtr GetRenderEventFunc();
}

public class AtwAPITests : HeadsetTest
{
    [Fact]
    public void ManagerEntersVrModeInTheFourthFrameAndDrawsTheDualSurface()
    {
        Camera.main = new Camera();
        SvrManager manager = new SvrManager();
        manager.SendMessage("Start");
        int opaque = Avr().opaque;
        for (int frame = 1; frame <= 5; frame++)
        {
            // Cleared each frame, so the asserts below see only what this frame set.
            VRAPI.vrMode = false;
            JniUtiles.deviceEnabled = false;
            SystemProperties.properties.Remove("service.bootanim.exit");
            SystemProperties.properties.Remove("sdk.loading");
            Camera.main.Render();
            manager.SendMessage("OnPostRender");
            AvrState avr = Avr();
            // One opaque event per rendered frame: frame 3 expects the baseline plus 3.
            Assert.Equal(opaque + frame, avr.opaque);
            Assert.Equal(frame == 4, VRAPI.vrMode);
            Assert.Equal(frame == 4, JniUtiles.deviceEnabled);
            // Both properties absent read as empty and give "/"; frame 4 expects both set to 1,
            // giving "1/1".
            Assert.Equal(frame == 4 ? "1/1" : "/", SvrSetting.getProperty("service.bootanim.exit", "") + "/" + SvrSetting.getProperty("sdk.loading", ""));
            Assert.Equal(frame >= 4 ? 1 : 0, avr.surface);
            // frames reads 1 only in frame 5, the first frame after the one that entered VR mode.
            Assert.Equal(frame == 5 ? 1 : 0, avr.frames);
        }
        manager.SendMessage("OnApplicationQuit");
        Assert.Equal(0, Avr().surface);
    }

    [Fact]
    public void CameraBranches()
    {
        // Standard error is captured because the stub's LogError writes there, and it is restored
        // before the assert.
        StringWriter error = new StringWriter();
        TextWriter standardError = Console.Error;
        Console.SetError(error);
        AtwAPI.AddCameraCommanBuffer(null);
        Console.SetError(standardError);
        Assert.Contains("Did not find MainCamera!", error.ToString());

        Camera camera = new Camera();
        CommandBuffer elsewhere = new CommandBuffer();
        elsewhere.IssuePluginEvent(GetRenderEventFunc(), (int)SVR.PluginEvent.BeforeForwardOpaque);
        camera.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, elsewhere);
        // The camera already holds a buffer issuing the same event; one render must still raise
        // opaque by exactly one, so the event does not run twice.
        AtwAPI.AddCameraCommanBuffer(camera);
        int opaque = Avr().opaque;
        camera.Render();
        Assert.Equal(opaque + 1, Avr().opaque);
    }

    [Fact]
    public void EnginEnterOnPONEEntersNoVrMode()
    {
        SystemProperties.properties["ro.product.model"] = "PONE";
        VRAPI.vrMode = false;
        JniUtiles.deviceEnabled = false;
        AtwAPI.EnginEnter();
        Assert.False(VRAPI.vrMode || JniUtiles.deviceEnabled);
    }

    [Fact]
    public void ButtonsFollowTheKeyState()
    {
        Dictionary<string, Func<bool>> queries = new Dictionary<string, Func<bool>>
        {
            { "nativeRecentClick", AtwAPI.UnityRecent },
            { "nativeHomeButtonClick", AtwAPI.HomeClick },
            { "SvrControllerV2", () => AtwAPI.SvrControllerV2 },
            { "nativeVolumeUpKeyDown", () => AtwAPI.VolumeUpKeyDown },
            { "nativeVolumeDownKeyDown", () => AtwAPI.VolumeDownKeyDown },
            { "nativeVolumeUpKeyUp", () => AtwAPI.VolumeUpKeyUp },
            { "nativeVolumeDownKeyUp", () => AtwAPI.VolumeDownKeyUp },
        };
        // Each key in turn is the only one pressed, and every query must be true just for its own
        // key: seven keys by seven queries, 49 checks.
        foreach (string key in queries.Keys)
        {
            JniUtiles.pressed.Clear();
            JniUtiles.pressed.Add(key);
            foreach (KeyValuePair<string, Func<bool>> query in queries)
                Assert.Equal(query.Key == key, query.Value());
        }
    }

    [Fact]
    public void VolumeChangesAreReportedOnlyWhileAVolumeKeyIsDown()
    {
        List<int> reported = new List<int>();
        // Collects every value passed to the callback.
        AtwAPI.OnVolumeChanged = reported.Add;
        Assert.Equal(VolumeUtils.maxVolume, AtwAPI.MaxVolume);
        // No volume key is down yet, so 7 must not be reported; the list expected at the end holds
        // only 3.
        AtwAPI.SetVolume(7);
        Assert.Equal(7, AtwAPI.GetCurrentVolume());
        JniUtiles.pressed.Add("nativeVolumeDownKeyDown");
        AtwAPI.SetVolume(3);
        Assert.Equal(new List<int> { 3 }, reported);
    }

    [Fact]
    public void HeadTrackerKeepsThePoseUntilReset()
    {
        AvrQuatf pose = new AvrQuatf { x = 0.1f, y = 0.2f, z = 0.3f, w = 0.9f };
        AvrQuatf orientation = new AvrQuatf();
        AtwAPI.PrepareFrame(pose);
        AtwAPI.nativeGetOrientation(0, ref orientation);
        Assert.Equal(pose, orientation);
        AtwAPI.nativeResetHeadTracker(0);
        AtwAPI.nativeGetOrientation(0, ref orientation);
        // After the reset the orientation is w = 1 with x, y and z at 0.
        Assert.Equal(new AvrQuatf { w = 1 }, orientation);
    }

    [Fact]
    public void SurfaceControlsReachTheHeadsetOnVR9Only()
    {
        // Each of the four calls on VR9 adds one to calls and sets its own flag to 1.
        int calls = Avr().calls;
        AtwAPI.ShowDualSurface(true);
        AtwAPI.OnHover(true);
        AtwAPI.SetScreenPointInternal();
        AtwAPI.showHand();
        AvrState avr = Avr();
        Assert.Equal((calls + 4, 1, 1, 1), (avr.calls, avr.show, avr.hover, avr.hands));

        // On another model none of the six calls below, quitting included, may reach the library,
        // so calls stays at the baseline plus 4.
        SystemProperties.properties["ro.product.model"] = "VR8";
        AtwAPI.ShowDualSurface(false);
        AtwAPI.OnHover(false);
        AtwAPI.SetScreenPointInternal();
        AtwAPI.showHand();
        AtwAPI.PostRender();
        AtwAPI.OnQuite();
        Assert.Equal(calls + 4, Avr().calls);
    }

    [Fact]
    public void TraceOpensAndClosesASection()
    {
        AtwAPI.BeginTrace("frame");
        Assert.Equal(new[] { "frame" }, Trace.sections);
        AtwAPI.EndTrace();
        Assert.Empty(Trace.sections);
    }

    [Fact]
    public void VrThreadIsSetOnce()
    {
        AtwAPI.SetVrThread();
        Assert.True(VRAPI.vrThread);
        // The flag is cleared and a second call must leave it false, so only the first call
        // reaches VRAPI.
        VRAPI.vrThread = false;
        AtwAPI.SetVrThread();
        Assert.False(VRAPI.vrThread);
    }

    [Fact]
    public void CheckAppExistAsksForTheInstalledPackage()
    {
        JniUtiles.installed.Add("com.example.player");
        Assert.True(AtwAPI.CheckAppExist("com.example.player"));
        Assert.False(AtwAPI.CheckAppExist("com.example.other"));
    }
}

public class SvrTests : HeadsetTest
{
    [Fact]
    public void SettingReadsAndWritesSystemProperties()
    {
        // Goes through the bridge to the stub's property table; an unset key returns the given
        // default.
        SvrSetting.setProperty("persist.example.mode", "on");
        Assert.Equal("on", SvrSetting.getProperty("persist.example.mode", "off"));
        Assert.Equal("off", SvrSetting.getProperty("persist.example.unset", "off"));
        Assert.True(SvrSetting.IsVR9Device && !SvrSetting.isPONE);
        SystemProperties.properties["ro.product.model"] = "PONE";
        Assert.True(SvrSetting.isPONE && !SvrSetting.IsVR9Device);
    }

    [Fact]
    public void LogPassesAtAllAndNothingAtNone()
    {
        // The stub's Debug.Log writes to the console, so standard output is captured.
        StringWriter output = new StringWriter();
        TextWriter standardOutput = Console.Out;
        Console.SetOut(output);
        SvrLog.Log("at all");
        SvrLog.Level = SvrLogLevel.None;
        SvrLog.Log("at none");
        // Level and output are restored before the assert, so a failure leaves neither changed for
        // later tests.
        SvrLog.Level = SvrLogLevel.All;
        Console.SetOut(standardOutput);
        Assert.Equal("at all" + Environment.NewLine, output.ToString());
    }
}
