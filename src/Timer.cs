/*
 * Measures game time from Start; IsFinished is true once strictly more than the duration has
 * passed, counting from time 0 if Start was never called.
 */
using UnityEngine;

public class Timer 
{
    public Timer(float duration)
    {
        m_duration = duration;
    }
    
    public void Start()
    {
        m_startTime = Time.time;
    }
    
    public bool IsFinished()
    {
        return Time.time - m_startTime > m_duration;
    }
    
    private float m_duration;
    private float m_startTime;
}
