// Stand-in for the Unity engine (not Unity's code): sound and legacy animation keep their state and
// advance with time; nothing is heard or moved by clips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class AudioClip : Object
	{
		public float length { get; set; }
		internal int frequency { get; set; }

		public AudioClip() { frequency = 44100; }

		/// <summary>A clip of a file's length: the WAV header gives it; other files count as one second.</summary>
		internal static AudioClip FromFile(string path, string name)
		{
			AudioClip clip = new AudioClip { name = name, length = 1f };
			try
			{
				byte[] d = File.ReadAllBytes(path);
				if (d.Length >= 44 && d[0] == 'R' && d[1] == 'I' && d[2] == 'F' && d[3] == 'F')
				{
					int rate = BitConverter.ToInt32(d, 24);
					int bytes_per_second = BitConverter.ToInt32(d, 28);
					int pos = 12;
					while (pos + 8 <= d.Length)
					{
						int size = BitConverter.ToInt32(d, pos + 4);
						if (d[pos] == 'd' && d[pos + 1] == 'a' && d[pos + 2] == 't' && d[pos + 3] == 'a')
						{
							clip.frequency = rate;
							clip.length = bytes_per_second > 0 ? (float)size / bytes_per_second : 0f;
							break;
						}
						pos += 8 + size;
					}
				}
			}
			catch (IOException) { }
			return clip;
		}
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public float rolloffFactor = 1f;
		bool playing, paused;
		float play_time;
		bool awake_checked;

		public bool isPlaying { get { return playing && !paused; } }

		public float time
		{
			get { return play_time; }
			set { play_time = value; }
		}

		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(play_time * clip.frequency); }
			set { play_time = clip == null || clip.frequency == 0 ? 0f : (float)value / clip.frequency; }
		}

		public void Play()
		{
			if (clip == null)
				return;
			if (!paused)
				play_time = 0f;
			playing = true;
			paused = false;
			Engine.Report("[sound] " + clip.name + (loop ? " (loop)" : "") + " on " + gameObject.name);
		}

		public void Pause()
		{
			if (playing)
				paused = true;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			play_time = 0f;
		}

		internal override void Tick(float dt)
		{
			if (!awake_checked)
			{
				awake_checked = true;
				if (playOnAwake && enabled && clip != null && !playing)
					Play();
			}
			if (!playing || paused || AudioListener.pause || !enabled)
				return;
			play_time += Time.step * pitch;
			if (clip != null && play_time >= clip.length)
			{
				if (loop && clip.length > 0f)
					play_time %= clip.length;
				else
					Stop();
			}
		}
	}

	public partial class AudioListener : Behaviour
	{
		public static float volume { get; set; }
		public static bool pause { get; set; }

		static AudioListener() { volume = 1f; }
	}

	public partial class AnimationClip : Object
	{
		public float length { get; set; }

		public AnimationClip() { name = ""; length = 1f; }
	}

	public partial class AnimationState : TrackedReference
	{
		internal Animation owner;
		internal bool playing;
		internal string name { get; set; }
		internal AnimationClip clip { get; set; }
		public float time { get; set; }
		public float speed { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<string> queue = new List<string>();
		internal AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		bool auto_checked;

		public AnimationState this[string name]
		{
			get { return states.FirstOrDefault(s => s.name == name); }
		}

		public void AddClip(AnimationClip c, string name)
		{
			states.RemoveAll(s => s.name == name);
			states.Add(new AnimationState { owner = this, name = name, clip = c, speed = 1f });
			if (clip == null)
				clip = c;
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public bool isPlaying { get { return states.Any(s => s.playing); } }

		internal bool Play()
		{
			return clip != null && Play(states.First(s => s.clip == clip).name);
		}

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				return false;
			// Every other state stops, whatever its layer; Unity's Play by default stops only the
			// states in the same layer.
			foreach (AnimationState other in states)
				if (other != s)
				{
					other.playing = false;
					other.time = 0f;
				}
			if (!s.playing)
				s.time = s.speed < 0f ? s.length : 0f;
			s.playing = true;
			queue.Clear();
			return true;
		}

		public bool Play(string name, AnimationPlayMode mode)
		{
			if (mode == AnimationPlayMode.Queue && isPlaying)
			{
				PlayQueued(name);
				return true;
			}
			return Play(name);
		}

		public AnimationState PlayQueued(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				return null;
			if (!isPlaying)
				Play(name);
			else
				queue.Add(name);
			return s;
		}

		/// <summary>
		/// CrossFade switches at once in this stub, while Unity blends the two states over a fade
		/// time, 0.3 seconds by default.
		/// </summary>
		public void CrossFade(string name) { Play(name); }

		internal override void Tick(float dt)
		{
			if (!auto_checked)
			{
				auto_checked = true;
				if (playAutomatically && clip != null && !isPlaying)
					Play();
			}
			if (!enabled)
				return;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing)
					continue;
				s.time += dt * s.speed;
				SampleCurves(s);
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				bool past = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
				if (!past)
					continue;
				// PingPong wraps to the start like Loop in this stub, while Unity plays the clip
				// forward and back.
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
				{
					if (s.length > 0f)
						s.time = Mathf.Repeat(s.time, s.length);
				}
				else if (mode == WrapMode.ClampForever)
					s.time = Mathf.Clamp(s.time, 0f, s.length);
				else
				{
					s.playing = false;
					s.time = 0f;
					if (queue.Count > 0)
					{
						string next = queue[0];
						queue.RemoveAt(0);
						AnimationState n = this[next];
						if (n != null)
						{
							n.time = 0f;
							n.playing = true;
						}
					}
				}
			}
		}

		internal override void AfterClone(Object original, Func<object, object> map)
		{
			Animation source = (Animation)original;
			states = new List<AnimationState>();
			queue = new List<string>();
			foreach (AnimationState s in source.states)
				states.Add(new AnimationState { owner = this, name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode });
		}
	}
}
