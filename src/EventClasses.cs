/*
 * HOCPrimitive<T> holds a value either in its own field or in a HOCPrimitiveContainer component,
 * found from a direct reference or by object name on the first get or setManually. Behaviour
 * subclasses read and write these values on every update. Each TimedEvent subclass does one action
 * in play after base.play(). PauseAllAnimators keeps the animators it disables in a static list,
 * which UnpauseAnimators later hands back to be re-enabled, so a pause has to play before its
 * unpause.
 */
using UnityEngine;

[System.Serializable]
/// <summary>
/// This is a class that uses a container or direct link to a variable.
/// </summary>
public class HOCPrimitive<T>
{
    // variables

    public ePrimitiveReferenceType m_iReference;
    /// <summary>
    /// Used only in Container mode, where initialize casts it to HOCPrimitiveContainer&lt;T&gt;; a
    /// null reference casts to null and is logged as an error.
    /// </summary>
    public Component m_oContainerGeneric = null;
    public HOCPrimitiveContainer<T> m_oContainer = null;
    /// <summary>
    /// Used only in ContainerName mode, where GameObject.Find looks it up once on first access.
    /// </summary>
    public string m_sContainerName = null;
    public T m_oValue = default(T);

    /// <summary>
    /// Set by the first get, setManually or initialize call; once it is true, initialize does not
    /// run again, so the container lookup happens only once.
    /// </summary>
    private bool m_bInitialized = false;

    // methods

    // this method sets a value manually, and automatically initializes it.
    public void setManually(T _o)
    {
        // Direct mode writes the local field; both container modes write through the container, so
        // every HOCPrimitive sharing that container sees the new value.
        switch (m_iReference)
        {
            case ePrimitiveReferenceType.Direct:
                {
                    m_bInitialized = true;
                    m_oValue = _o;
                    break;
                }

            case ePrimitiveReferenceType.ContainerName:
            case ePrimitiveReferenceType.Container:
            {
                // The container must be resolved before m_oContainer is dereferenced below.
                if (!m_bInitialized)
                    initialize();

                m_oContainer.m_oValue = _o;
                break;
            }
        }

        m_bInitialized = true;
    }

    public T get()
    {
        switch (m_iReference)
        {
            case ePrimitiveReferenceType.Direct:
                m_bInitialized = true;
                return m_oValue;

            case ePrimitiveReferenceType.ContainerName:
            case ePrimitiveReferenceType.Container:
            {
                if (!m_bInitialized)
                    initialize();

                return m_oContainer.m_oValue;
            }
        }

        // Reached only for enum values the switch does not list.
        return m_oValue;
    }

    public virtual void initialize()
    {
        switch (m_iReference)
        {
            case ePrimitiveReferenceType.Container:
                {
                    m_oContainer = (HOCPrimitiveContainer<T>)m_oContainerGeneric;
                    if (m_oContainer == null)
                        Debug.LogError("HOCPrimitive with a container reference doesn't reference anything!");
                    break;
                }

            case ePrimitiveReferenceType.ContainerName:
                {
                    // GameObject.Find matches active objects by name; if none is found, or it has
                    // no container of type T, m_oContainer stays null and nothing is logged.
                    GameObject _o = GameObject.Find(m_sContainerName);
                    if (_o != null)
                    {
                        m_oContainer = _o.GetComponent<HOCPrimitiveContainer<T>>();
                        if (m_oContainer != null)
                            m_oValue = m_oContainer.m_oValue;
                    }
                    break;
                }

            case ePrimitiveReferenceType.Direct:
                break;
        }

        m_bInitialized = true;
    }
}

public class CopyTransform : Behavior
{
    // variables

    public HOCTransform m_oTarget = null;
    public HOCTransform m_oOrigin = null;

    // methods
    public override void update()
    {
        base.update();

        // Copies world position and rotation every frame and leaves scale untouched.
        m_oTarget.get().position = m_oOrigin.get().position;
        m_oTarget.get().rotation = m_oOrigin.get().rotation;
    }
}

public class MoveTransformWithVector2 : Behavior
{
    // variables

    public HOCTransform m_oTarget = null;
    public HOCPrimitive<Vector2> m_vAmount = null;
    public HOCPrimitive<float> m_fSpeed = null;

    // methods
    public override void update()
    {
        base.update();

        // The converted vector is scaled by speed and frame time, so the speed is per second: a
        // speed of 2 with a frame time of 0.5 scales it by 1.
        m_oTarget.get().position += UnityUtils.toVector3xz(m_vAmount.get()) * m_fSpeed.get() * Time.deltaTime;
    }
}


public class UpdateCounter : Behavior
{
    // variables
    public HOCPrimitive<float> m_fCounter = null;

    public override void activate()
    {
        base.activate();

        // Resets to zero on activation, so the counter holds the seconds since activation once
        // update adds Time.deltaTime.
        m_fCounter.setManually(0);
    }

