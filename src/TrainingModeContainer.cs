/*
 * Holds a single training mode value set in the inspector and has no behavior of its own.
 */
using UnityEngine;

public class TrainingModeContainer : MonoBehaviour
{
    public TrainingModeEnum m_trainingMode;
}
