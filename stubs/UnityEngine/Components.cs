// A stand-in for the Unity engine, not the engine: the physics, animation, audio
// and rendering components that the game's scripts call. Nothing is drawn or
// heard: each keeps the state that the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    // No gravity and no collision detection: the host delivers contacts
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        float m_angularVelocity;
        public float gravityScale = 1;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// Moves at once here; Unity's MovePosition moves the body during the next physics update.
        /// </summary>
        public void MovePosition(Vector2 target)
        {
            position = target;
        }

        // As a force over one physics step of 0.02 s on a body of mass 1
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * 0.02f;
        }

        public void AddTorque(float torque)
        {
            m_angularVelocity += torque * 0.02f;
        }

        internal void Move(float deltaTime)
        {
            position = position + velocity * deltaTime;
            transform.Rotate(0, 0, m_angularVelocity * deltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public ContactPoint2D[] contacts { get; }
        public Vector2 relativeVelocity { get; }

        public Collision2D(GameObject other, Vector2 point, Vector2 relativeVelocity)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { point = point } };
            this.relativeVelocity = relativeVelocity;
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public float speed = 1;
        public string state;

        public void SetBool(string name, bool value)
        {
            m_bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return m_bools.TryGetValue(name, out bool value) && value;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }

        /// <summary>
        /// Layer and normalizedTime are ignored in this stub, while Unity starts the state at that
        /// time on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(float length)
        {
            this.length = length;
        }
    }

    // Plays on real time: a clip plays for its length
    public class AudioSource : Behaviour
    {
        float m_endTime;

        public AudioClip clip;

        public bool isPlaying
        {
            get { return Host.s_unscaledClock < m_endTime; }
        }

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip != null)
            {
                m_endTime = System.Math.Max(m_endTime, Host.s_unscaledClock + clip.length);
            }
        }

        public void Stop()
        {
            m_endTime = 0;
        }
    }

    public class Shader
    {
        static List<string> s_properties = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!s_properties.Contains(name))
            {
                s_properties.Add(name);
            }
            return s_properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        Dictionary<int, float> m_floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value)
        {
            m_floats[nameID] = value;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        // As Unity's default sprite material, one shared by every renderer
        static Material s_defaultMaterial = new Material();

        public Color color = Color.white;
        public Material sharedMaterial = s_defaultMaterial;
    }

    public class Camera : Behaviour
    {
    }
}
