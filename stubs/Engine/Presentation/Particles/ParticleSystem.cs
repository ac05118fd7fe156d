// Stand-in for UnityEngine.ParticleSystem (engine particles): keeps its settings and play state; draws nothing.
// While playing it counts as emitting for its duration (for ever when looping); emitted particles, real (Emit) or
// implied by emission, live startLifetime seconds. IsAlive is true while it emits or any particle lives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only a constant. Unity's MinMaxCurve can also be a curve or a random value between
        /// two constants or two curves, and this stub has none of those modes.
        /// </summary>
        public struct MinMaxCurve
        {
            private float constantValue;

            public MinMaxCurve(float constant)
            {
                constantValue = constant;
            }

            public float constant
            {
                get => constantValue;
                set => constantValue = value;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // A view on the system, as in the engine: setting a member writes through to the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get => system.systemDuration;
                set => system.systemDuration = value;
            }

            public bool loop
            {
                get => system.systemLoop;
                set => system.systemLoop = value;
            }

            public bool playOnAwake
            {
                get => system.systemPlayOnAwake;
                set => system.systemPlayOnAwake = value;
            }

            public MinMaxCurve startLifetime
            {
                get => system.systemStartLifetime;
                set => system.systemStartLifetime = value;
            }

            public MinMaxCurve startSize
            {
                get => system.systemStartSize;
                set => system.systemStartSize = value;
            }
        }

        private float systemDuration = 5f;
        private bool systemLoop = true;
        private bool systemPlayOnAwake = true;
        private MinMaxCurve systemStartLifetime = 5f;
        private MinMaxCurve systemStartSize = 1f;
        private Color systemStartColor = Color.white;
        private bool emissionEnabled = true;

        [NonSerialized] private bool playing;
        [NonSerialized] private bool emitting;
        [NonSerialized] private float playStart;
        [NonSerialized] private float impliedParticlesUntil;
        [NonSerialized] private List<float> particleDeaths = new List<float>();

        public MainModule main => new MainModule(this);

        // The old shortcut for main.startColor.
        public Color startColor
        {
            get => systemStartColor;
            set => systemStartColor = value;
        }

        // The old shortcut for emission.enabled.
        public bool enableEmission
        {
            get => emissionEnabled;
            set => emissionEnabled = value;
        }

        public bool isPlaying => playing;

        public bool isStopped => !playing;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.PlaySelf();
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.StopSelf();
            }
        }

        public bool IsAlive() => IsAlive(true);

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.IsAliveSelf())
                {
                    return true;
                }
            }
            return false;
        }

        public void Emit(int count)
        {
            float death = Time.time + systemStartLifetime.constant;
            for (int i = 0; i < count; i++)
            {
                Deaths.Add(death);
            }
        }

        // The particles given by Emit that still live, for the host and tests to read.
        internal int EmittedAlive
        {
            get
            {
                RemoveDead();
                return Deaths.Count;
            }
        }

        private List<float> Deaths => particleDeaths ??= new List<float>();

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        private void PlaySelf()
        {
            if (playing)
            {
                return;
            }
            playing = true;
            emitting = true;
            playStart = Time.time;
        }

        private void StopSelf()
        {
            EndEmission(Time.time);
            playing = false;
        }

        /// <summary>
        /// Unity spawns real particles at the emission rate; this stub instead assumes one particle
        /// emitted at endTime that lives the start lifetime. For example, stopping at time 10 with
        /// a lifetime of 5 sets impliedParticlesUntil to 15, and IsAlive stays true until then.
        /// </summary>
        private void EndEmission(float endTime)
        {
            if (emitting && emissionEnabled)
            {
                impliedParticlesUntil = Mathf.Max(impliedParticlesUntil, endTime + systemStartLifetime.constant);
            }
            emitting = false;
        }

        private void RemoveDead()
        {
            float now = Time.time;
            Deaths.RemoveAll(death => death <= now);
        }

        private bool IsAliveSelf()
        {
            RemoveDead();
            return emitting || Time.time < impliedParticlesUntil || Deaths.Count > 0;
        }

        internal override void EngineUpdate()
        {
            // A non-looping system stops emitting at playStart plus duration, not at the time of
            // the frame that notices. For example, playing at 2 with a duration of 5 and a
            // lifetime of 5 gives implied particles until 12.
            if (emitting && !systemLoop && Time.time - playStart >= systemDuration)
            {
                EndEmission(playStart + systemDuration);
            }
            if (playing && !IsAliveSelf())
            {
                playing = false;
            }
        }

        internal override void EngineOnEnable()
        {
            if (systemPlayOnAwake)
            {
                PlaySelf();
            }
        }

        // Deactivating the object stops the system and clears its particles, as in the engine.
        internal override void EngineOnDisable()
        {
            playing = false;
            emitting = false;
            impliedParticlesUntil = 0f;
            Deaths.Clear();
        }
    }
}
