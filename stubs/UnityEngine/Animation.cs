// Stand-in for the engine's (Unity's) animation: clips, states with times advancing by speed, wrap
// modes and crossfaded weights. No pose is sampled: states only hold and advance their values.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationClip : Object
	{
		// Set by the host, which makes the placeholder clips.
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal float mWeight, fadeTarget = -1, fadeRate;
		List<Transform> mixing = new List<Transform>();

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		// As in the engine, time runs on past the length of looping states (normalizedTime > 1).
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public float length { get { return clip != null ? clip.length : 0; } }
		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0; }
			set { time = value * length; }
		}
		// Writing a weight ends any crossfade running on the state.
		public float weight { get { return mWeight; } set { mWeight = value; fadeTarget = -1; } }

		public void AddMixingTransform(Transform mix) { if (!mixing.Contains(mix)) mixing.Add(mix); }

		public static implicit operator bool(AnimationState s) { return s != null; }

		internal void Stop() { enabled = false; time = 0; fadeTarget = -1; }

		internal void Advance(float dt)
		{
			if (fadeTarget >= 0)
			{
				float d = fadeTarget - mWeight, step = fadeRate * dt;
				mWeight = fadeRate <= 0 || System.Math.Abs(d) <= step ? fadeTarget : mWeight + System.Math.Sign(d) * step;
				if (mWeight == fadeTarget)
				{
					if (fadeTarget == 0) { Stop(); return; }
					fadeTarget = -1;
				}
			}
			time += dt * speed;
			WrapMode mode = clip != null ? clip.wrapMode : WrapMode.Default;
			// Once (and Default): playing past the end (or the start, backwards) stops and rewinds; Loop
			// keeps playing (its pose wraps).
			if ((mode == WrapMode.Once || mode == WrapMode.Default) && (speed > 0 ? time >= length : speed < 0 && time <= 0)) Stop();
		}
	}

	public class Animation : Behaviour
	{
		internal List<AnimationState> states = new List<AnimationState>();

		// The default clip.
		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		// A clip added under a name that is already there replaces the clip and keeps the state.
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName });
			s.clip = clip;
		}

		AnimationState Find(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		public bool Play(string animation)
		{
			AnimationState s = Find(animation);
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s) o.Stop();
			s.enabled = true;
			s.weight = 1;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState s = Find(animation);
			if (s == null) return;
			float rate = fadeLength > 0 ? 1 / fadeLength : 0;
			foreach (AnimationState o in states)
			{
				if (o == s || !o.enabled) continue;
				o.fadeTarget = 0;
				o.fadeRate = rate;
			}
			if (!s.enabled) { s.enabled = true; s.mWeight = 0; }
			s.fadeTarget = 1;
			s.fadeRate = rate;
		}

		internal override void EngineTick()
		{
			if (!enabled) return;
			float dt = Time.deltaTime;
			foreach (AnimationState s in states.ToArray())
				if (s.enabled) s.Advance(dt);
		}
	}
}
