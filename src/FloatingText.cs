/*
 * Shows a pooled text label that rises along the camera's up axis by its group's curve, faces the
 * camera, and hides itself after m_fTime seconds; play must run first to set the start position
 * and group.
 */
using UnityEngine;
using TMPro;

public class FloatingText : MonoBehaviour
{
    public float m_fTime;
    [HideInInspector] public FloatingTextGroup m_oGroup;
    [HideInInspector] public Vector3 m_vInitialPosition;
    public TextMeshPro m_oTMPro;
    float m_fTimer;
    Transform m_oCamera;
    public float m_fUnitsY = 1.0f;

    void Awake()
    {
    }

    public void play(FloatingTextGroup _oGroup)
    {
        m_vInitialPosition = transform.position;
        m_oGroup = _oGroup;
        m_fTimer = 0.0f;
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update ()
    {
        //Getting the camera
        if(m_oCamera == null){
            GameObject oCameraGO = GameObject.FindGameObjectWithTag("MainCamera");
            m_oCamera = oCameraGO != null ? oCameraGO.transform : null;
        }

        m_fTimer += Time.deltaTime;

        //Checking the end of the timer
        if(m_fTimer/m_fTime >= 1.0f){
            gameObject.SetActive(false);
            return;
        }
        
        //Animating
        if(m_oCamera != null){
            // The curve is sampled at elapsed seconds, not a fraction; a curve value of 0.5 with
            // m_fUnitsY 2 lifts the text 1 unit.
            m_oTMPro.transform.position = m_vInitialPosition + m_oCamera.up * m_oGroup.m_oPositionY.Evaluate(m_fTimer)*m_fUnitsY;
            m_oTMPro.transform.LookAt(m_oCamera, Vector3.up);
            // Reversed after LookAt so the text's forward points away from the camera.
            m_oTMPro.transform.forward = -m_oTMPro.transform.forward;
        }
    }
}
