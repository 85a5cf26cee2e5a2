/*
 * Holds a quaternion's x, y, z, w in order for the native pose calls.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace SVR
{
    [StructLayout(LayoutKind.Sequential)]
    public struct AvrQuatf
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
