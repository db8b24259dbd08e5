/*
 * On play, puts every listed team under CPU control and gives it the chosen formation, optionally
 * teleporting its players straight to their formation spots for the given attack mode.
 */
using UnityEngine;

public class SetFormationEvent : TimedEvent
{
   public FormationData m_oFormation;
   public TeamEntity.Attack m_oAttackMode;
   public bool m_bWarpAllPlayersToMatchFormation;
   public TeamEntity[] m_aoTeams;

   public override void play()
   {
      base.play();
      foreach (TeamEntity oTeam in m_aoTeams)
      {
         oTeam.setAllPlayersToCpu();

         oTeam.setFormation(m_oFormation);

         if(m_bWarpAllPlayersToMatchFormation)
         {
            oTeam.teleportToFormationDestination(m_oAttackMode);
         }
      }
   }
}
