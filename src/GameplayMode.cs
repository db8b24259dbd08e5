/*
 * Base MonoBehaviour for gameplay modes. Each hook is an empty virtual method that subclasses
 * override: initialization, per-frame update, ball contacts, and match start and end.
 */
using UnityEngine;


public class GameplayMode : MonoBehaviour {
    public eGameplayMode m_iMode;

    virtual public void initialize() {
    }

    virtual public void update() {
    }

    virtual public void ballTouchedSurface(BallEntity _oBall) {

    }

    virtual public void ballTouchedNet(BallEntity _oBall) {

    }

    virtual public void ballTouched(BallEntity _oBall, int layer) {

    }

    virtual public void startMatch() {

    }

    virtual public void endMatch() {

    }

}
