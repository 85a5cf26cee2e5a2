using UnityEngine;

/// <summary>
/// Numbers events for the native render callback. Code inside namespace SVR uses the second enum.
/// </summary>
internal enum PluginEvent
{
    OnCreatTexture = 1000,
    OnPreRender = 1001,
    OnPostRender = 1002,
}

namespace SVR
{
    enum PluginEvent
    {
        CreatDual = 0,
        DrawDual = 1,
        DestroyDual = 2,
        BeforeForwardOpaque = 3,
        Pause = 4,
        Resume = 5,
    }
}
