/// <summary>
/// An option picked at random by weight; ProbabilityThingHelper turns the weights into
/// probabilities that add up to 1.
/// </summary>
[System.Serializable]
public class ProbabilityThing
{
    public float m_fWeight = 1.0f;
    public float m_fProbability = 0.0f;
}
