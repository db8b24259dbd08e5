using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using TMPro;

/// <summary>
/// Lineup editor: Up and Down move the cursor, Left and Right change the shirt number (1 to 99),
/// Submit swaps with the previous row, Delete opens player selection, Cancel leaves.
/// </summary>
public class SquadEditorUI : MonoBehaviour 
{
  [System.Serializable]
  public struct PlayerEntry
  {
    public TextMeshProUGUI m_oName;
    public TextMeshProUGUI m_oNumber;
  }

  public PlayerEntry[] m_aoPlayers;
  public TextMeshProUGUI[] m_aoFormationNumbers;
  public GameObject m_oPlayerFocus;
  public GameObject m_oPlayerFocusRightIndicador;
  public GameObject m_oPlayerFocusLeftIndicador;
  public GameObject m_oFormationFocus;
  public PlayerEntity m_oAvatar;
  private SoccerTeam m_oSoccerTeam;
  private SuperAvatar m_oSuperAvatar;
  /// <summary>
  /// Static so the cursor row survives the screen being disabled while player selection is open.
  /// </summary>
  private static int m_iSelectedPlayerIndex;
  /// <summary>
  /// Set before opening player selection and consumed on the next OnEnable, so the swap is applied
  /// only once, after coming back.
  /// </summary>
  static bool m_bChangeSelectedPlayer = false;

  //----------------------------------------------------
  public void changePlayerWithTheOneInSelectPlayerUI()
  {
    // Any enable not following a player selection leaves the team untouched.
    if (m_bChangeSelectedPlayer == false)
      return;

    m_bChangeSelectedPlayer = false;

    SoccerTeam oSoccerTeam;
    int iTeamMemberIndex;
    SelectPlayerUI.getSelected(out oSoccerTeam, out iTeamMemberIndex);

    if(oSoccerTeam == null || iTeamMemberIndex == -1)
      return;

    // indices no son lo mismo que shirtnumbers
    string avatarName = oSoccerTeam.m_aoMembers[iTeamMemberIndex].m_avatarName;
    SuperAvatar.eAvatarType avatarType = oSoccerTeam.m_aoMembers[iTeamMemberIndex].m_avatarType;

    // al jugador que tiene seleccionado (el jugador al que se ha cambiado) 
    // se le pone el que esta en esa posicion

    for (int i = 0; i < m_oSoccerTeam.m_aoMembers.Length; ++i)
    {
      // If the chosen avatar already plays in this team, that member takes the selected member's
      // avatar, so no avatar appears twice.
      if (m_oSoccerTeam.m_aoMembers[i].m_avatarName == avatarName)
      {
        m_oSoccerTeam.m_aoMembers[i].m_avatarName = m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_avatarName;
        m_oSoccerTeam.m_aoMembers[i].m_avatarType = m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_avatarType;

        // numeros de camiseta se cambian solo si el que sustituyen es del propio equipo
        int iShirtNumber = m_oSoccerTeam.m_aoMembers[i].m_iShirtNumber;
        // Shirt numbers trade places only in that case, so a number stays with its position and
        // numbers stay unique.
        m_oSoccerTeam.m_aoMembers[i].m_iShirtNumber = m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_iShirtNumber;
        m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_iShirtNumber = iShirtNumber;
      }
    }

    // finalmente el jugador seleccionado recibe el nuevo avatar
    m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_avatarName = avatarName;
    m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_avatarType = avatarType;

  }

  //----------------------------------------------------
  int [] m_aiNumbersBackup = new int[SoccerTeam.MEMBERS];
  /// <summary>
  /// Only the first 11 members are backed up; the team must have at least 11 members.
  /// </summary>
  void backupNumbers()
  {
    // guardamos los numeros por si cambiamos un numero y queremos revertir los cambios
    for (int i = 0; i < SoccerTeam.MEMBERS; ++i)
      m_aiNumbersBackup[i] = m_oSoccerTeam.m_aoMembers[i].m_iShirtNumber;
  }