    public override void update()
    {
        base.update();

        m_fCounter.setManually(m_fCounter.get() + Time.deltaTime);
    }
}

[System.Serializable]
public class ActivateObject : TimedEvent
{
    // variables

    public GameObject m_oObject = null;
    public bool m_bActive = true;

    // basic virtual methods


    public override void play()
    {
        base.play();

        // set activeness
        m_oObject.SetActive(m_bActive);
    }
}

public class AttachToTransform : TimedEvent
{
    // variables

    public HOCTransform m_oTarget = null;
    public HOCTransform m_oParent = null;

    public override void play()
    {

        base.play();


        // The Transform.parent setter keeps the target's world position and rotation.
        m_oTarget.get().parent = m_oParent.get();
    }
}

public class ChangeTransitionTarget : TimedEvent
{
    // variables
    public StateTransition m_oTransition = null;

    public State m_oTarget = null;

    public override void play()
    {
        base.play();

        // Redirects which state this transition leads to for any later firing.
        m_oTransition.m_oTargetState = m_oTarget;
    }
}

[System.Serializable]
public class PauseAllAnimators : TimedEvent
{
    // variables
    public static System.Collections.Generic.List<Animator> m_aoAnimators = null;

    public override void play()
    {
        base.play();

        // The returned list is kept so UnpauseAnimators can re-enable exactly these animators.
        m_aoAnimators = UnityUtils.disableAllBehaviours<Animator>();
    }
}


public class PlayEvents : TimedEvent
{
    // variables
    public Transform m_oT = null;
    public bool m_bIncludeChildren;

    public override void play()
    {
        base.play();

        HOCUtils.playEvents(m_oT, m_bIncludeChildren);
    }

}

[System.Serializable]
public class RestartLevel : TimedEvent
{
    public override void play()
    {
        base.play();

        // Reloads the current scene by its name through the LoadingManager.
        StateMachineSingleton<LoadingManager>.Instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}

[System.Serializable]
public class SetParticlesEmission : TimedEvent
{
    public bool m_bOverTimeOrDistance;
    public ParticleSystem m_oParticles = null;

    private ParticleSystem.EmissionModule oEmissionModule;

    public float m_fNumber = 0;

    public override void initialize()
    {
        base.initialize();

        // EmissionModule is a handle onto the live particle system, so play's property writes take
        // effect; initialize must run before play.
        oEmissionModule = m_oParticles.emission;
    }

    public override void play()
    {
        base.play();
        // True sets the rate per second, false sets the rate per unit of distance travelled.
        if (m_bOverTimeOrDistance)
            oEmissionModule.rateOverTime = m_fNumber;
        else
            oEmissionModule.rateOverDistance = m_fNumber;
    }
}

[System.Serializable]
public class SpawnParticles : TimedEvent
{
    // variables
    public GameObject m_oParticles = null;
    public Transform m_oObject = null;

    [Tooltip("optional transform to parent the particles")]
    public Transform m_oParent = null;

    public bool m_bAllignWithOwner = false;
    public bool m_bApplyScaleFromOwner = false;

    public override void play()
    {
        base.play();

        // find position (and rotation and scale) from the object, else from the owner state
        Transform _oOwner = m_oObject != null ? m_oObject : this.m_oState.transform;
        Vector3 _vPos = _oOwner.position;

        // The clone is parented after creation, and its position is assigned afterwards, so it
        // always starts at the owner's world position.
        GameObject _oClone = UnityUtils.clone(m_oParticles, null, true);

        if (m_oParent)
        {
            _oClone.transform.parent = m_oParent;
        }

        _oClone.transform.position = _vPos;
        if (m_bAllignWithOwner == true)
        {
            _oClone.transform.rotation = _oOwner.rotation;
        }

        if (m_bApplyScaleFromOwner == true)
        {
            _oClone.transform.localScale = _oOwner.localScale;
        }

        // If the prefab has a ParticlesTimer, it is enabled and initialized so that it starts
        // timing this clone.
        ParticlesTimer _oTimer = _oClone.GetComponent<ParticlesTimer>();
        if (_oTimer != null)
        {
            _oTimer.enabled = true;
            _oTimer.initialize();
        }
    }
}

// Trigger an event
[System.Serializable]
public class TriggerEvent : TimedEvent
{
    public string m_sEvent;

    public override void play()
    {
        base.play();

        // message
        Singleton<EventManager>.Instance.TriggerEvent(m_sEvent);
    }
}

[System.Serializable]
public class UnpauseAnimators : TimedEvent
{
    public override void play()
    {
        base.play();

        // Passes by reference the static list filled by PauseAllAnimators; it stays null if no
        // pause has played.
        UnityUtils.enableBehaviours<Animator>(ref PauseAllAnimators.m_aoAnimators);
    }
}
