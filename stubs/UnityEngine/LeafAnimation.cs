// Stand-in for the Unity engine: Animator and ParticleSystem, which only remember what they are told
// (parameters, the state played, playing or not, the module values the game sets). Leaves out
// animation clips, state machines, particles and every module the game does not touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // The bools and triggers that are set (Unity's GetBool reads both); a list, so Instantiate copies it.
        private List<string> setBools = new List<string>();
        private string stateName;
        private float stateTime;

        public bool GetBool(string name) => setBools.Contains(name);
        public void SetTrigger(string name) => SetBool(name, true);

        public void SetBool(string name, bool value)
        {
            setBools.Remove(name);
            if (value)
            {
                setBools.Add(name);
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            this.stateName = stateName;
            stateTime = normalizedTime;
        }
    }

    public sealed class ParticleSystem : Component
    {
        private bool playing;
        private Vector3 shapePosition;
        private float speedModifier = 1f;

        public bool isPlaying => playing;
        public ShapeModule shape => new ShapeModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                ps.playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                ps.playing = false;
            }
        }

        // The modules are views on their particle system: setting a value through a copy changes the system.
        public struct ShapeModule
        {
            private readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public Vector3 position
            {
                get { return ps.shapePosition; }
                set { ps.shapePosition = value; }
            }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem ps;

            internal VelocityOverLifetimeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            // A MinMaxCurve in Unity; a constant here.
            public float speedModifier
            {
                get { return ps.speedModifier; }
                set { ps.speedModifier = value; }
            }
        }
    }
}
