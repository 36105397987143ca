// Stand-in for Unity's Camera, AudioSource, Collider, Rigidbody, ForceMode and ParticleSystem (UnityEngine):
// state only; nothing renders, sounds or moves by physics. AudioSource keeps the last clip played and its volume.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        // The last clip any source played (Play: the source's volume; PlayOneShot: the volume given).
        public static AudioClip LastClip { get; set; }
        public static float LastVolume { get; set; }

        public void Play() => Played(clip, volume);
        public void PlayOneShot(AudioClip clip) => Played(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) => Played(clip, volumeScale);

        private static void Played(AudioClip clip, float volume)
        {
            LastClip = clip;
            LastVolume = volume;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public Bounds bounds => new Bounds { center = transform.position };
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
