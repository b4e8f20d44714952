// Stand-in for the native side of the Prime31 plug-ins and Unity Ads: a hidden object whose Update delivers their callbacks on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    internal class ServiceRunner : MonoBehaviour
    {
        static ServiceRunner instance;
        static List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

        // Runs the action on a later frame, never inside the caller's frame.
        public static void Later(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("Prime31 services");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ServiceRunner>();
            }
            queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            for (int i = 0; i < queue.Count;)
            {
                if (queue[i].Key < Time.frameCount)
                {
                    var action = queue[i].Value;
                    queue.RemoveAt(i);
                    action();
                }
                else
                    i++;
            }
        }
    }
}
