/*
 * Maps up to four game slots onto Rewired players. Every input query goes through getInput.
 * getInput first runs the once-a-frame checkPlayers scan, then returns nothing while input is
 * locked or on the frame a slot changed hands. AllowPlayerJoining, RequirePlayingPlayers and
 * LockInputs set the flags that the scan and filter read. PlayerLeaves and PlayerJoinsDebug change
 * slots directly. GetPlayer skips the filter, so joined-state queries still answer during a lock.
 */
using UnityEngine;
using Rewired;

//====================================================================================================================
// The game's input over Rewired. Game players (slots 0..3) each hold a Rewired player; slot 0 is the menu player.
// Actions are the names of the Rewired input configuration.
public class RewiredManager : SceneSingleton<RewiredManager>
{
    /// <summary>
    /// Length of both slot arrays; slot indices must lie in 0..MAX_PLAYERS-1.
    /// </summary>
    public const int MAX_PLAYERS = 4;

    // Rewired player id per slot, -1 when free.
    int[] m_aiRewiredIds = { 0, -1, -1, -1 };
    // The frame each slot was taken: the press that joins is not an action.
    int[] m_aiJoinFrame = { -1, -1, -1, -1 };
    /// <summary>
    /// When true, a button press from an unslotted Rewired player takes the first free slot.
    /// </summary>
    bool m_bAllowJoining = false;
    /// <summary>
    /// When true, unslotted presses neither join nor take slot 0 unless joining is allowed.
    /// </summary>
    bool m_bRequirePlaying = false;
    /// <summary>
    /// In unscaled time, so a paused or slowed game does not stretch the lock.
    /// </summary>
    float m_fLockEndTime = 0.0f;
    /// <summary>
    /// The frame checkPlayers last ran, so many queries in one frame scan only once.
    /// </summary>
    int m_iCheckedFrame = -1;

