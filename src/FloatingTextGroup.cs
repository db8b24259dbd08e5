/*
 * Keeps a fixed pool of FloatingText clones and hands them out in ring order; initialize must run
 * before popText, and m_oDebugText needs a FloatingText component.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class FloatingTextGroup : MonoBehaviour
{
    public GameObject m_oDebugText;
    public int m_iInstances = 30;
    [HideInInspector] public FloatingText[] m_aoTexts;
    int m_iCurrentText;

    public AnimationCurve m_oPositionY;

    public void initialize(){
        //Initializing the texts
        m_aoTexts = new FloatingText[m_iInstances];
        for(int i=0; i<m_aoTexts.Length; ++i){
            m_aoTexts[i] = (UnityUtils.clone(m_oDebugText)).GetComponent<FloatingText>();
            m_aoTexts[i].transform.SetParent(transform);
        }
    }

    public FloatingText popText(Vector3 _vPosition, string _sText)
    {
        FloatingText oText = m_aoTexts[m_iCurrentText];
        // Set before play, which records this position as the animation's start.
        oText.transform.position = _vPosition;
        // Wraps to the start, so with 30 instances the 31st call reuses the first text even if it
        // is still showing.
        m_iCurrentText = (m_iCurrentText + 1)%m_iInstances;

        FloatingText oFloatingText = oText.GetComponent<FloatingText>();
        oFloatingText.m_oTMPro.text = _sText;
        oFloatingText.play(this);
        
        //Returning
        return oText;        
    }
}
