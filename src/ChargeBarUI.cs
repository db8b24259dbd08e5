using UnityEngine;

/// <summary>
/// The kick power bar over the player. While a kick charges it fills the player's charge (full in
/// m_fFullChargeTime), follows the stick for the aim, and when the button is let go ends the charge,
/// which launches the kick. Its fill shows the charge; it hides when the kick is made or cancelled.
/// </summary>
public class ChargeBarUI : MonoBehaviour
{
    public float m_fFullChargeTime = 1.0f;
    public Transform m_oFill;

    [System.NonSerialized] public eChargeBarState m_iState;

    PlayerEntity m_oPlayer;
    bool m_bWasCharging;

    //====================================================================================================================
    void Awake()
    {
        m_oPlayer = GetComponentInParent<PlayerEntity>();
    }
    //====================================================================================================================
    public void update()
    {
        if (m_oPlayer.m_bChargingKick)
        {
            if (!m_bWasCharging)
                m_oPlayer.m_fChargeValue = 0.0f;
            m_oPlayer.m_fChargeValue = Mathf.Min(1.0f, m_oPlayer.m_fChargeValue + Time.deltaTime / m_fFullChargeTime);
            if (!m_oPlayer.isCpuControlled())
            {
                Vector2 vInput = m_oPlayer.getInputVector();
                if (!vInput.isZero())
                    m_oPlayer.m_vSavedHitDirection = vInput.normalized.toVector3xz();
            }
            m_bWasCharging = true;
            if (!m_oPlayer.hitPressed(m_oPlayer.m_iChargingHitType))
                m_oPlayer.EndCharging();
        }
        else
        {
            m_bWasCharging = false;
        }

        if (m_oFill != null)
        {
            m_oFill.gameObject.SetActive(m_oPlayer.m_bChargingKick);
            m_oFill.localScale = new Vector3(m_oPlayer.m_fChargeValue, 1.0f, 1.0f);
        }
    }
    //====================================================================================================================
    public void updateState(eChargeBarState _iState)
    {
        m_iState = _iState;
        if (_iState == eChargeBarState.Cancel)
            m_bWasCharging = false;
        if (m_oFill != null)
            m_oFill.gameObject.SetActive(false);
    }
}
