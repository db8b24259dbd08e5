/*
 * xUnit tests check the state-machine framework: menu screens moving forward and back, return
 * redirects, a saved path replayed on re-entry, timed actions on a state, and event listeners.
 * Each test builds its states with Scenes.add or Scenes.addScreen, then advances TestWorld and
 * asserts on m_bActive, the screens and the timers. xUnit makes a new instance for each test, so
 * the fields set by buildMenu never carry over between tests.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class FrameworkTests
{
    StateMachine m_oMachine;
    MenuScreenState m_oMain, m_oList, m_oDetail;
    State m_oOther;

    // A menu of three screens and a non-menu state, beside the booted menu scene.
    void buildMenu()
    {
        TestWorld.boot();
        // Main is added first and is expected to be the screen shown after the first step.
        m_oMachine = Scenes.add<StateMachine>("TestMenu");
        m_oMain = Scenes.addScreen("Main", m_oMachine);
        m_oList = Scenes.addScreen("List", m_oMachine);
        m_oDetail = Scenes.addScreen("Detail", m_oMachine);
        m_oOther = Scenes.add<State>("Other", m_oMachine.transform);
        TestWorld.step();
    }

    [Fact]
    public void MenuMovesForwardAndBack()
    {
        buildMenu();
        Assert.True(m_oMain.m_screen.activeSelf);

        m_oMain.ChangeState(m_oList);
        TestWorld.step();
        Assert.True(m_oList.m_bActive);
        Assert.True(m_oList.m_screen.activeSelf);
        Assert.False(m_oMain.m_screen.activeSelf);

        m_oList.BackToPreviousState();
        TestWorld.step();
        Assert.True(m_oMain.m_bActive);
        Assert.True(m_oMain.m_screen.activeSelf);
        Assert.False(m_oList.m_screen.activeSelf);
    }

    [Fact]
    public void SetReturnMenuScreenStateRedirectsBack()
    {
        TestWorld.boot();
        m_oMachine = Scenes.add<StateMachine>("TestMenu");
        m_oMain = Scenes.addScreen("Main", m_oMachine);
        m_oList = Scenes.addScreen("List", m_oMachine);
        // List always returns to Main, and Detail returns to its previous screen; going back from
        // Detail, which would plainly reach List, is expected to land on Main with List inactive.
        m_oList.gameObject.AddComponent<SetReturnMenuScreenState>().m_oMenuState = m_oMain;
        m_oDetail = Scenes.addScreen("Detail", m_oMachine);
        m_oDetail.gameObject.AddComponent<SetReturnMenuScreenStateAsPrevious>();
        TestWorld.step();

        m_oMain.ChangeState(m_oList);
        TestWorld.step(2);
        m_oList.ChangeState(m_oDetail);
        TestWorld.step(2);
        m_oDetail.BackToPreviousState();
        TestWorld.step();
        Assert.True(m_oMain.m_bActive);
        Assert.False(m_oList.m_bActive);
    }

    [Fact]
    public void CheckpointPathIsReplayedOnReentry()
    {
        buildMenu();
        // Main restores a path on entry and Detail saves one, so leaving the menu from Detail and
        // re-entering at Main is expected to reopen Detail with Main's screen hidden.
        m_oMain.m_iCheckpointAction = MenuScreenState.CheckpointAction.Restore;
        m_oDetail.m_iCheckpointAction = MenuScreenState.CheckpointAction.Save;
        m_oMain.ChangeState(m_oList);
        m_oList.ChangeState(m_oDetail);
        m_oMachine.changeState(m_oOther);
        TestWorld.step();
        Assert.False(m_oDetail.m_bActive);

        m_oMachine.changeState(m_oMain);
        TestWorld.step();
        Assert.True(m_oDetail.m_bActive);
        Assert.True(m_oDetail.m_screen.activeSelf);
        Assert.False(m_oMain.m_screen.activeSelf);

        m_oDetail.BackToPreviousState();
        // The replayed path keeps its history, so back from Detail reaches List, asserted here
        // without a step.
        Assert.True(m_oList.m_bActive);

        // Forward to Main and forward again to List: the back chain loops, and the path saved stops at it.
        m_oList.ChangeState(m_oMain);
        m_oMain.ChangeState(m_oList);
        m_oList.ChangeState(m_oDetail);
        m_oMachine.changeState(m_oOther);
        m_oMachine.changeState(m_oMain);
        TestWorld.step();
        Assert.True(m_oDetail.m_bActive);
    }

    [Fact]
    public void TimedEventsPlayAtTheirTimeAndTransitionMovesOn()
    {
        TestWorld.boot();
        int iHeard = 0;
        UnityAction oListener = () => iHeard++;
        Singleton<EventManager>.Instance.StartListening("Ping", oListener);

        StateMachine oMachine = Scenes.add<StateMachine>("Machine");
        State oFirst = Scenes.add<State>("First", oMachine.transform);
        TriggerEvent oPing = oFirst.gameObject.AddComponent<TriggerEvent>();
        oPing.m_sEvent = "Ping";
        oPing.m_fTime = 0.5f;
        GameObject oShown = new GameObject("Shown");
        oShown.SetActive(false);
        ActivateObject oShow = oFirst.gameObject.AddComponent<ActivateObject>();
        oShow.m_oObject = oShown;
        oShow.m_fTime = 0.2f;
        // Particles spawned where the state is, turned as it is, when no object is named.
        GameObject oSparks = new GameObject("Sparks");
        // The template is disabled and inactive, so it does nothing itself; its spawned copy is
        // expected to be enabled and turned 90 degrees about y, like its owner.
        oSparks.AddComponent<ParticlesTimer>().enabled = false;
        oSparks.SetActive(false);
        oFirst.transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
        SpawnParticles oSpawn = oFirst.gameObject.AddComponent<SpawnParticles>();
        oSpawn.m_oParticles = oSparks;
        oSpawn.m_bAllignWithOwner = true;
        State oSecond = Scenes.add<State>("Second", oMachine.transform);
        StateTransition oTransition = oFirst.gameObject.AddComponent<StateTransition>();
        oTransition.m_fTime = 1.0f;
        oTransition.m_oTargetState = oSecond;

        // 12 steps of 0.02 make 0.24 s: past the 0.2 activation but before the 0.5 ping, and the
        // state's timer reads 0.24; 14 more reach 0.52, so the ping is heard once before the 1.0
        // transition.
        TestWorld.step(12, 0.02f);
        Assert.True(oShown.activeSelf);
        // Unity names an instantiated copy after its source with (Clone) appended, which is how
        // the spawned particles are found.
        GameObject oSpawned = GameObject.Find("Sparks(Clone)");
        Assert.Equal(90.0f, oSpawned.transform.eulerAngles.y, 3);
        Assert.True(oSpawned.GetComponent<ParticlesTimer>().enabled);
        Assert.Equal(0, iHeard);
        Assert.Equal(0.24f, oFirst.m_fTimer, 3);
        TestWorld.step(14, 0.02f);
        Assert.Equal(1, iHeard);
        Assert.True(oFirst.m_bActive);
        // 30 more steps reach 1.12, past the transition: Second is active with a timer that
        // started over on entry, at most 0.12, and the ping is not heard again.
        TestWorld.step(30, 0.02f);
        Assert.True(oSecond.m_bActive);
        Assert.False(oFirst.m_bActive);
        Assert.Equal(1, iHeard);
        Assert.True(oSecond.m_fTimer < 0.2f);
        Singleton<EventManager>.Instance.StopListening("Ping", oListener);
    }

    [Fact]
    public void ListenerStopsHearingAfterStopListening()
    {
        // This test needs no scene: it only resets the engine loop.
        EngineLoop.Reset();
        int iHeard = 0;
        UnityAction oListener = null;
        // The listener is first declared as null so the lambda can name itself, and it unregisters
        // during its own call; the second trigger is then not heard, and the trigger for an event
        // with no listeners changes nothing.
        oListener = () => { iHeard++; Singleton<EventManager>.Instance.StopListening("Once", oListener); };
        Singleton<EventManager>.Instance.StartListening("Once", oListener);
        Singleton<EventManager>.Instance.TriggerEvent("Once");
        Singleton<EventManager>.Instance.TriggerEvent("Once");
        Singleton<EventManager>.Instance.TriggerEvent("Unknown");
        Assert.Equal(1, iHeard);
    }
}
