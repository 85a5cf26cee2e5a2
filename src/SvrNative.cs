/*
 * Declares shared enums and plain structs: key flags for the headset and controllers, handedness,
 * controller kinds, connection states, and vector and pose structs holding a position and a
 * four-part rotation.
 */
using System;
using UnityEngine;
using Svr;
using UnityEngine.SceneManagement;

namespace SVR
{
    [Flags]
    public enum HMDKeyCode
    {
        None = 0,
        /// <summary>
        /// Flag values can be OR-ed, so a state with both keys down reads 0x0006.
        /// </summary>
        VolumeUp = 0x0002,
        VolumeDown = 0x0004,
    }
}
namespace Svr
{
    public enum UnityVersion
    {
        UNITY_2017_1 = 0,
        UNITY_2017_3 = 1,
        UNITY_2017_4 = 2,
    }
}
namespace Svr
{
    public enum SvrHandedness
    {
        Left = 1,
        Right = 2,    
    }
    public enum SvrNoloHandedness
    {
        Left = 1,
        Right = 2,
    }

    public enum SvrControllerType
    {
        Ximmers = 1,
        Nolo = 2
    }
}
namespace Svr.Controller
{
    /// <summary>
    /// With no explicit values, Right is 0, Left is 1 and Head is 2, which is not the numbering of
    /// SvrHandedness.
    /// </summary>
    public enum Handness
    {
        Right,
        Left,
        Head
    }
    [Flags]
    public enum KeyCode
    {
        /// <summary>
        /// Each button has its own bit, so pressed buttons combine by OR: Button_Up with
        /// Button_Enter gives 1 | 16 = 17.
        /// </summary>
        Button_Up = 1 << 0,
        Button_Down = 1 << 1,
        Button_Left = 1 << 2,
        Button_Right = 1 << 3,
        Button_Enter = 1 << 4,
        Button_Home = 1 << 5,
        Button_Menu = 1 << 6,
        Button_Back = 1 << 7,
        Button_Volume_Up = 1 << 8,
        Button_Volume_Down = 1 << 9,
        Button_Grip = 1 << 10,
        Button_Trigger=1<<11,
        /// <summary>
        /// Has all of the low 31 bits set, so it overlaps every button flag above.
        /// </summary>
        Button_EnumSize = 0x7fffffff
    }
    public enum Type
    {
        I3VR,
        Nolo_6dof,
        Nolo_3dof
    }
    public enum ConnectStatus
    {           
        Disconnected = 0,
        Scanning     = 1,
        Connecting   = 2,
        Connected    = 3,
        NoRecenter   = 4
    }
    public struct UnityXRVector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
    public struct UnityXRVector3
    {
        public float x;
        public float y;
        public float z;
    }
    public struct UnityXRVector2
    {
        public float x;
        public float y;
    }
    
    public struct UnityXRPose
    {
        public UnityXRVector3 position;
        /// <summary>
        /// The rotation is stored in a four-component vector alongside the three-component
        /// position.
        /// </summary>
        public UnityXRVector4 rotation;
    }
}
