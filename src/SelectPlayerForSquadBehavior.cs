/// <summary>
/// Replaces one squad slot with a player picked from any team. configure stores the target team and
/// slot, and onTeamPlayerSelected copies the picked member's avatar name and type into that slot,
/// then returns to the previous state.
/// </summary>
public class SelectPlayerForSquadBehavior : Behavior
{
	public SelectPlayerUI m_oSelectPlayerUI;

	private SoccerTeam m_oSoccerTeam;
	private int m_iMemberIndex;

	public void configure(SoccerTeam oSoccerTeam, int iMemberIndex)
	{
		m_oSoccerTeam = oSoccerTeam;
		m_iMemberIndex = iMemberIndex;
	}

	public void onTeamPlayerSelected(SoccerTeam oSoccerTeam, int iMemberIndex)
	{
		// Picking the slot's own member changes nothing and just goes back.
		if(oSoccerTeam != m_oSoccerTeam || iMemberIndex != m_iMemberIndex)
		{
			// Swap the selected member with the current one
			string oName = oSoccerTeam.m_aoMembers[iMemberIndex].m_avatarName;
			SuperAvatar.eAvatarType iType = oSoccerTeam.m_aoMembers[iMemberIndex].m_avatarType;

			// Avoid to have twice the same players
			for(int iI = 0; iI < m_oSoccerTeam.m_aoMembers.Length; ++iI)
			{
				// Keeps a name from appearing twice. If the target team already holds the picked
				// name, that member takes the slot's old avatar and the two swap shirt numbers.
				// Example: slot 7 holds A with shirt 7 and index 3 holds B with shirt 3; picking B
				// puts A with shirt 7 at index 3 and B with shirt 3 at slot 7.
				if(m_oSoccerTeam.m_aoMembers[iI].m_avatarName == oName)
				{
					m_oSoccerTeam.m_aoMembers[iI].m_avatarName = m_oSoccerTeam.m_aoMembers[m_iMemberIndex].m_avatarName;
					m_oSoccerTeam.m_aoMembers[iI].m_avatarType = m_oSoccerTeam.m_aoMembers[m_iMemberIndex].m_avatarType;
					int iShirtNumer = m_oSoccerTeam.m_aoMembers[iI].m_iShirtNumber;
					m_oSoccerTeam.m_aoMembers[iI].m_iShirtNumber = m_oSoccerTeam.m_aoMembers[m_iMemberIndex].m_iShirtNumber;
					m_oSoccerTeam.m_aoMembers[m_iMemberIndex].m_iShirtNumber = iShirtNumer;
				}
			}

			// Assign the new one
			m_oSoccerTeam.m_aoMembers[m_iMemberIndex].m_avatarName = oName;
			m_oSoccerTeam.m_aoMembers[m_iMemberIndex].m_avatarType = iType;
		}

		m_oState.BackToPreviousState();
	}
}
