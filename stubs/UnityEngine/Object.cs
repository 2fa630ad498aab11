// Stand-in for Unity's engine (UnityEngine.Object): names, destroyed-equals-null, Destroy, Instantiate.
using System;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;

		public virtual string name { get => objName; set => objName = value; }

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives the short type name, as "Cube (GameObject)", where Unity writes "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj, float t = 0f) => EngineLoop.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object obj) => EngineLoop.DontDestroyOnLoad(obj);

		public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Instantiate(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineLoop.Instantiate(original, parent, false);
	}
}
