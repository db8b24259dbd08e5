/// <summary>
/// When played, copies its four inspector values into the static PickTeamUI.m_oConfig, so code that
/// reads that shared config afterwards sees which team sides can be selected and how many pads each
/// side requires.
/// </summary>
public class ConfigurePickTeamUI : TimedEvent {

    public bool m_bCanSelectTeamLeft = false;
    public int m_iRequiredPadsTeamLeft = 0;

    public bool m_bCanSelectTeamRight = false;
    public int m_iRequiredPadsTeamRight = 0;

    public override void play()
    {
        base.play();

        PickTeamUI.m_oConfig.m_bCanSelectTeamLeft = m_bCanSelectTeamLeft;
        PickTeamUI.m_oConfig.m_bCanSelectTeamRight = m_bCanSelectTeamRight;

        PickTeamUI.m_oConfig.m_iRequiredPadsTeamLeft = m_iRequiredPadsTeamLeft;
        PickTeamUI.m_oConfig.m_iRequiredPadsTeamRight = m_iRequiredPadsTeamRight;
    }
}
