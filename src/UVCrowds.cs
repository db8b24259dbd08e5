/*
 * Animates crowd stands by writing two floats into each stand's material every frame: "_Row" comes
 * from the current animation and "_Frame" advances with time. Enabled stands register in a shared
 * static list. SetAnimation gives each registered stand a pending animation and a countdown. When
 * a stand's Update finishes the countdown, it swaps in the pending animation and restarts its
 * frames from zero.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An animated crowd stand: its material shows one row of a crowd texture sheet per animation and steps
/// through the row's frames. SetAnimation switches every stand after a delay.
/// </summary>
public class UVCrowds : MonoBehaviour
{
    public enum eAnimation
    {
        Idle,
        Cheer,
        Celebrate,
        Disappointed,
    }

    public Renderer m_oRenderer;
    public int m_iFrames = 4;
    public float m_fFramesPerSecond = 8.0f;

    [System.NonSerialized] public eAnimation m_iAnimation = eAnimation.Idle;

    /// <summary>
    /// Holds only enabled stands, because OnEnable adds them and OnDisable removes them. A stand
    /// that is disabled when SetAnimation runs keeps its old animation.
    /// </summary>
    static List<UVCrowds> s_aoCrowds = new List<UVCrowds>();

    eAnimation m_iPendingAnimation;
    /// <summary>
    /// A negative value means nothing is pending. Update applies m_iPendingAnimation on the frame
    /// this value drops below zero.
    /// </summary>
    float m_fDelay = -1.0f;
    float m_fFrameTimer = 0.0f;

    //====================================================================================================================
    public static void SetAnimation(eAnimation _iAnimation, float _fDelay)
    {
        // Drops entries whose objects were destroyed, since those compare equal to null under
        // Unity's overloaded ==.
        s_aoCrowds.RemoveAll(o => o == null);
        foreach (UVCrowds oCrowd in s_aoCrowds)
        {
            oCrowd.m_iPendingAnimation = _iAnimation;
            // A negative _fDelay is never applied, because Update skips negative delays. A zero
            // delay takes effect on the next Update.
            oCrowd.m_fDelay = _fDelay;
        }
    }
    //====================================================================================================================
    void OnEnable()
    {
        s_aoCrowds.Add(this);
    }
    //====================================================================================================================
    void OnDisable()
    {
        s_aoCrowds.Remove(this);
    }
    //====================================================================================================================
    void Update()
    {
        if (m_fDelay >= 0.0f)
        {
            m_fDelay -= Time.deltaTime;
            if (m_fDelay < 0.0f)
            {
                m_iAnimation = m_iPendingAnimation;
                m_fFrameTimer = 0.0f;
            }
        }

        m_fFrameTimer += Time.deltaTime;
        if (m_oRenderer != null)
        {
            m_oRenderer.material.SetFloat("_Row", (float)m_iAnimation);
            // At 8 frames per second with 4 frames, after 0.6 s the product is 4.8, which
            // truncates to 4, and 4 % 4 wraps back to frame 0. Max keeps a frame count of zero
            // from dividing by zero.
            m_oRenderer.material.SetFloat("_Frame", (int)(m_fFrameTimer * m_fFramesPerSecond) % Mathf.Max(1, m_iFrames));
        }
    }
}
