// Stand-in for Unity's animation, audio, camera and sprite types (not Unity itself): nothing is
// drawn or heard; clips are the method calls that Host.OnAnimation binds to an Animator parameter.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal class ClipEvent
        {
            public float time;
            public string method;
            public object argument;
        }
        internal Dictionary<string, List<ClipEvent>> clips = new Dictionary<string, List<ClipEvent>>();
        // Clips playing: parameter -> (time into the clip, index of the next event).
        Dictionary<string, (double time, int next)> playing = new Dictionary<string, (double, int)>();
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public float speed = 1;

        public void SetTrigger(string name) => SetBool(name, true);
        /// <summary>Clears the parameter and ends its clip if it is playing.</summary>
        public void ResetTrigger(string name)
        {
            parameters[name] = false;
            playing.Remove(name);
        }
        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            if (value) Play(name);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;

        internal void Play(string parameter)
        {
            if (clips.ContainsKey(parameter) && !playing.ContainsKey(parameter)) playing[parameter] = (0, 0);
        }

        // Sends the events that are due and moves each playing clip on by one frame.
        internal void Advance()
        {
            foreach (var parameter in playing.Keys.ToList())
            {
                if (!playing.TryGetValue(parameter, out var at)) continue;
                var clip = clips[parameter];
                var (time, next) = at;
                bool Playing() => playing.TryGetValue(parameter, out var state) && state == (time, next);
                while (next < clip.Count && clip[next].time <= time + 1e-6 && !gameObject.destroyed)
                {
                    playing[parameter] = (time, ++next);
                    Host.Send(gameObject, clip[next - 1].method, clip[next - 1].argument);
                    if (!Playing()) break; // the event ended or restarted the clip
                }
                if (!Playing()) continue;
                if (next >= clip.Count) playing.Remove(parameter);
                else playing[parameter] = (time + Host.FrameTime * speed, next);
            }
        }

        internal override void OnCloned()
        {
            clips = clips.ToDictionary(c => c.Key, c => c.Value);
            playing = new Dictionary<string, (double, int)>();
            parameters = new Dictionary<string, bool>();
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Material : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Host.Find<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled);
        public Vector3 WorldToScreenPoint(Vector3 position) => position - transform.position;
    }
}
