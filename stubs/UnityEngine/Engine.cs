// A plain stand-in for Unity's engine: the frame loop that host/ and the tests drive, with the
// messages and coroutines that Unity runs in it. Game time is counted in whole milliseconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const long FrameMilliseconds = 20;

        private class Coroutine
        {
            public MonoBehaviour m_Owner;
            public string m_Name;
            public IEnumerator m_Routine;
            public long m_ResumeAt;
        }

        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool s_Started;
        private static long s_Now;

        internal static void Add(MonoBehaviour behaviour)
        {
            s_Behaviours.Add(behaviour);
        }

        /// <summary>
        /// Starts the scene once all its fields are wired: Awake then OnEnable for each behaviour
        /// active in the hierarchy, in the scene's order.
        /// </summary>
        public static void StartScene()
        {
            s_Started = true;
            Sync(null);
        }

        /// <summary>
        /// Sends Awake and OnEnable to the behaviours below root that became active in the
        /// hierarchy, and OnDisable to those that stopped being so, ending their coroutines.
        /// </summary>
        internal static void Sync(Transform root)
        {
            if (!s_Started)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                bool active = behaviour.gameObject.activeInHierarchy;
                if (active == behaviour.m_On || !IsBelow(behaviour.transform, root))
                {
                    continue;
                }
                behaviour.m_On = active;
                if (active)
                {
                    if (!behaviour.m_Awake)
                    {
                        behaviour.m_Awake = true;
                        Send(behaviour, "Awake");
                    }
                    Send(behaviour, "OnEnable");
                }
                else
                {
                    s_Coroutines.RemoveAll(coroutine => coroutine.m_Owner == behaviour);
                    Send(behaviour, "OnDisable");
                }
            }
        }

        private static bool IsBelow(Transform transform, Transform root)
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                if (current == root)
                {
                    return true;
                }
            }
            return root == null;
        }

        /// <summary>
        /// One frame: Start before a behaviour's first Update, Update for each active behaviour,
        /// then the coroutines whose wait has passed.
        /// </summary>
        public static void Frame()
        {
            s_Now += FrameMilliseconds;
            Input.NextFrame();
            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.m_On && !behaviour.m_Started)
                {
                    behaviour.m_Started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.m_On && behaviour.m_Started)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_ResumeAt <= s_Now && s_Coroutines.Contains(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        /// <summary>
        /// Runs frames for that much game time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (long time = 0; time < (long)Math.Round(seconds * 1000); time += FrameMilliseconds)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>
        /// Sends OnApplicationQuit to the active behaviours and saves PlayerPrefs.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_On)
                {
                    Send(behaviour, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Forgets the scene, its time and the loaded PlayerPrefs, as a new start of the program does.
        /// </summary>
        public static void Reset()
        {
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Started = false;
            s_Now = 0;
            PlayerPrefs.Reset();
        }

        internal static void StartCoroutine(MonoBehaviour owner, string methodName, object value)
        {
            MethodInfo method = Find(owner.GetType(), methodName);
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            Coroutine coroutine = new Coroutine { m_Owner = owner, m_Name = methodName, m_Routine = (IEnumerator)method.Invoke(owner, arguments) };
            s_Coroutines.Add(coroutine);
            Step(coroutine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            s_Coroutines.RemoveAll(coroutine => coroutine.m_Owner == owner && coroutine.m_Name == methodName);
        }

        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.m_Routine.MoveNext())
            {
                s_Coroutines.Remove(coroutine);
                return;
            }
            // Anything but a WaitForSeconds resumes in the next frame.
            coroutine.m_ResumeAt = s_Now + (coroutine.m_Routine.Current is WaitForSeconds wait ? wait.m_Milliseconds : 1);
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            Find(behaviour.GetType(), message)?.Invoke(behaviour, null);
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                s_Methods[(type, name)] = method;
            }
            return method;
        }
    }

    public class WaitForSeconds
    {
        internal readonly long m_Milliseconds;

        public WaitForSeconds(float seconds)
        {
            m_Milliseconds = (long)Math.Round(seconds * 1000);
        }
    }
}
