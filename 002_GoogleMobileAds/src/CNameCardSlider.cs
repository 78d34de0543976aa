/*
 * Manages a stack of UISlider bars cloned from one base slider; each bar can be set directly or
 * animated as a countdown. Each instance shifts the depth of its child widgets by a block of 10
 * taken from a static pool shared by all instances, and Clear returns the block. Init runs once,
 * lazily from Start, SetSliderCount or SetTimeEvent, and must come before any list access. Time
 * events keyed by slider index are advanced by a coroutine every half second until all have run
 * out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CNameCardSlider : MonoBehaviour
{
    #region Depth Control
    /// <summary>
    /// Highest depth block handed out so far; fresh blocks are issued in steps of 10 above it.
    /// </summary>
    static int m_EndDepthCount = 0;
    /// <summary>
    /// Stays -1 until SetDepth takes a block.
    /// </summary>
    int m_Depth = -1;
    /// <summary>
    /// Foreground depth of the newest slider; each clone gets the next value up.
    /// </summary>
    int m_BaseDepth;

    static Queue<int> m_DepthCount;

    /// <summary>
    /// First use seeds the queue with 0, so the first instance gets offset 0, and while the queue
    /// is empty the next ones get 10, 20 and so on.
    /// </summary>
    static void GetDepth(out int Depth)
    {
        if (m_DepthCount == null)
        {
            m_DepthCount = new Queue<int>(10);
            m_DepthCount.Enqueue(m_EndDepthCount);
        }

        if (m_DepthCount.Count == 0)
        {
            m_EndDepthCount += 10;
            Depth = m_EndDepthCount;
        }
        else
        {
            Depth = m_DepthCount.Dequeue();
        }
    }

    /// <summary>
    /// Only blocks below the highest issued are queued for reuse.
    /// </summary>
    static void RtnDepth(int Depth)
    {
        if (m_EndDepthCount > Depth)
            m_DepthCount.Enqueue(Depth);
    }
    #endregion Depth Control

    public UISlider m_BaseSlider;
    List<UISlider> m_Slider;

    /// <summary>
    /// Remembered so that Start can apply a count requested before Start ran.
    /// </summary>
    int m_SliderCount = 1;

    struct STimeEvent
    {
        public int IDX;
        public float RemainTime;
        public float TotalTime;
        public float EventUpdateTime;
    }
    Dictionary<int, STimeEvent> m_TimeEvent;
    /// <summary>
    /// True while the countdown coroutine should run; SetTimeEvent sets it and the coroutine clears
    /// it when no events remain.
    /// </summary>
    bool m_bTimeEvent;

    bool m_bInit, m_bSetDepth;
    /// <summary>
    /// A count above 1 goes through SetSliderCount, which also initializes; otherwise only Init
    /// runs.
    /// </summary>
    void Start()
    {
        if (m_SliderCount > 1)
            SetSliderCount(m_SliderCount);
        else
        {
            if (m_bInit == false)
            {
                m_bInit = true;
                Init();
            }
        }
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so pending time events restart here.
    /// </summary>
    void OnEnable()
    {
        if (m_bTimeEvent == true)
            StartCoroutine("CO_TimeEvent");
    }

    /// <summary>
    /// The base slider becomes index 0 of the list.
    /// </summary>
    void Init()
    {
        if (m_Slider == null)
            m_Slider = new List<UISlider>(5);

        if (m_Slider != null)
            m_Slider.Add(m_BaseSlider);

        SetDepth();
    }

    public void Clear()
    {
        RtnDepth(m_Depth);
    }

    public void SetSliderCount(int SliderCount)
    {
        if (SliderCount <= 0)
            return;

        m_SliderCount = SliderCount;

        if (m_bInit == false)
        {
            m_bInit = true;
            Init();
        }
        
        // Only missing sliders are cloned; extra ones are kept and hidden by the loop below.
        int Count = SliderCount - m_Slider.Count;
        if (Count > 0)
        {
            for (int i = 0; i < Count; ++i)
            {
                // A clone copies the base slider with its already shifted depths, and its
                // foreground is raised one above the previous one so that later bars draw on top.
                GameObject sd = NGUITools.AddChild(gameObject, m_BaseSlider.gameObject);
                if (sd != null)
                {
                    // Reset Position
                    sd.transform.localPosition = m_BaseSlider.transform.localPosition;

                    UISlider s = sd.GetComponent<UISlider>();
                    if (s != null)
                    {
                        // Reset Depth
                        s.foregroundWidget.depth = ++m_BaseDepth;
                        m_Slider.Add(s);
                    }
                }
            }
        }

        // Activate or Deactivate
        for (int i = 0; i < m_Slider.Count; ++i)
        {
            if (i < SliderCount)
            {
                if (m_Slider[i].gameObject.activeSelf == false)
                    m_Slider[i].gameObject.SetActive(true);
            }
            else
            {
                if (m_Slider[i].gameObject.activeSelf == true)
                    m_Slider[i].gameObject.SetActive(false);
            }
        }
    }

    // Depth
    void SetDepth()
    {
        if (m_bSetDepth == true)
            return;

        // Adds this instance's depth block to every child widget, inactive ones included; with
        // block 20, a widget at depth 3 moves to 23.
        UIWidget[] Widget = gameObject.GetComponentsInChildren<UIWidget>(true);

        if (m_Depth < 0)
            GetDepth(out m_Depth);

        for (int i = 0; i < Widget.Length; ++i)
        {
            Widget[i].depth += m_Depth;
        }

        m_BaseDepth = m_BaseSlider.foregroundWidget.depth;
    }

    /// <summary>
    /// Colours beyond the slider count are ignored.
    /// </summary>
    public void SetSliderColor(Color[] Colors)
    {
        if (Colors == null)
            return;

        for (int i = 0; i < Colors.Length; ++i)
        {
            if (i >= m_Slider.Count)
                return;

            m_Slider[i].foregroundWidget.color = Colors[i];
        }
    }

    /// <summary>
    /// An index at or past the count logs a warning; the getter then returns 0.
    /// </summary>
    public float this[int IDX]
    {
        get
        {
            if (m_Slider.Count <= IDX)
            {
                Debug.LogWarning("Out of Range");
                return 0.0f;
            }
            return m_Slider[IDX].value;
        }
        set
        {
            if (m_Slider.Count <= IDX)
            {
                Debug.LogWarning("Out of Range");
            }
            else
            {
                m_Slider[IDX].value = value;
            }
            
        }
    }

    public void SetSliderColor(int IDX, Color BarColor)
    {
        if (m_Slider.Count <= IDX)
            return;


        m_Slider[IDX].foregroundWidget.color = BarColor;
    }

    public void SetSliderFill(int IDX, UIProgressBar.FillDirection Fill)
    {
        if (m_Slider.Count <= IDX)
            return;

        m_Slider[IDX].fillDirection = Fill;
    }

    public UISlider GetSlider(int IDX)
    {
        if (m_Slider.Count <= IDX)
            return null;

        return m_Slider[IDX];
    }
    
    public void SetTimeEvent(int IDX, float RemainTime_sec, float TotalTime_sec)
    {
        if (m_bInit == false)
        {
            m_bInit = true;
            Init();
        }

        STimeEvent TimeEvent;
        TimeEvent.IDX            = IDX;
        TimeEvent.RemainTime     = RemainTime_sec;
        TimeEvent.TotalTime      = TotalTime_sec;
        // EventUpdateTime records when RemainTime was last correct; the coroutine subtracts the
        // time elapsed since then.
        TimeEvent.EventUpdateTime = Time.time;

        // Setting an index again replaces its countdown.
        if (m_TimeEvent != null && m_TimeEvent.ContainsKey(IDX) == true)
            m_TimeEvent[IDX] = TimeEvent;
        else
        {
            if (m_TimeEvent == null)
                m_TimeEvent = new Dictionary<int, STimeEvent>(5);

            m_TimeEvent.Add(IDX, TimeEvent);
        }

        if (m_bTimeEvent == false)
        {
            m_bTimeEvent = true;

            // On an inactive object the coroutine waits for OnEnable to start it.
            if (gameObject.activeSelf == true)
                StartCoroutine("CO_TimeEvent");
        }
    }

    IEnumerator CO_TimeEvent()
    {
        if (m_TimeEvent == null)
            yield break;

        WaitForSeconds Wait = new WaitForSeconds(0.5f);
        while (m_bTimeEvent == true)
        {
            float CurTime = Time.time;

            for (int i = 0; i < m_Slider.Count; ++i)
            {
                if (m_TimeEvent.ContainsKey(i) == false)
                    continue;

                float ElapsedTime = 0.0f;
                STimeEvent TimeEvent = m_TimeEvent[i];

                ElapsedTime = CurTime - TimeEvent.EventUpdateTime;
                TimeEvent.EventUpdateTime = CurTime;

                TimeEvent.RemainTime = TimeEvent.RemainTime - ElapsedTime;
                TimeEvent.RemainTime = Mathf.Max(0.0f, TimeEvent.RemainTime);

                // The fill is the elapsed share: RemainTime 3 of TotalTime 10 gives 0.7, and a
                // finished event leaves the bar at 1.
                m_Slider[i].value = 1.0f - (TimeEvent.RemainTime / TimeEvent.TotalTime);

                if (TimeEvent.RemainTime <= 0.0f)
                    m_TimeEvent.Remove(i);
                else
                    m_TimeEvent[i] = TimeEvent;
            }

            // With no events left the flag clears, so the next SetTimeEvent starts a fresh
            // coroutine.
            if (m_TimeEvent.Count <= 0)
            {
                m_bTimeEvent = false;
                yield break;
            }
            else
                yield return Wait;
        }
    }
}
