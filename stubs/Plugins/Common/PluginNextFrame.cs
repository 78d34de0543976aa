// Stand-in plumbing, not a vendor SDK: a device SDK answers some calls later, not inside the call;
// the SDK stand-ins that must do the same post their answer here, and it runs on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class PluginNextFrame : MonoBehaviour
{
    private static PluginNextFrame s_Runner;

    private readonly List<Action> m_Pending = new List<Action>();

    public static void Post(Action answer)
    {
        if (s_Runner == null)
        {
            GameObject go = new GameObject("PluginNextFrame");
            DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<PluginNextFrame>();
        }
        s_Runner.m_Pending.Add(answer);
    }

    private void Update()
    {
        if (m_Pending.Count == 0)
            return;
        Action[] answers = m_Pending.ToArray();
        m_Pending.Clear();
        foreach (Action answer in answers)
            answer();
    }
}
