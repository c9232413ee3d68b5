// Stand-in for HOTween (Holoville.HOTween), the tween engine: HOTween.To with TweenParms (Prop, Ease, OnStepComplete)
// or with one property, Kill, Pause and Play. Tweens advance each frame by game time in Runtime.LateFrame, from the
// frame after they are made, and end exactly at start + duration (frame-quantised). A property is set by reflection:
// a Vector3 (such as Transform.position) or a Quaternion (Transform.rotation) given as Euler angles. A tween whose target was
// destroyed is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutQuad }

	public class TweenParms
	{
		internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
		internal EaseType ease = EaseType.EaseOutQuad; // HOTween's default
		internal Action onStepComplete;

		public TweenParms Prop(string propName, object endValue, bool isRelative)
		{
			props.Add((propName, endValue, isRelative));
			return this;
		}
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms OnStepComplete(Action function) { onStepComplete = function; return this; }
	}

	public static class HOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		public static void To(object target, float duration, string propName, object endValue) { To(target, duration, propName, endValue, false); }
		public static void To(object target, float duration, string propName, object endValue, bool isRelative)
		{
			To(target, duration, new TweenParms().Prop(propName, endValue, isRelative));
		}
		/// <summary>
		/// To returns nothing in this stub; HOTween's To returns the Tweener it made.
		/// </summary>
		public static void To(object target, float duration, TweenParms parms)
		{
			var tween = new Tween { target = target, duration = duration, ease = parms.ease, onStepComplete = parms.onStepComplete, born = Time.time };
			foreach (var p in parms.props) tween.props.Add(new PropTween(target, p.name, p.value, p.relative));
			tweens.Add(tween);
			Runtime.LateFrame -= Update; // once, also after Runtime.Reset cleared the event
			Runtime.LateFrame += Update;
		}

		/// <summary>
		/// Kill returns nothing here; HOTween's Kill returns how many tweens it killed.
		/// </summary>
		public static void Kill(object target) { tweens.RemoveAll(t => ReferenceEquals(t.target, target)); }
		public static void Pause() { foreach (var t in tweens) t.paused = true; }
		public static void Play() { foreach (var t in tweens) t.paused = false; }

		static void Update()
		{
			foreach (var t in tweens.ToArray())
			{
				if (!tweens.Contains(t)) continue; // killed by an earlier callback
				var unityTarget = t.target as UnityEngine.Object;
				if ((object)unityTarget != null && unityTarget == null) { tweens.Remove(t); continue; }
				if (t.paused || t.born == Time.time) continue;
				t.frames++;
				// Elapsed is the frame count times this frame's deltaTime, not a sum of each
				// frame's time as in HOTween, so uneven frames shift the end.
				float elapsed = t.frames * Time.deltaTime;
				bool done = elapsed >= t.duration - 1e-4f;
				float x = done ? 1f : elapsed / t.duration;
				float eased = t.ease == EaseType.Linear ? x : -x * (x - 2f);
				foreach (var p in t.props) p.Apply(eased);
				if (!done) continue;
				tweens.Remove(t);
				if (t.onStepComplete != null) t.onStepComplete();
			}
		}

		sealed class Tween
		{
			internal object target;
			internal float duration, born;
			internal int frames;
			internal bool paused;
			internal EaseType ease;
			internal Action onStepComplete;
			internal readonly List<PropTween> props = new List<PropTween>();
		}

		/// <summary>One property: its start and change, as a Vector3 (Euler angles for a Quaternion).</summary>
		sealed class PropTween
		{
			readonly Func<object> get;
			readonly Action<object> set;
			readonly bool quaternion;
			readonly Vector3 start, change;

			internal PropTween(object target, string name, object endValue, bool isRelative)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				PropertyInfo pi = target.GetType().GetProperties(flags).FirstOrDefault(p => p.Name == name);
				FieldInfo fi = pi == null ? target.GetType().GetField(name, flags) : null;
				if (pi == null && fi == null) throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property " + name);
				get = pi != null ? (Func<object>)(() => pi.GetValue(target)) : () => fi.GetValue(target);
				set = pi != null ? (Action<object>)(v => pi.SetValue(target, v)) : v => fi.SetValue(target, v);
				object now = get();
				quaternion = now is Quaternion;
				start = quaternion ? ((Quaternion)now).eulerAngles : (Vector3)now;
				Vector3 end = (Vector3)endValue;
				change = isRelative ? end : end - start;
				if (quaternion && !isRelative) change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
			}

			static float Shortest(float degrees)
			{
				degrees %= 360f;
				return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
			}

			internal void Apply(float eased)
			{
				Vector3 v = start + change * eased;
				set(quaternion ? (object)Quaternion.Euler(v) : v);
			}
		}
	}
}
