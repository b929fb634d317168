// Stand-in for UnityStandardAssets.CrossPlatformInput (Unity Standard Assets): virtual axes keep the values code sets and read them back.
using System;
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> s_VirtualAxes = new Dictionary<string, VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (s_VirtualAxes.ContainsKey(axis.name))
            {
                UnityEngine.Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            s_VirtualAxes.Add(axis.name, axis);
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            s_VirtualAxes.Remove(name);
        }

        public static bool AxisExists(string name)
        {
            return s_VirtualAxes.ContainsKey(name);
        }

        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            // The virtual value is read, as in the real manager's mobile mode, and an unknown name
            // gives 0 without registering a new axis, as the real one would.
            return s_VirtualAxes.TryGetValue(name, out axis) ? axis.m_Value : 0f;
        }

        public static void SetAxisZero(string name)
        {
            VirtualAxis axis;
            if (s_VirtualAxes.TryGetValue(name, out axis))
            {
                axis.Update(0f);
            }
        }

        public class VirtualAxis
        {
            internal float m_Value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }

            public void Update(float value)
            {
                m_Value = value;
            }

            public void Remove()
            {
                UnRegisterVirtualAxis(name);
            }
        }
    }
}
