using UnityEngine;

/// <summary>
/// Stays active while any team is out of formation and deactivates once every team is in it.
/// </summary>
public class UpdateWaitForFormation : Behavior {
    public TeamEntity[] m_aoTeams;

    public override void update() {
        bool inFormation = true;
        foreach (TeamEntity oTeam in m_aoTeams) {
            inFormation &= oTeam.isInFormation();
        }

        if (inFormation) {
            deactivate();
        }

        // Forcing is turned on whenever any team is out of formation and off once all of them are
        // in place.
        PlayerFollowFormation.m_bForce = !inFormation;
    }
}
