// Stand-in for DOTween (DG.Tweening shortcut and settings extensions): the DO... calls the scripts make.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener V(Transform t, float d, Vector3 end, System.Func<Vector3> get, System.Action<Vector3> set)
			=> new Tweener(t, d, () => { Vector3 a = get(); return p => set(Vector3.Lerp(a, end, p)); });

		public static Tweener DOScale(this Transform t, float end, float duration)
			=> V(t, duration, new Vector3(end, end, end), () => t.localScale, v => t.localScale = v);
		public static Tweener DOMove(this Transform t, Vector3 end, float duration)
			=> V(t, duration, end, () => t.position, v => t.position = v);
		/// <summary>
		/// The snapping argument is ignored in this stub, so positions always move smoothly, unlike
		/// DOTween, where true rounds each value to whole numbers.
		/// </summary>
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
			=> V(t, duration, end, () => t.localPosition, v => t.localPosition = v);
		public static Tweener DORotate(this Transform t, Vector3 end, float duration)
			=> V(t, duration, end, () => t.eulerAngles, v => t.eulerAngles = v);
		public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration)
			=> V(t, duration, end, () => t.localEulerAngles, v => t.localEulerAngles = v);

		static Tweener F(Object target, float d, float end, System.Func<float> get, System.Action<float> set)
			=> new Tweener(target, d, () => { float a = get(); return p => set(a + (end - a) * p); });

		public static Tweener DOMoveX(this Transform t, float end, float duration)
			=> F(t, duration, end, () => t.position.x, x => { Vector3 v = t.position; v.x = x; t.position = v; });
		public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
			=> F(t, duration, end, () => t.localPosition.x, x => { Vector3 v = t.localPosition; v.x = x; t.localPosition = v; });
		public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
			=> F(t, duration, end, () => t.localPosition.y, y => { Vector3 v = t.localPosition; v.y = y; t.localPosition = v; });
		public static Tweener DOFade(this Graphic g, float end, float duration)
			=> F(g, duration, end, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; });

		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		/// <summary>-1 loops for ever (each loop restarts from the start values).</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions
	{
		/// <summary>Tweens play on their own from creation; Play only hands the tween back.</summary>
		public static T Play<T>(this T t) where T : Tween => t;
	}
}
