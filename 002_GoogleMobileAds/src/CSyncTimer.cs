/*
 * Keeps a millisecond clock seeded from a system time and advanced by the local wall clock. Set
 * stores the seed only while the stored time is still zero. SystemTime and DeltaTime each add the
 * milliseconds elapsed since the last read of either, because both move the same begin and end
 * pair, so a DeltaTime read also advances what SystemTime later returns. g_Instance is a shared
 * instance, and the static helpers are TimeSpan unit conversions.
 */
using UnityEngine;
using System;

public class CSyncTimer
{
    public static CSyncTimer g_Instance = new CSyncTimer();

    protected DateTime m_EndTime;
    protected DateTime m_BeginTime;
    /// <summary>
    /// Zero means not yet seeded; Set only acts while this is zero.
    /// </summary>
    protected UInt32 m_SystemTime;

    //////////////////////////////////////////////////////////////////////////////

    public CSyncTimer()
    {
        // Set(0) leaves the time at zero, so a later nonzero Set still takes effect.
        Set(0);
    }
    public void Set(UInt32 SystemTime)
    {
        // For example, Set(5000) stores 5000 and a later Set(9000) is ignored. Reading SystemTime
        // or DeltaTime first can make the value nonzero, and then Set is ignored, so Set must come
        // first.
        if (m_SystemTime == 0)
        {
            m_EndTime   = DateTime.Now;
            m_BeginTime = m_EndTime;
            m_SystemTime= SystemTime;
        }
    }
    public UInt32 SystemTime
    {
        get
        {
            m_BeginTime  = m_EndTime;
            m_EndTime    = DateTime.Now;
            // For example, seeded at 5000 and read 250.6 ms later, this returns 5250, since the
            // cast drops the fraction. Math.Max turns a backward clock change into 0, and the
            // unchecked sum wraps past UInt32.MaxValue.
            m_SystemTime += (UInt32)Math.Max(0.0, (m_EndTime - m_BeginTime).TotalMilliseconds);
		    
            return m_SystemTime;
        }
    }
    public UInt32 DeltaTime
    {
        get
        {
            m_BeginTime = m_EndTime;
            m_EndTime   = DateTime.Now;
        
            // Returns only the elapsed part, for example 16.7 ms becomes 16, and still adds it to
            // the system time.
            UInt32 Timeing = (UInt32)Math.Max(0.0, (m_EndTime - m_BeginTime).TotalMilliseconds);
            m_SystemTime += Timeing;

            return Timeing;
        }
    }

    //////////////////////////////////////////////////////////////////////////////

    public static double ConvertMillisecondsToDays(double milliseconds)
    {
        // Each helper converts through TimeSpan, so ConvertHoursToDays(36) gives 1.5; values
        // beyond TimeSpan's range throw OverflowException.
        return TimeSpan.FromMilliseconds(milliseconds).TotalDays;
    }
    public static double ConvertSecondsToDays(double seconds)
    {
        return TimeSpan.FromSeconds(seconds).TotalDays;
    }
    public static double ConvertMinutesToDays(double minutes)
    {
        return TimeSpan.FromMinutes(minutes).TotalDays;
    }
    public static double ConvertHoursToDays(double hours)
    {
        return TimeSpan.FromHours(hours).TotalDays;
    }

    public static double ConvertMillisecondsToHours(double milliseconds)
    {
        return TimeSpan.FromMilliseconds(milliseconds).TotalHours;
    }
    public static double ConvertSecondsToHours(double seconds)
    {
        return TimeSpan.FromSeconds(seconds).TotalHours;
    }
    public static double ConvertMinutesToHours(double minutes)
    {
        return TimeSpan.FromMinutes(minutes).TotalHours;
    }
    public static double ConvertDaysToHours(double days)
    {
        return TimeSpan.FromDays(days).TotalHours;
    }

    public static double ConvertMillisecondsToMinutes(double milliseconds)
    {
        return TimeSpan.FromMilliseconds(milliseconds).TotalMinutes;
    }
    public static double ConvertSecondsToMinutes(double seconds)
    {
        return TimeSpan.FromSeconds(seconds).TotalMinutes;
    }
    public static double ConvertHoursToMinutes(double hours)
    {
        return TimeSpan.FromHours(hours).TotalMinutes;
    }
    public static double ConvertDaysToMinutes(double days)
    {
        return TimeSpan.FromDays(days).TotalMinutes;
    }

    public static double ConvertMillisecondsToSeconds(double milliseconds)
    {
        return TimeSpan.FromMilliseconds(milliseconds).TotalSeconds;
    }
    public static double ConvertMinutesToSeconds(double minutes)
    {
        return TimeSpan.FromMinutes(minutes).TotalSeconds;
    }
    public static double ConvertHoursToSeconds(double hours)
    {
        return TimeSpan.FromHours(hours).TotalSeconds;
    }
    public static double ConvertDaysToSeconds(double days)
    {
        return TimeSpan.FromDays(days).TotalSeconds;
    }

    public static double ConvertSecondsToMilliseconds(double seconds)
    {
        return TimeSpan.FromSeconds(seconds).TotalMilliseconds;
    }
    public static double ConvertMinutesToMilliseconds(double minutes)
    {
        return TimeSpan.FromMinutes(minutes).TotalMilliseconds;
    }
    public static double ConvertHoursToMilliseconds(double hours)
    {
        return TimeSpan.FromHours(hours).TotalMilliseconds;
    }
    public static double ConvertDaysToMilliseconds(double days)
    {
        return TimeSpan.FromDays(days).TotalMilliseconds;
    }
}
