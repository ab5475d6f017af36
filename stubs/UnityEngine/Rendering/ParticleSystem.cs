// Stand-in for Unity's UnityEngine.ParticleSystem: a holder of its playing state and module settings; no particles are simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		internal Color m_StartColor = Color.white;
		internal float m_Duration = 5f;
		internal float m_SimulationSpeed = 1f;
		internal MinMaxCurve m_Rate = new MinMaxCurve(10f);

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
		// Alive while playing: no particle outlives its system here.
		public bool IsAlive() { return isPlaying; }

		public int maxParticles { get; set; } = 1000;
		// No particles are simulated, so there are none to read back or write.
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		// The older, direct form of main.startColor.
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		// The modules are views on their system: setting a property on a copy sets it on the system.
		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }

			public MinMaxGradient startColor { get { return new MinMaxGradient(ps.m_StartColor); } set { ps.m_StartColor = value.color; } }
			public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
			public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

			public MinMaxCurve rateOverTime { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
			// The older name of rateOverTime.
			public MinMaxCurve rate { get { return ps.m_Rate; } set { ps.m_Rate = value; } }
		}

		public struct MinMaxCurve
		{
			float m_ConstantMin;
			float m_ConstantMax;

			public MinMaxCurve(float constant) { m_ConstantMin = constant; m_ConstantMax = constant; }

			public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			Color m_Color;

			public MinMaxGradient(Color color) { m_Color = color; }

			public Color color { get { return m_Color; } set { m_Color = value; } }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}
}
