// Stand-in for the Unity engine: legacy Animation with clip events, audio, renderers, materials, sprites and particle systems (named placeholders, nothing drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> event_list = new List<AnimationEvent>();
		public float length { get; }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent evt) => event_list.Add(evt);
	}

	public class AnimationState
	{
		internal bool playing;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length => clip.length;
		public float normalizedTime { get => length == 0 ? 0 : time / length; set => time = value * length; }
	}

	// States by name; a state asked for that was never added gets a 1 s clip. Play and CrossFade keep the state's time (Stop and a natural end rewind it).
	public class Animation : Behaviour
	{
		[SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
		[SerializeField] List<string> clip_names = new List<string>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		readonly List<string> queue = new List<string>();

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			clip_names.Add(newName);
			if (states.TryGetValue(newName, out AnimationState s)) s.clip = clip;
		}
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s))
				{
					int i = clip_names.LastIndexOf(name);
					states[name] = s = new AnimationState { name = name, clip = i >= 0 ? clips[i] : new AnimationClip(name, 1f) };
				}
				return s;
			}
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			foreach (AnimationState o in states.Values) if (o != s && o.playing) { o.playing = false; o.time = 0; }
			s.playing = true;
			return true;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) => this[animation].playing = true;
		// Starts once nothing else is playing.
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f)
		{
			if (isPlaying) queue.Add(animation);
			else Play(animation);
			return this[animation];
		}
		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; }
			queue.Clear();
		}
		public bool isPlaying
		{
			get { foreach (AnimationState s in states.Values) if (s.playing) return true; return false; }
		}

		// An event fires when the playhead passes or reaches it in the direction of play:
		// forward from <= t < to (and t == length at the end), backward to <= t < from (so t == 0 fires on reaching 0).
		internal void Advance(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.playing) continue;
				float from = s.time, to = from + dt * s.speed;
				bool forward = s.speed >= 0, end = forward ? to >= s.length : to <= 0;
				if (end) to = forward ? s.length : 0;
				s.time = to;
				if (end) { s.playing = false; s.time = 0; }
				foreach (AnimationEvent e in s.clip.event_list.ToArray())
					if (forward ? from <= e.time && (e.time < to || end && e.time <= to) : to <= e.time && e.time < from) Fire(e);
			}
			if (queue.Count > 0 && !isPlaying) { string next = queue[0]; queue.RemoveAt(0); Play(next); }
		}

		// Sent like SendMessage to every behaviour of this object that has the method.
		void Fire(AnimationEvent e)
		{
			bool received = false;
			foreach (Component c in gameObject.components.ToArray())
				if (c is MonoBehaviour b && Engine.Method(b.GetType(), e.functionName, 0) != null) { received = true; Engine.Call(b, e.functionName); }
			if (!received) Debug.LogError("'" + gameObject.name + "' AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
		}
	}

	public class AudioClip : Object
	{
		public float length { get; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Plays nothing; a non-looping clip counts as playing until its length has passed (unscaled time, as sound ignores timeScale).
	public class AudioSource : Behaviour
	{
		double start = -1;
		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public bool loop { get; set; }
		[field: SerializeField] public float volume { get; set; } = 1f;
		public void Play() => PlayDelayed(0);
		public void PlayDelayed(float delay) => start = Time.unscaled + delay;
		public void Stop() => start = -1;
		public bool isPlaying => start >= 0 && clip != null && (loop || Time.unscaled < start + clip.length);
	}

	public class Renderer : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public Material material { get; set; }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true) => isPlaying = true;
		public void Stop(bool withChildren = true) => isPlaying = false;
	}
}
