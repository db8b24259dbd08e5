// Stand-in for Unity's ParticleSystem: keeps its settings and whether it plays; no particles move.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // A view on its system, as in Unity: a copy of the struct still writes through.
        public struct EmissionModule
        {
            internal ParticleSystem m_oSystem;
            public bool enabled { get => m_oSystem.m_bEmissionEnabled; set => m_oSystem.m_bEmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => m_oSystem.m_oRateOverTime; set => m_oSystem.m_oRateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => m_oSystem.m_oRateOverDistance; set => m_oSystem.m_oRateOverDistance = value; }
        }

        [SerializeField] bool m_bEmissionEnabled = true;
        [SerializeField] MinMaxCurve m_oRateOverTime = 10f;
        [SerializeField] MinMaxCurve m_oRateOverDistance;
        bool m_bPlaying;

        public EmissionModule emission => new EmissionModule { m_oSystem = this };
        public bool isPlaying => m_bPlaying;

        public void Play() => m_bPlaying = true;
        public void Stop() => m_bPlaying = false;
    }
}
