using System.Collections;
using UnityEngine;

/// <summary>
/// A named coroutine that can be started, stopped and restarted from outside a
/// MonoBehaviour. It runs on a shared TaskManager object. When the coroutine ends, or Stop is
/// called, Finished gets the task's name and whether Stop ended it (manual).
/// </summary>
public class Task
{
    public delegate void FinishedHandler(string Name, bool Manual);

    /// <summary>
    /// Called once per run, on the frame after the run ends. Set it to null before Stop to end a
    /// run silently.
    /// </summary>
    public FinishedHandler Finished;

    private string m_Name;
    private IEnumerator m_Coroutine;
    private bool m_Running;
    private bool m_Stopped;
    private int m_Run;          // a new run makes the older run's loop end without a callback

    public Task(string Name, IEnumerator Coroutine, bool AutoStart = true)
    {
        m_Name = Name;
        m_Coroutine = Coroutine;
        if (AutoStart)
            Start();
    }

    public bool Running { get { return m_Running; } }

    public void Start()
    {
        if (m_Running)
            return;
        m_Running = true;
        m_Stopped = false;
        ++m_Run;
        TaskManager.Instance.StartCoroutine(Loop(m_Run));
    }

    public void Stop()
    {
        m_Stopped = true;
        m_Running = false;
    }

    /// <summary>
    /// Ends the current run without calling Finished and runs the coroutine again. An IEnumerator
    /// cannot rewind, so a coroutine that already ended ends again at once.
    /// </summary>
    public void Restart()
    {
        m_Running = false;
        Start();
    }

    private IEnumerator Loop(int Run)
    {
        yield return null;
        while (m_Running && Run == m_Run)
        {
            if (m_Coroutine != null && m_Coroutine.MoveNext())
            {
                yield return m_Coroutine.Current;
            }
            else
            {
                m_Running = false;
            }
        }

        if (Run != m_Run)
            yield break;

        FinishedHandler Handler = Finished;
        if (Handler != null)
            Handler(m_Name, m_Stopped);
    }
}

/// <summary>
/// The hidden object whose coroutines run every Task.
/// </summary>
public class TaskManager : MonoBehaviour
{
    private static TaskManager s_Instance;

    public static TaskManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject Go = new GameObject("TaskManager");
                Object.DontDestroyOnLoad(Go);
                s_Instance = Go.AddComponent<TaskManager>();
            }
            return s_Instance;
        }
    }
}
