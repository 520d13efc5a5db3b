// Plain stand-in for the Unity engine's API (Unity cannot be had here): animator parameters,
// sound, particles and cameras. Nothing is drawn or heard: a clip or an effect is "playing" for
// its length. What animation assets would do the host sets up on the Animator: AddEvent (a
// method called some seconds after a trigger, as an AnimationEvent) and AddRootMotion (a float
// parameter that moves the body by a local velocity).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly List<(int trigger, float delay, string method)> m_Events = new List<(int, float, string)>();
        readonly List<(int parameter, Vector3 velocity)> m_RootMotion = new List<(int, Vector3)>();
        readonly List<(float due, string method)> m_Pending = new List<(float, string)>();

        // The same number for the same name in every run.
        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name) hash = unchecked(hash * 31 + c);
            return hash;
        }

        public void SetFloat(int id, float value) => m_Floats[id] = value;
        public float GetFloat(int id) => m_Floats.GetValueOrDefault(id);
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(int id) => m_Bools.GetValueOrDefault(id);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            foreach ((int trigger, float delay, string method) in m_Events.Where(e => e.trigger == id))
            {
                m_Pending.Add((Time.time + delay, method));
            }
        }

        public void AddEvent(string trigger, float delay, string method) => m_Events.Add((StringToHash(trigger), delay, method));
        public void AddRootMotion(string parameter, Vector3 localVelocity) => m_RootMotion.Add((StringToHash(parameter), localVelocity));

        internal override void Tick(float deltaTime)
        {
            foreach ((float due, string method) in m_Pending.Where(p => Time.time >= p.due - 1e-5f).ToArray())
            {
                m_Pending.Remove((due, method));
                gameObject.SendMessage(method);
            }
            Vector3 velocity = Vector3.zero;
            foreach ((int parameter, Vector3 local) in m_RootMotion) velocity += GetFloat(parameter) * local;
            if (velocity == Vector3.zero) return;
            Vector3 motion = transform.rotation * velocity * deltaTime;
            CharacterController controller = GetComponent<CharacterController>();
            if (controller) controller.Move(motion);
            else transform.position += motion;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        float m_PlayingUntil = -1;
        public AudioClip clip;
        public float pitch = 1;

        public bool isPlaying => Time.time < m_PlayingUntil;
        public void Play() => m_PlayingUntil = clip ? Time.time + clip.length : -1;
        public void Stop() => m_PlayingUntil = -1;
        public void PlayOneShot(AudioClip clip) => m_PlayingUntil = Math.Max(m_PlayingUntil, Time.time + clip.length);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration;
        }

        float m_PlayingUntil = -1;
        public MainModule main = new MainModule { duration = 5 };

        public bool isPlaying => Time.time < m_PlayingUntil;
        public void Play() => m_PlayingUntil = Time.time + main.duration;
        public void Stop() => m_PlayingUntil = -1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;

        public static Camera main =>
            Engine.Live().Where(g => g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }
}