    //====================================================================================================================
    // Once a frame: free Rewired players pressing a button join when allowed; otherwise, in the menus, they take the
    // menu player's slot (the device driving the menus changes).
    void checkPlayers()
    {
        if (m_iCheckedFrame == Time.frameCount)
            return;
        m_iCheckedFrame = Time.frameCount;

        // Players already in a slot are skipped, so only new devices can join or take over.
        foreach (Player oPlayer in ReInput.players.GetPlayers())
        {
            if (getSlot(oPlayer.id) != -1 || !oPlayer.GetAnyButtonDown())
                continue;

            if (m_bAllowJoining)
                join(oPlayer.id);
            else if (!m_bRequirePlaying)
                take(0, oPlayer.id);
        }
    }
    //====================================================================================================================
    int getSlot(int _iRewiredId)
    {
        // IndexOf gives -1 when the id is in no slot; getSlot(-1) therefore finds the first free
        // slot.
        return System.Array.IndexOf(m_aiRewiredIds, _iRewiredId);
    }
    //====================================================================================================================
    int join(int _iRewiredId)
    {
        // With all four slots taken nothing changes and -1 comes back.
        int iSlot = getSlot(-1);
        if (iSlot != -1)
            take(iSlot, _iRewiredId);
        return iSlot;
    }
    //====================================================================================================================
    void take(int _iSlot, int _iRewiredId)
    {
        m_aiRewiredIds[_iSlot] = _iRewiredId;
        // Remembering the frame lets getInput ignore the slot for the rest of this frame, so the
        // joining press is not also read as an action.
        m_aiJoinFrame[_iSlot] = Time.frameCount;
    }
    //====================================================================================================================
    // The slot's Rewired player, or null when the slot is free, out of range, just joined or input is locked.
    Player getInput(int _iPlayerIndex)
    {
        checkPlayers();
        // Also blocks a slot taken this frame, even when it was slot 0 changing hands.
        if (_iPlayerIndex < 0 || _iPlayerIndex >= MAX_PLAYERS || Time.unscaledTime < m_fLockEndTime || m_aiJoinFrame[_iPlayerIndex] == Time.frameCount)
            return null;
        return GetPlayer(_iPlayerIndex);
    }
    //====================================================================================================================
    public Player GetPlayer(int _iPlayerIndex)
    {
        if (_iPlayerIndex < 0 || _iPlayerIndex >= MAX_PLAYERS || m_aiRewiredIds[_iPlayerIndex] == -1)
            return null;
        // Slot index to Rewired player id: slot 0 holds id 0 until another device takes it.
        return ReInput.players.GetPlayer(m_aiRewiredIds[_iPlayerIndex]);
    }
    //====================================================================================================================
    public bool HasMenuPlayer()
    {
        checkPlayers();
        // Goes through checkPlayers first, so a pad pressed this frame already counts as the menu
        // player.
        return GetPlayer(0) != null;
    }
    //====================================================================================================================
    public bool GetMenuPlayerAction(string _sAction) { return GetAction(0, _sAction); }
    /// <summary>
    /// All menu helpers read slot 0 through the same lock and join-frame filter.
    /// </summary>
    public bool GetMenuPlayerActionDown(string _sAction) { return GetActionDown(0, _sAction); }
    public bool GetMenuPlayerActionUp(string _sAction) { return GetActionUp(0, _sAction); }
    public bool GetMenuPlayerActionRepeating(string _sAction) { return GetActionRepeating(0, _sAction); }
    //====================================================================================================================
    public bool GetAction(int _iPlayerIndex, string _sAction)
    {
        Player oPlayer = getInput(_iPlayerIndex);
        // A filtered-out slot reads as not pressed rather than failing.
        return oPlayer != null && oPlayer.GetButton(_sAction);
    }
    //====================================================================================================================
    public bool GetActionDown(int _iPlayerIndex, string _sAction)
    {
        Player oPlayer = getInput(_iPlayerIndex);
        return oPlayer != null && oPlayer.GetButtonDown(_sAction);
    }
    //====================================================================================================================
    public bool GetActionUp(int _iPlayerIndex, string _sAction)
    {
        Player oPlayer = getInput(_iPlayerIndex);
        return oPlayer != null && oPlayer.GetButtonUp(_sAction);
    }
    //====================================================================================================================
    public bool GetActionRepeating(int _iPlayerIndex, string _sAction)
    {
        Player oPlayer = getInput(_iPlayerIndex);
        return oPlayer != null && oPlayer.GetButtonRepeating(_sAction);
    }
    //====================================================================================================================
    public bool GetActionAnyPlayer(string _sAction)
    {
        // True as soon as any slot holds the action; the loop stops at the first one.
        for (int i = 0; i < MAX_PLAYERS; i++)
            if (GetAction(i, _sAction))
                return true;
        return false;
    }
    //====================================================================================================================
    public bool GetActionDownAnyPlayer(string _sAction)
    {
        for (int i = 0; i < MAX_PLAYERS; i++)
            if (GetActionDown(i, _sAction))
                return true;
        return false;
    }
    //====================================================================================================================
    public Vector2 GetLeftStickV2(int _iPlayerIndex = 0)
    {
        Player oPlayer = getInput(_iPlayerIndex);
        // A filtered-out slot gives a zero stick.
        return oPlayer != null ? new Vector2(oPlayer.GetAxis("left horizontal"), oPlayer.GetAxis("left vertical")) : Vector2.zero;
    }
    //====================================================================================================================
    public Vector2 GetRightStickV2(int _iPlayerIndex = 0)
    {
        Player oPlayer = getInput(_iPlayerIndex);
        return oPlayer != null ? new Vector2(oPlayer.GetAxis("right horizontal"), oPlayer.GetAxis("right vertical")) : Vector2.zero;
    }
    //====================================================================================================================
    // Standard control puts the shot on action2 and the lob on action3; Evolution swaps them.
    public string shot(bool _bStandardOrEvo) { return _bStandardOrEvo ? "action2" : "action3"; }
    /// <summary>
    /// A lob uses whichever of action2 and action3 the shot does not use.
    /// </summary>
    public string lob(bool _bStandardOrEvo) { return _bStandardOrEvo ? "action3" : "action2"; }
    //====================================================================================================================
    public int GetPlayerCount()
    {
        checkPlayers();
        // Counts filled slots, ignoring lock and join frame.
        int iCount = 0;
        for (int i = 0; i < MAX_PLAYERS; i++)
            if (m_aiRewiredIds[i] != -1)
                iCount++;
        return iCount;
    }
    //====================================================================================================================
    public bool IsPlayerJoined(int _iPlayerIndex)
    {
        checkPlayers();
        return GetPlayer(_iPlayerIndex) != null;
    }
    //====================================================================================================================
    public bool IsRewiredIndexJoined(int _iRewiredIndex)
    {
        // Reads the slots as they stand, without running checkPlayers.
        return getSlot(_iRewiredIndex) != -1;
    }
    //====================================================================================================================
    // Joins a Rewired player straight away, as for a scene run on its own; gives its slot (-1 when all are taken).
    public int PlayerJoinsDebug(int _iRewiredIndex)
    {
        int iSlot = getSlot(_iRewiredIndex);
        // A Rewired player already in a slot keeps it, so repeated calls give the same slot
        // instead of taking another.
        return iSlot != -1 ? iSlot : join(_iRewiredIndex);
    }
    //====================================================================================================================
    public void PlayerLeaves(int _iPlayerIndex)
    {
        // Only the Rewired id is cleared; an out-of-range index does nothing.
        if (_iPlayerIndex >= 0 && _iPlayerIndex < MAX_PLAYERS)
            m_aiRewiredIds[_iPlayerIndex] = -1;
    }
    //====================================================================================================================
    public void AllowPlayerJoining(bool _bAllow)
    {
        m_bAllowJoining = _bAllow;
    }
    //====================================================================================================================
    // While required (a match, or players chosen for one), only joined players give input: no other device takes over.
    public void RequirePlayingPlayers(bool _bRequire)
    {
        // Also stops checkPlayers from handing slot 0 to a new device.
        m_bRequirePlaying = _bRequire;
        foreach (Player oPlayer in ReInput.players.GetPlayers())
            oPlayer.isPlaying = !_bRequire || getSlot(oPlayer.id) != -1;
    }
    //====================================================================================================================
    public void LockInputs(float _fSeconds)
    {
        // Counts from now; a new call replaces any earlier lock, even a longer one.
        m_fLockEndTime = Time.unscaledTime + _fSeconds;
    }
}
