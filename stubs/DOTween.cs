// Stand-in for DOTween (DG.Tweening): a small working replacement for the scale tweens the game
// uses - DOScale with SetRelative and SetLoops, played each frame in scaled time, paused and
// resumed by target.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum LoopType { Restart, Yoyo, Incremental }

	public class Tween
	{
		internal Transform target;
		internal Vector3 start, end;
		internal float duration, elapsed;
		internal bool relative, begun, paused;
		internal int loops = 1;
		internal LoopType loopType;
	}

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions
	{
		/// <summary>The end value is added to the value the tween starts from.</summary>
		public static T SetRelative<T>(this T tween) where T : Tween
		{
			tween.relative = true;
			return tween;
		}

		/// <summary>loops = -1 repeats forever.</summary>
		public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
		{
			tween.loops = loops;
			tween.loopType = loopType;
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Tweener t = new Tweener { target = target, end = endValue, duration = duration };
			TweenManager.tweens.Add(t);
			return t;
		}

		public static int DOPause(this Component target) { return TweenManager.SetPaused(target.transform, true); }
		public static int DOPlay(this Component target) { return TweenManager.SetPaused(target.transform, false); }
	}

	internal static class TweenManager
	{
		internal static List<Tween> tweens = new List<Tween>();

		internal static int SetPaused(Transform target, bool paused)
		{
			int count = 0;
			foreach (Tween t in tweens)
			{
				if (t.target != target || t.paused == paused) continue;
				t.paused = paused;
				count++;
			}
			return count;
		}

		internal static void Update(float deltaTime)
		{
			tweens.RemoveAll(t => !t.target);
			foreach (Tween t in tweens.ToArray())
			{
				if (t.paused) continue;
				if (!t.begun)
				{
					// The start value is taken when the tween first plays.
					t.begun = true;
					t.start = t.target.localScale;
					if (t.relative) t.end = t.start + t.end;
				}
				t.elapsed += deltaTime;
				int loop = (int)(t.elapsed / t.duration);
				if (t.loops >= 0 && loop >= t.loops)
				{
					t.target.localScale = t.loopType == LoopType.Yoyo && t.loops % 2 == 0 ? t.start : t.end;
					tweens.Remove(t);
					continue;
				}
				float f = (t.elapsed - loop * t.duration) / t.duration;
				if (t.loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
				t.target.localScale = t.start + (t.end - t.start) * f;
			}
		}
	}
}
