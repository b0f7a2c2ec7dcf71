// Stand-in for Unity's built-in scene components (Animation, ParticleSystem, renderers, 2D colliders)
// for running the game's scripts on .NET. Nothing is drawn or simulated; an Animation's clip only
// sends its events.
using System.Collections.Generic;

namespace UnityEngine
{
    /// A clip with no curves: its events, kept in time order; it lasts until its last event.
    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Insert(events.FindLastIndex(e => e.time <= evt.time) + 1, evt);
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    /// Play() only marks it playing. Play(name) runs that clip over the frames (UnityHost ticks it) and
    /// sends each event to this object by its function name when the clip's time reaches it; a clip
    /// already playing is not rewound.
    public sealed class Animation : Behaviour
    {
        internal static readonly List<Animation> running = new List<Animation>();
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        private AnimationClip clip;
        private float time;
        private int sent;

        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation)
        {
            if (!clips.TryGetValue(animation, out AnimationClip next)) return false;
            if (!isPlaying || clip != next) { clip = next; time = 0; sent = 0; }
            isPlaying = true;
            if (!running.Contains(this)) running.Add(this);
            return true;
        }
        public void Stop() { isPlaying = false; running.Remove(this); }
        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;

        /// Advances each running clip that is active in the hierarchy; it stops after its last event.
        internal static void Tick(float dt)
        {
            foreach (Animation a in running.ToArray())
            {
                if (a.destroyed) running.Remove(a);
                if (a.destroyed || !a.isActiveAndEnabled) continue;
                a.time += dt;
                List<AnimationEvent> events = a.clip.events;
                while (a.sent < events.Count && events[a.sent].time <= a.time) a.gameObject.SendMessage(events[a.sent++].functionName);
                if (a.sent == events.Count) a.Stop();
            }
        }
    }

    /// Playing from Play until Stop or Clear.
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() => isPlaying = false;
    }

    public abstract class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Renderer { }

    public abstract class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
    }
}
