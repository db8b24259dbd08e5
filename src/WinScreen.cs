/*
 * When activated, shows either the single winner avatar (career or singles) or the two doubles
 * avatars. In a tournament, it fills the visible avatars with the final winner's avatar data.
 */
using UnityEngine;

public class WinScreen : Behavior
{
    public SuperAvatar m_avatarSingles;
    public SuperAvatar[] m_avatarsDoubles;

    public override void activate()
    {
        base.activate();

        // Career mode counts as singles even when IsSingles is false.
        bool singles = SceneSingleton<GameCommon>.Instance.IsCareer() || SceneSingleton<GameCommon>.Instance.IsSingles();

        m_avatarSingles.gameObject.SetActive( singles );
        m_avatarsDoubles[ 0 ].gameObject.SetActive( !singles );
        m_avatarsDoubles[ 1 ].gameObject.SetActive( !singles );
        if ( SceneSingleton<GameCommon>.Instance.IsTournament() )
        {
            if ( SceneSingleton<GameCommon>.Instance.IsDoubles() )
            {
                // Update Avatars.
                for ( int i = 0; i < 2; ++i )
                {
                    // The last results index is treated as the final round, and indexing the
                    // winners list by it gives the winning team.
                    int winnerRound = SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count - 1;
                    int winnerTeam = SceneSingleton<GameCommon>.Instance.GetTournamentWinners()[ winnerRound ];
                    // The first argument is the team index doubled, with i choosing member 0 or 1;
                    // team 3 passes 6.
                    int winner = SceneSingleton<GameCommon>.Instance.GetTournamentTeamSlot( winnerTeam * 2, i );

                    m_avatarsDoubles[ i ].SetAvatarData( SceneSingleton<GameCommon>.Instance.GetTournamentAvatarData( winner ), false, false, true );
                }
            }
            else
            {
                // Update Avatars.
                int winnerRound = SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count - 1;
                int winnerTeam = SceneSingleton<GameCommon>.Instance.GetTournamentWinners()[ winnerRound ];
                // Singles uses member 0 of the winning team's slot pair.
                int winner = SceneSingleton<GameCommon>.Instance.GetTournamentTeamSlot( winnerTeam * 2, 0 );

                m_avatarSingles.SetAvatarData( SceneSingleton<GameCommon>.Instance.GetTournamentAvatarData( winner ), false, false, true );
            }
        }
    }
}
