// Stand-in for Unity's engine: building scenes/prefabs (filling serialized references) and Instantiate (copying a tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		const int MaxFillDepth = 4;
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };
		static readonly HashSet<string> prefabsBuilding = new HashSet<string>();

		static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;
		static bool IsAsset(Type t) => t == typeof(Sprite) || t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(AudioClip) || t == typeof(Material) || t == typeof(Font);
		static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || IsAsset(t);
		static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		/// <summary>Builds a root object named <paramref name="name"/> in <paramref name="scene"/>: the table's scripts, then the filled references; no Awake yet.</summary>
		static GameObject Build(string name, SceneData scene, Action<GameObject> build)
		{
			SceneData prev = buildScene;
			buildScene = scene;
			suppressWake++;
			bool prefab = scene.template && prefabsBuilding.Add(name);
			try
			{
				var root = new GameObject(name);
				build(root);
				Fill(root.transform, 0, root);
				return root;
			}
			finally
			{
				suppressWake--;
				buildScene = prev;
				if (prefab) prefabsBuilding.Remove(name);
			}
		}

		static void Fill(Transform t, int depth, GameObject root)
		{
			foreach (Component c in t.go.components.ToArray())
				if (!(c is Transform)) FillFields(c, depth, root);
			foreach (Transform child in t.children.ToArray())
				Fill(child, depth + 1, root);
		}

		static void FillFields(Component c, int depth, GameObject root)
		{
			for (Type t = c.GetType(); !engineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!Serialized(f)) continue;
					Type ft = f.FieldType, et = ElementType(ft);
					object current = f.GetValue(c);
					if (IsRef(ft))
					{
						if (current as Object == null) f.SetValue(c, SameObjects.TryGetValue(t.Name + "." + f.Name, out string same) ? ObjectOf(ft, t.GetField(same, Fields).GetValue(c)) : Make(ft, f.Name, c, depth, root, true));
					}
					else if (current == null && et != null && IsRef(et))
					{
						int n = ArrayLengths.TryGetValue(t.Name + "." + f.Name, out int len) ? len : 2;
						IList items = ft.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(ft);
						for (int i = 0; i < n; i++)
						{
							object item = PrefabTable.ContainsKey(f.Name) && !prefabsBuilding.Contains(f.Name) ? PrefabItem(et, f.Name + "[" + i + "]", f.Name, c) : Make(et, f.Name + "[" + i + "]", c, depth, root, false);
							if (ft.IsArray) items[i] = item; else items.Add(item);
						}
						f.SetValue(c, items);
					}
				}
		}

		/// <summary>The object another reference points at, as the type of this one.</summary>
		static object ObjectOf(Type type, object other)
		{
			GameObject go = other as GameObject ?? ((Component)other).gameObject;
			return type == typeof(GameObject) ? go : go.GetComponent(type);
		}

		/// <summary>An element of a serialized array named like a prefab: a copy of that prefab under the owner.</summary>
		static object PrefabItem(Type type, string name, string prefab, Component owner)
		{
			GameObject copy = CopyPrefab(prefab);
			copy.name = name;
			Reparent(copy.transform, owner.transform);
			return type == typeof(GameObject) ? copy : copy.GetComponent(type);
		}

		/// <summary>The value for a null serialized reference: a placeholder asset, a prefab of that name, a script already in the tree, or a new child.</summary>
		static object Make(Type type, string name, Component owner, int depth, GameObject root, bool single)
		{
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(2, 2) { name = name };
			if (IsAsset(type)) { var asset = (Object)Activator.CreateInstance(type); asset.name = name; return asset; }
			if (single && PrefabTable.ContainsKey(name) && !prefabsBuilding.Contains(name))
			{
				GameObject p = GetPrefab(name);
				object found = type == typeof(GameObject) ? p : p.GetComponent(type);
				if (found != null) return found;
			}
			if (depth + 1 > MaxFillDepth || type.IsAbstract) return null;
			if (single && !IsEngineType(type))
			{
				for (Transform t = owner.transform; t != null; t = t.parentT)
					if (t.go.GetComponent(type) is Component up) return up;
				if (root.GetComponentsInChildren<Component>(true) is Component[] all)
					foreach (Component c in all) if (type.IsInstanceOfType(c)) return c;
			}
			var child = new GameObject(name);
			Reparent(child.transform, owner.transform);
			if (type == typeof(GameObject)) return child;
			// A component sits in a holder of its own, as in a built scene, so that scripts can show or
			// hide it through transform.parent without touching its owner.
			var holder = new GameObject(name);
			Reparent(holder.transform, owner.transform);
			Reparent(child.transform, holder.transform);
			if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
			return child.AddComponent(type);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src is null) throw new ArgumentException("Instantiate: the object to copy is null or not a GameObject/Component.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			suppressWake++;
			try
			{
				copy = CloneTree(src, map);
				copy.name = src.name + "(Clone)";
				foreach (var pair in map)
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				if (!(parent is null)) copy.transform.SetParent(parent, worldPositionStays);
			}
			finally { suppressWake--; }
			Refresh(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name) { tag = src.tag };
			dst.activeSelfFlag = src.activeSelfFlag;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			if (st is RectTransform sr && dt is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; }
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = AddComponent(dst, c.GetType());
				if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
				map[c] = n;
			}
			foreach (Transform child in st.children)
				Reparent(CloneTree(child.go, map).transform, dt);
			return dst;
		}

		/// <summary>Copies a component's serialized fields (engine stand-ins: all fields), pointing references inside the copied tree at the copies.</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || (!engine && !Serialized(f))) continue;
					if (TryClone(f.GetValue(src), map, depth, out object v)) f.SetValue(dst, v);
				}
			}
		}

		/// <summary>A copy of a serialized value; false for values Unity would not serialize (the copy keeps its own).</summary>
		static bool TryClone(object v, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			switch (v)
			{
				case null: case string _: case ValueType _: return true;
				case Object o: result = map.TryGetValue(o, out Object m) ? m : o; return true;
				case Delegate _: return false;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(TryClone(a.GetValue(i), map, depth, out object e) ? e : a.GetValue(i), i);
					result = na;
					return true;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) nl.Add(TryClone(item, map, depth, out object e) ? e : item);
				result = nl;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(type) && depth < 7 && !(type.Namespace ?? "").StartsWith("System") && !(type.Namespace ?? "").StartsWith("Newtonsoft"))
			{
				result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, result, map, depth + 1);
				return true;
			}
			return false;
		}
	}
}
