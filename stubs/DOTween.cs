// Stand-in for DOTween (DG.Tweening), the tween library: DOMove moves a transform on the frames.
// Not DOTween.
using UnityEngine;

namespace DG.Tweening
{
	public class Tween
	{
		internal bool autoKill = true;
	}

	public class Tweener : Tween { }

	public static class ShortcutExtensions
	{
		/// <summary>Moves the transform to the target over the duration, evenly.</summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = target.position;
			float elapsed = 0;
			Host.EveryFrame(() =>
			{
				if (!target) return false;
				elapsed += Time.deltaTime;
				target.position = Vector3.Lerp(start, endValue, duration <= 0 ? 1 : elapsed / duration);
				return elapsed < duration;
			});
			return new Tweener();
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}
	}
}