  //----------------------------------------------------
  void restoreNumbersBackup()
  {
    // se cambio un numero pero no era valido y queremos revertir los cambios
    for (int i = 0; i < SoccerTeam.MEMBERS; ++i)
      m_oSoccerTeam.m_aoMembers[i].m_iShirtNumber = m_aiNumbersBackup[i];
  }

  //----------------------------------------------------
  void OnEnable()
  {
    // Runs before m_oSoccerTeam is reassigned below, so it works on the team held from the
    // previous enable.
    changePlayerWithTheOneInSelectPlayerUI();
    
    // inicializamos
    m_oSuperAvatar = m_oAvatar.GetComponentInChildren<SuperAvatar>(true);

    m_oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode();
    // The static index may come from a screen with a different row count, so it is clamped before
    // use.
    m_iSelectedPlayerIndex = UnityUtils.clamp(m_iSelectedPlayerIndex, 0, m_aoPlayers.Length - 1);
    m_oSuperAvatar.InitAvatar();
    
    // activamos el gameobject del avatar porque estamos en el SAME mode
    m_oAvatar.gameObject.SetActive(true);
    
    // The backup must match the team as loaded, so that the first number change starts from it.
    backupNumbers();
    updateScreenWith(m_oSoccerTeam); 
    
    Singleton<EventManager>.Instance.TriggerEvent(Camera3dDisabler.ENABLE_3D_CAMERAS);
  }

