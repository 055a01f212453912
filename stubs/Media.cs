// Stand-in for the game engine's audio, animation, physics and drawing: AudioClip (a blank placeholder,
// 1 s long), AudioSource (play and stop are printed), Animator (normalizedTime grows by 1 a second), and
// Rigidbody, SpringJoint, Rigidbody2D, ParticleSystem, Renderer, Gizmos, which only hold their values.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 1.0f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1.0f;
        public bool loop;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Start;

        public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.time < m_Start + clip.length); } }

        public void Play()
        {
            m_Playing = true;
            m_Start = Time.time;
            Engine.Log(string.Format("sound: play {0} volume {1}", clip == null ? "-" : clip.name, volume));
        }

        public void Stop()
        {
            if (isPlaying) Engine.Log("sound: stop " + clip.name);
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip shot, float volumeScale)
        {
            if (shot != null) Engine.Log(string.Format("sound: one-shot {0} volume {1}", shot.name, volume * volumeScale));
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] float m_Start = float.NaN;
        public string state { get; private set; } = "";

        public void Play(string stateName, int layer = -1, float normalizedTime = 0.0f)
        {
            state = stateName;
            m_Start = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (float.IsNaN(m_Start)) m_Start = Time.time;
            return new AnimatorStateInfo { normalizedTime = Time.time - m_Start };
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 position;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        /// <summary>
        /// The force is added straight to velocity here, with mass, mode and the point ignored and
        /// no spin from an off-center point, while Unity scales the change by mode and mass and
        /// turns an off-center force into torque.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 pos, ForceMode mode) { velocity = velocity + force; }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity = angularVelocity + torque; }
    }

    public class SpringJoint : Component
    {
        public float spring;
        public float damper;
        public Vector3 anchor;
        public bool autoConfigureConnectedAnchor;
        public Rigidbody connectedBody;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public void Stop() { }
    }

    public class Renderer : Component
    {
        public Vector3 size = Vector3.one;
        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
