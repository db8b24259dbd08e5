/*
 * Shows both team crests once team data is ready, then hides itself. Update tries again every
 * frame until both crests are set. After that, the next OnPostRender, which only runs with a
 * Camera on this object, turns the object off.
 */
using UnityEngine;

public class SetupTeamCrests : MonoBehaviour {
    //---------------------------------------------------------------------//
    // MEMBERS
    //---------------------------------------------------------------------//
    public SuperAvatar m_oCrestTeam0;
    public SuperAvatar m_oCrestTeam1;

    bool m_bInitialized;

    //---------------------------------------------------------------------//
    // OVERRIDE METHODS
    //---------------------------------------------------------------------//
    void Update() {
        if (!m_bInitialized) {
            var bResult = true;
            bResult &= setToCrest(m_oCrestTeam0, StateMachineSingleton<GameplayManager>.Instance.getLeftTeam());
            bResult &= setToCrest(m_oCrestTeam1, StateMachineSingleton<GameplayManager>.Instance.getRightTeam());

            // Both must succeed in the same frame; if only one does, both are set again next
            // frame.
            m_bInitialized = bResult;
        }
    }

    void OnPostRender() {
        if (m_bInitialized) {
            gameObject.SetActive(false);
        }
    }

    static bool setToCrest(SuperAvatar oCrestAvatar, TeamEntity oTeam) {
        // Unity's object checks also treat destroyed objects as false.
        if (oCrestAvatar && oTeam && oTeam.getSoccerTeam() != null) {
            oCrestAvatar.gameObject.SetActive(true);
            oCrestAvatar.InitAvatar();
            oCrestAvatar.SetCrest(oTeam.getSoccerTeam(), "?");
            return true;
        }
        return false;
    }
}
