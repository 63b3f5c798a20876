// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): keeps its play state only; no particles.
using System;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	public class ParticleSystem : Component
	{
		private float m_SimulationSpeed = 1f;

		public ParticleSystem() { }

		public bool isPlaying { get; private set; }

		public MainModule main { get { return new MainModule(this); } }

		public struct MainModule
		{
			private readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
		}

		private ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.isPlaying = true;
			}
		}

		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		/// <summary>
		/// The stop behaviour is ignored, while Unity's StopEmittingAndClear also removes live
		/// particles, which this stub never has.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.isPlaying = false;
			}
		}
	}
}
