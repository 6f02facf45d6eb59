// Stand-in for Unity's built-in components: Camera, SpriteRenderer, physics bodies and colliders (no
// simulation: they keep their values), CanvasGroup and AudioSource (no sound: it keeps its state).
using System;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main {
            get {
                foreach (Component c in Engine.LiveComponents())
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.tag == "MainCamera") return cam;
                return null;
            }
        }

        /// <summary>Orthographic projection from orthographicSize, rect and the Screen size; rotation is not applied.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            float vx = (p.x - rect.x * Screen.width) / w, vy = (p.y - rect.y * Screen.height) / h;
            Vector3 pos = transform.position;
            return new Vector3(pos.x + (vx * 2 - 1) * orthographicSize * w / h, pos.y + (vy * 2 - 1) * orthographicSize, pos.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)));
    }

    public class Renderer : Component {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer {
        public Color color = Color.white;
        public bool flipX;
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;
        public bool simulated = true;
        public float gravityScale = 1f;
        public float mass = 1f;
        /// <summary>
        /// Velocity changes at once by force times fixedDeltaTime over mass, and nothing moves the
        /// body; in Unity the force is applied in the next physics step, and there is also a
        /// ForceMode2D overload.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
        public void WakeUp() { }
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool useGravity = true;
        public float mass = 1f;
        public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);
    }

    public class Collider2D : Behaviour { }

    /// <summary>A contact as the physics engine reports it; a test builds one to play a collision.</summary>
    public class Collision2D {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
    }

    public class CanvasGroup : Behaviour {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool isPlaying { get; private set; }
        bool paused;
        [NonSerialized] internal AudioClip lastOneShot;

        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() {
            if (!isPlaying) return;
            isPlaying = false;
            paused = true;
        }
        public void UnPause() {
            if (!paused) return;
            isPlaying = true;
            paused = false;
        }
        /// <summary>
        /// volumeScale is ignored and nothing plays: only the clip is kept for tests to read,
        /// unlike Unity, which plays the clip at volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }
}
