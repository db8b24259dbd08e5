using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the root of the persistent managers and keeps them across scene loads. At the first start
/// it loads the saves and sets the game up; then it loads scenes, fading to black and back.
/// </summary>
public class LoadingManager : StateMachineSingleton<LoadingManager>
{
    public Image m_oFadeImage;
    public float m_fFadeTime = 0.3f;

    // 0 clear, 1 black.
    float m_fFade = 0.0f;
    string m_sSceneToLoad = null;
    bool m_bFadeOut = true;
    bool m_bFadeIn = true;
    bool m_bLoadDone = false;
    int m_iLoadFrame = -1;

    //====================================================================================================================
    public override void Awake()
    {
        base.Awake();
        if (!gameObject.activeSelf)
            return;

        DontDestroyOnLoad(gameObject);
        startLoading();
    }
    //====================================================================================================================
    // The first start, before the scene's other objects wake; updateLoading finishes the set-up once the saves are in.
    void startLoading()
    {
        // The avatar catalogue first: the scene's avatars and editor read it when they wake.
        SceneSingleton<AvatarResources>.Instance.Initialize();
        SceneSingleton<DataManager>.Instance.Load();
        SceneSingleton<AvatarManager>.Instance.Load();
        SceneSingleton<TournamentManager>.Instance.Load();
        SceneSingleton<DataManager>.Instance.InitializeResolutions();
    }
    //====================================================================================================================
    void updateLoading()
    {
        // The tournaments are in once the game's list is made.
        if (!SceneSingleton<DataManager>.Instance.IsLoadDone() || !SceneSingleton<AvatarManager>.Instance.IsLoadDone()
            || SceneSingleton<TournamentManager>.Instance.getTournamentList(true) == null || !SceneSingleton<SoccerTeamManager>.Instance.IsLoadDone())
            return;

        SceneSingleton<DataManager>.Instance.InitializeVolumes();
        // Written back at once, so the first start's defaults are on disk.
        SceneSingleton<DataManager>.Instance.SaveGame();
        m_bLoadDone = true;
    }
    //====================================================================================================================
    // True once the saves are read and the game is set up.
    public bool isLoadDone()
    {
        return m_bLoadDone;
    }
    //====================================================================================================================
    // _bNow loads at once (at the end of this frame) instead of on the next tick.
    public void LoadScene(string _sScene, bool _bFadeOut = true, bool _bFadeIn = true, bool _bNow = false)
    {
        // The scene that this frame's load replaces runs to the frame's end; what it asks for then is dropped.
        if (Time.frameCount == m_iLoadFrame)
            return;
        m_sSceneToLoad = _sScene;
        m_bFadeOut = _bFadeOut;
        m_bFadeIn = _bFadeIn;

        if (_bNow)
            loadNow();
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();

        if (!m_bLoadDone)
            updateLoading();

        float fStep = m_fFadeTime > 0.0f ? Time.unscaledDeltaTime / m_fFadeTime : 1.0f;
        if (m_sSceneToLoad != null)
        {
            if (m_bFadeOut)
                setFade(m_fFade + fStep);
            if (!m_bFadeOut || m_fFade >= 1.0f)
                loadNow();
        }
        else if (m_fFade > 0.0f)
        {
            setFade(m_fFade - fStep);
        }
    }
    //====================================================================================================================
    void loadNow()
    {
        string sScene = m_sSceneToLoad;
        m_sSceneToLoad = null;
        m_iLoadFrame = Time.frameCount;
        setFade(m_bFadeIn ? 1.0f : 0.0f);
        SceneManager.LoadScene(sScene);
    }
    //====================================================================================================================
    void setFade(float _fFade)
    {
        m_fFade = Mathf.Clamp01(_fFade);
        if (m_oFadeImage != null)
        {
            Color oColor = m_oFadeImage.color;
            oColor.a = m_fFade;
            m_oFadeImage.color = oColor;
            m_oFadeImage.enabled = m_fFade > 0.0f;
        }
    }
}
