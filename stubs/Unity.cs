// Stand-in for the Unity engine: only the members that src/ and the start call. The Android bridge
// reaches the headset stand-in's classes (Headset.cs) by their Java names.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class AndroidJavaObject
    {
        Type type;
        object instance;
        IntPtr rawClass;

        protected AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }
        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            instance = Activator.CreateInstance(type, ToJava(args));
        }
        internal static Type FindClass(string className)
        {
            Type found = typeof(AndroidJavaObject).Assembly.GetType(className.Replace('$', '+'));
            if (found == null)
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            return found;
        }
        static object[] ToJava(object[] args)
        {
            return Array.ConvertAll(args, arg => arg is AndroidJavaObject javaObject ? javaObject.instance : arg);
        }
        static T FromJava<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)value;
        }
        object Invoke(object target, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                // Matches only by name and argument count, so of two overloads with the same count
                // whichever GetMethods lists first is called, where Unity picks by the argument
                // types.
                if (method.Name == methodName && method.GetParameters().Length == args.Length)
                    return method.Invoke(target, ToJava(args));
            }
            throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
        }
        public T Call<T>(string methodName, params object[] args)
        {
            return FromJava<T>(Invoke(instance, methodName, args));
        }
        public void Call(string methodName, params object[] args)
        {
            Invoke(instance, methodName, args);
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            return FromJava<T>(Invoke(null, methodName, args));
        }
        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(null, methodName, args);
        }
        public T GetStatic<T>(string fieldName)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                throw new Exception("java.lang.NoSuchFieldError: " + type.FullName + "." + fieldName);
            return FromJava<T>(field.GetValue(null));
        }
        public IntPtr GetRawClass()
        {
            // A GCHandle to the Type, made once and never freed, stands in for the JNI class
            // reference that Unity returns.
            if (rawClass == IntPtr.Zero)
                rawClass = GCHandle.ToIntPtr(GCHandle.Alloc(type));
            return rawClass;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }

    /// <summary>
    /// The Java side calls the interface's methods by name through Invoke, as in Unity.
    /// </summary>
    public class AndroidJavaProxy
    {
        public readonly Type javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = AndroidJavaObject.FindClass(javaInterface);
        }
        public void Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName).Invoke(this, args);
        }
    }

    public struct jvalue
    {
        public IntPtr l;
    }

    /// <summary>
    /// Classes and method ids are handles to the Java stand-in's types and methods.
    /// </summary>
    public static class AndroidJNI
    {
        public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig)
        {
            // The signature is ignored and the name alone picks the method, where in Unity the JNI
            // signature selects it.
            MethodInfo method = ((Type)GCHandle.FromIntPtr(clazz).Target).GetMethod(name, BindingFlags.Public | BindingFlags.Static);
            if (method == null)
                throw new Exception("java.lang.NoSuchMethodError: " + name + sig);
            return GCHandle.ToIntPtr(GCHandle.Alloc(method));
        }
        public static bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
        {
            // Ignores the class and the arguments and always invokes with none.
            return (bool)((MethodInfo)GCHandle.FromIntPtr(methodID).Target).Invoke(null, null);
        }
    }

    public static class GL
    {
        /// <summary>
        /// Calls the native callback at once, as Unity's render thread would.
        /// </summary>
        public static unsafe void IssuePluginEvent(IntPtr callback, int eventID)
        {
            ((delegate* unmanaged[Cdecl]<int, void>)callback)(eventID);
        }
    }

    public class Camera
    {
        /// <summary>
        /// Settable in this stub, whereas Unity's Camera.main is read-only and finds the enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get; set; }
        readonly List<CommandBuffer> buffers = new List<CommandBuffer>();

        public void RemoveAllCommandBuffers()
        {
            buffers.Clear();
        }
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
        {
            buffers.Add(buffer);
        }
        /// <summary>
        /// Runs the camera's buffers; its only event, BeforeForwardOpaque, comes first in a frame.
        /// </summary>
        public void Render()
        {
            foreach (CommandBuffer buffer in buffers)
                buffer.Execute();
        }
    }

    public class MonoBehaviour
    {
        /// <summary>
        /// Calls the named method, public or not, as Unity does.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // Throws when no such method exists, where Unity by default logs an error instead, and
            // reaches only this object rather than every component on its GameObject.
            GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        BeforeForwardOpaque
    }

    public class CommandBuffer
    {
        readonly List<(IntPtr callback, int eventID)> events = new List<(IntPtr callback, int eventID)>();

        public void IssuePluginEvent(IntPtr callback, int eventID)
        {
            events.Add((callback, eventID));
        }
        internal void Execute()
        {
            foreach ((IntPtr callback, int eventID) in events)
                GL.IssuePluginEvent(callback, eventID);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;
    }
}
