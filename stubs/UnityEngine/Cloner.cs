// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of a game object hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			// Only game objects and components are cloned, while Unity's Instantiate also copies
			// other objects, such as a material.
			if (go == null) throw new ArgumentException("Only game objects and components are instantiated.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = null;
			Engine.Build(() =>
			{
				root = Copy(go, null, map);
				foreach (KeyValuePair<Object, Object> p in map) if (p.Key is Component) CopyFields(p.Key, p.Value, map, 0);
				root.m_Name = go.m_Name + "(Clone)";
				if (position.HasValue) { root.transform.localPosition = position.Value; root.transform.localRotation = rotation; }
			});
			Object result;
			return map.TryGetValue(original, out result) ? result : root;
		}

		// Builds the copies (components created with new) inside Engine.Build, so Awake/OnEnable wait for the wiring.
		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.m_Name);
			map[src] = dst;
			dst.m_Active = src.m_Active;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src.transform] = dst.transform;
			dst.transform.SetParentRaw(parent);
			for (int i = 1; i < src.components.Count; i++) map[src.components[i]] = Engine.Attach(dst, src.components[i].GetType());
			foreach (Transform child in src.transform.children) Copy(child.m_GameObject, dst.transform, map);
			return dst;
		}

		static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] f;
			if (fieldCache.TryGetValue(t, out f)) return f;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(Object); b = b.BaseType)
				foreach (FieldInfo fi in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && !fi.IsDefined(typeof(NonSerializedAttribute), false) && !fi.IsInitOnly && Serializable(fi.FieldType))
						list.Add(fi);
			return fieldCache[t] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			bool marked = t.IsDefined(typeof(SerializableAttribute), false);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || marked;
			return marked && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// As Unity's serializer does for a new component: empty arrays and lists, and new [Serializable] objects, where a
		// serialized field holds null.
		internal static void Defaults(object obj, int depth)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(obj) != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || depth > 7) continue;
				object value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
				if (!t.IsArray && !(value is IList)) Defaults(value, depth + 1);
				f.SetValue(obj, value);
			}
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Value(f.GetValue(src), f.FieldType, map, depth));
		}

		static object Value(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || t.IsPrimitive || t.IsEnum || v is string) return v;
			Object o = v as Object;
			if ((object)o != null) { Object c; return map.TryGetValue(o, out c) ? c : o; }
			if (t.IsArray)
			{
				Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Value(a.GetValue(i), t.GetElementType(), map, depth), i);
				return r;
			}
			if (v is IList)
			{
				IList l = (IList)v, r = (IList)Activator.CreateInstance(t);
				Type e = t.GetGenericArguments()[0];
				foreach (object x in l) r.Add(Value(x, e, map, depth));
				return r;
			}
			if (t.IsValueType || depth > 7) return v;
			object copy = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
