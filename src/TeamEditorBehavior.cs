/*
 * Drives the team editor menu state. It shows the name and group of the team in edit mode, sets
 * the footer buttons, and maps input to renaming, reverting or leaving. While the state is active
 * it listens for a configurable event that opens the avatar editor on the team's outfit. Revert is
 * offered only when the team's m_iCopyOfId is non-zero.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class TeamEditorBehavior : Behavior
{
  public State m_oSetTeamNameState;
  public State m_oSetGroupNameState;
  public TextMeshProUGUI m_oTeamName;
  public TextMeshProUGUI m_oGroupName;
  public string m_sTeamEditorEvent;
  /// <summary>
  /// While true, update tries every frame to enter the set-name state. It is cleared only once that
  /// state change succeeds.
  /// </summary>
  public static bool ms_bTeamJustCreated = false;


  public override void activate()
  {
    base.activate();
    updateScreen();
    
    // The same handler is removed in deactivate, so listening lasts only while this state is
    // active.
    if (!UnityUtils.isNullOrEmpty(m_sTeamEditorEvent))
      Singleton<EventManager>.Instance.StartListening(m_sTeamEditorEvent, gotoTeamEditor);
  }

  public override void deactivate()
  {
    base.deactivate();

    if (!UnityUtils.isNullOrEmpty(m_sTeamEditorEvent))
      Singleton<EventManager>.Instance.StopListening(m_sTeamEditorEvent, gotoTeamEditor);
  }

  public void gotoTeamEditor()
  { 
    AvatarEditor.loadWithConfig(SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode(), 10, AvatarEditor.Section.Outfit);
  }

  public void updateScreen()
  {
    SoccerTeam oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode();
   
    m_oTeamName.text = oSoccerTeam.m_oName;
    m_oGroupName.text = oSoccerTeam.m_oGroup;

    MenuNavigation.Button possibleButtons = MenuNavigation.Button.Continue|MenuNavigation.Button.Back| MenuNavigation.Button.EditName;
    if (oSoccerTeam.m_iCopyOfId != 0)
      possibleButtons = possibleButtons | MenuNavigation.Button.Revert;

    SceneSingleton<MenuNavigation>.Instance.setButtons(possibleButtons);
  }


  public override void update()
  {
    base.update();

    // A press meant for an open confirmation message does not act on this screen.
    if (!SceneSingleton<ConfirmationMessage>.Instance.IsFinished())
      return;

    if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete") 
    || ms_bTeamJustCreated)
    {
      // A failed state change keeps ms_bTeamJustCreated set, so the attempt repeats on later
      // frames.
      if(m_oState.ChangeState(m_oSetTeamNameState) == true)
      {
        ms_bTeamJustCreated = false;
        return;
      }
      return;
    }

    if (SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Revert) &&  
      SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom"))
    {
      SceneSingleton<ConfirmationMessage>.Instance.AddMessage(
        I2.Loc.LocalizationManager.GetTranslation("menus and UIs/restoreTeam"),
        restoreTeam);

      return;
    }

    if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
    {
      // The team in edit mode is cleared before returning to the previous state.
      SceneSingleton<SoccerTeamManager>.Instance.setTeamInEditMode(null);
      m_oState.BackToPreviousState();
    }
  }

  public void restoreTeam()
  {
    // The team is saved to disk only when the player confirms. The screen is refreshed in both
    // cases.
    if(SceneSingleton<ConfirmationMessage>.Instance.GetResult())
    {
      SceneSingleton<SoccerTeamManager>.Instance.teamInEditModeToOrigialState();
      SceneSingleton<SoccerTeamManager>.Instance.saveTeams();
    }
    updateScreen();
  }
}
