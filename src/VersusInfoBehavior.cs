/*
 * Versus screen: on activation it draws both teams' crests, names and a kit preview from the match
 * settings. Submit raises "Next", and UIRandom cycles the kit colours and redraws both previews.
 */
using UnityEngine;
using TMPro;

public class VersusInfoBehavior : Behavior
{
    public SuperAvatar[] m_aoTeamCrests;
    public TextMeshProUGUI[] m_aoTeamNames;
    public SuperAvatar[] m_aoPlayerPreviews;

    private SoccerMatchSettings m_oSettings;

    protected override void Awake()
    {
        base.Awake();

        // Preview entries are indexed with the crest count, so both arrays need the same length.
        for (int i = 0; i < m_aoTeamCrests.Length; i++)
        {
            m_aoTeamCrests[i].InitAvatar();
            m_aoPlayerPreviews[i].InitAvatar();
        }
    }

    public override void activate()
    {
        base.activate();

        m_oSettings = GameplayManager.getSoccerMatchSettings(false);
        // With no settings, the crests, names and previews are left as they were.
        if (m_oSettings != null)
        {
            SoccerTeamExtension.SetCrest(m_aoTeamCrests[0], m_oSettings.m_oSoccerTeam0, "?");
            SoccerTeamExtension.SetCrest(m_aoTeamCrests[1], m_oSettings.m_oSoccerTeam1, "?");

            m_aoTeamNames[0].text = m_oSettings.m_oSoccerTeam0.m_oName;
            m_aoTeamNames[1].text = m_oSettings.m_oSoccerTeam1.m_oName;

            m_oSettings.m_oSoccerTeam0.setAvatar(10, m_aoPlayerPreviews[0], m_oSettings.m_bUseAwayColorsTeam0);
            m_oSettings.m_oSoccerTeam1.setAvatar(10, m_aoPlayerPreviews[1], m_oSettings.m_bUseAwayColorsTeam1);
        }
    }

    public override void update()
    {
        base.update();

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
        {
            Singleton<EventManager>.Instance.TriggerEvent("Next");
        }
        else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom"))
        {
            // The two flags act as a two-bit counter: team 1 flips on every press, and team 0
            // flips when team 1 returns to false. Starting from (false, false), presses give
            // (false, true), (true, false), (true, true), then (false, false).
            m_oSettings.m_bUseAwayColorsTeam1 = !m_oSettings.m_bUseAwayColorsTeam1;
            if (!m_oSettings.m_bUseAwayColorsTeam1)
            {
                m_oSettings.m_bUseAwayColorsTeam0 = !m_oSettings.m_bUseAwayColorsTeam0;
            }

            m_oSettings.m_oSoccerTeam0.setAvatar(10, m_aoPlayerPreviews[0], m_oSettings.m_bUseAwayColorsTeam0);
            m_oSettings.m_oSoccerTeam1.setAvatar(10, m_aoPlayerPreviews[1], m_oSettings.m_bUseAwayColorsTeam1);
        }
    }
}