  //----------------------------------------------------
  void Update() 
  { 
    // A press meant for the save dialog does not act on the squad.
    if (!SceneSingleton<ConfirmationMessage>.Instance.IsFinished())
      return;

    int iOldIndex = m_iSelectedPlayerIndex;

    // Movemos el indicador de jugador seleccionado
    if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIDown"))
    {
      m_iSelectedPlayerIndex++;
    }
    else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIUp"))
    {
      m_iSelectedPlayerIndex--;
    }

    // The cursor stops at the first and last rows; it does not wrap.
    m_iSelectedPlayerIndex = UnityUtils.clamp(m_iSelectedPlayerIndex, 0, m_aoPlayers.Length - 1);

    // Si este indice ha cambiado entonces hacemos updateScreenWith y listo
    //  si no ha cambiado miramos si se ha cambiado el shirt number para ese jugador
    bool needUpdateScreen = !(m_iSelectedPlayerIndex == iOldIndex); 

    if (needUpdateScreen == false) // el indice no ha cambiado
    {
      int oldNumber = m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_iShirtNumber;
      int newNumber = oldNumber;
      
      // cambiamos el valor del numero de camiseta
      if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft"))
      {
        newNumber--;
      }
      else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight"))
      {
        newNumber++;
      }
      
      // Example: pressing Left on number 1 stays at 1, so nothing changes and no update is made.
      newNumber = UnityUtils.clamp(newNumber, 1, 99);
      
      if (newNumber != oldNumber)
      {
        // se cambio el shirt number de m_iSelectedPlayerIndex (el del indicador)
        // hay que restaurar el backup y que compruebe que el cambio es valido

        restoreNumbersBackup();
        needUpdateScreen = true;

        // si falla hacemos backup si no es que ya hay un numero y toca volver a hacer el backup
        if (m_oSoccerTeam.setMemberShirtNumber(m_iSelectedPlayerIndex, newNumber) == false) 
          backupNumbers();
      }
    }
    else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction("UISubmit"))
    {
      // Hacemos el swap
      SoccerTeam.SoccerTeamMember temPlayer = m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex];
      // Reached only on a frame where the cursor moved, so Submit held while moving swaps the
      // member with the row just left.
      m_oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex] = m_oSoccerTeam.m_aoMembers[iOldIndex];
      m_oSoccerTeam.m_aoMembers[iOldIndex] = temPlayer;
      backupNumbers();
    }
    else
    {
      // hacemos otro backup por si acaso ya que no ha cambiado nada
      backupNumbers();
    }

    // Actualizamos la informacion mostrada en pantalla
    if (needUpdateScreen == true)
    {
      updateScreenWith(m_oSoccerTeam);
      return;
    }

    if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction("UIDelete"))
    {
      // Ir a la elección de jugadores disponibles
      SelectPlayerUI.configure(m_oSoccerTeam, m_iSelectedPlayerIndex);
      // Read by changePlayerWithTheOneInSelectPlayerUI on the next OnEnable.
      m_bChangeSelectedPlayer = true;

      Singleton<EventManager>.Instance.TriggerEvent("selectPlayer");
      return;
    }

    if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
    {
      if( SceneSingleton<SoccerTeamManager>.Instance.isTeamInEditModeDirty())
      {
        // se han modificado los jugadores se pregunta si se quieren guardar o no
        SceneSingleton<ConfirmationMessage>.Instance.AddMessage(
          I2.Loc.LocalizationManager.GetTranslation("menus and UIs/askSaveChanges"),
          exitAndSave, ConfirmationMessage.ConfirmationButtons.SaveIgnoreCancel);

        // The avatar is hidden while the dialog shows; exitAndSave shows it again.
        m_oAvatar.gameObject.SetActive(false);
      }
      else
      {
        Singleton<EventManager>.Instance.TriggerEvent("Back");
      }
    }
  }

  public void exitAndSave()
  {
    // Save writes the teams and leaves; Ignore reverts the edits and leaves; Cancel stays on the
    // screen.
    if(SceneSingleton<ConfirmationMessage>.Instance.GetSave())
    {
      // grabar en el disco los cambios en el equipo generado por el usuario y salir
      SceneSingleton<SoccerTeamManager>.Instance.saveTeams();
      Singleton<EventManager>.Instance.TriggerEvent("Back");
    }
    else if(!SceneSingleton<ConfirmationMessage>.Instance.GetCancel())
    {
      // restaurar los cambios en el equipo devolviendo el puntero a su estado original 
      //  y salir
      SceneSingleton<SoccerTeamManager>.Instance.revertChangesInTeamEdited();
      Singleton<EventManager>.Instance.TriggerEvent("Back");
    }
    
    // siempre
    m_oAvatar.gameObject.SetActive(true);
  }

  void updateScreenWith(SoccerTeam oSoccerTeam)
  {
    if (oSoccerTeam == null)
      return;

    for (int i = 0; i < m_aoPlayers.Length; i++)
    {
      m_aoPlayers[i].m_oName.text = oSoccerTeam.m_aoMembers[i].m_avatarName;
      m_aoPlayers[i].m_oNumber.text = oSoccerTeam.m_aoMembers[i].m_iShirtNumber.ToString();
      
      // The formation labels use the same index as the list rows, so both arrays must be at least
      // as long as m_aoPlayers.
      m_aoFormationNumbers[i].text = m_aoPlayers[i].m_oNumber.text;
    }
    
    m_iSelectedPlayerIndex = UnityUtils.clamp(m_iSelectedPlayerIndex, 0, m_aoPlayers.Length - 1);
    Vector3 focusPos = m_aoPlayers[m_iSelectedPlayerIndex].m_oName.transform.position;
    // The focus follows the row vertically only; its own x is kept.
    focusPos.x = m_oPlayerFocus.transform.position.x;
    m_oPlayerFocus.transform.position = focusPos;
    m_oFormationFocus.transform.position = m_aoFormationNumbers[m_iSelectedPlayerIndex].transform.position;

    int iCurrentShirtNumber = oSoccerTeam.m_aoMembers[m_iSelectedPlayerIndex].m_iShirtNumber;
    // The arrows show only where the number can still move inside 1 to 99.
    if (m_oPlayerFocusRightIndicador != null)
      m_oPlayerFocusRightIndicador.SetActive(iCurrentShirtNumber < 99);
    if (m_oPlayerFocusLeftIndicador != null)
      m_oPlayerFocusLeftIndicador.SetActive(iCurrentShirtNumber > 1);

    // Actualizamos el avatar
    oSoccerTeam.setAvatar(m_iSelectedPlayerIndex, m_oSuperAvatar);
  }
}
