// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, a copy of a hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Object
	{
		public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copy(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Copy(original, parent, false, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copy(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Copy(original, parent, worldPositionStays, null, null); }

		public static Object Instantiate(Object original) { return Copy(original, null, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Copy(original, parent, false, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Copy(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Copy(original, parent, worldPositionStays, null, null); }

		static Object Copy(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (parent == null) parent = null;
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// A non-GameObject original is copied memberwise here, so its lists, arrays and
				// class-typed fields stay shared with the original, unlike Unity, which clones the
				// serialized data of such an object.
				Object plain = original.ShallowCopy();
				plain.objectName = original.name + "(Clone)";
				return plain;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = source.Subtree(true).ToList();
			foreach (GameObject g in sources)
			{
				var copy = new GameObject(g.name, true) { tag = g.tag, layer = g.layer };
				copy.activeSelfField = g.activeSelfField;
				map[g] = copy;
				map[g.transform] = copy.transform;
				Transform from = g.transform, to = copy.transform;
				to.localPos = from.localPos;
				to.localRot = from.localRot;
				to.localScl = from.localScl;
				if (!ReferenceEquals(g, source))
				{
					var p = (Transform)map[from.parentField];
					to.parentField = p;
					p.children.Add(to);
				}
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (GameObject g in sources)
				foreach (Component c in g.components)
				{
					if (c is Transform) continue;
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					((GameObject)map[g]).Attach(n);
					if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
					map[c] = n;
					pairs.Add(new KeyValuePair<Component, Component>(c, n));
				}
			var copier = new FieldCopier(map);
			foreach (var pair in pairs) copier.CopyFields(pair.Key, pair.Value);

			var root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			Transform rt = root.transform, st = source.transform;
			if (parent != null)
			{
				rt.parentField = parent;
				parent.children.Add(rt);
			}
			if (position.HasValue)
			{
				rt.position = position.Value;
				rt.rotation = rotation.Value;
			}
			else if (parent == null || worldStays)
			{
				rt.position = st.position;
				rt.rotation = st.rotation;
				if (parent == null) rt.localScl = st.lossyScale;
			}

			foreach (GameObject g in sources)
			{
				var copy = (GameObject)map[g];
				copy.building = false;
				Engine.Register(copy);
			}
			if (root.live && root.activeInHierarchy) Engine.Activate(root);
			return (Object)map[original];
		}
	}

	// Copies what Unity serializes. Game fields: public or [SerializeField], of a serializable type.
	// Fields of the stand-ins themselves: all of them, as they stand for the engine's own saved state.
	// Objects inside the copied hierarchy are pointed at their copies; lists, arrays and serializable classes are deep-copied.
	sealed class FieldCopier
	{
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> refStructCache = new Dictionary<Type, bool>();
		readonly Dictionary<object, object> map;

		internal FieldCopier(Dictionary<object, object> map) { this.map = map; }

		internal void CopyFields(object from, object to)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Map(f.GetValue(from)) ?? Empty(f));
		}

		// Unity's deserialisation (of a copy, or of a loaded scene) leaves no game field null that it saves by
		// value: strings become "", arrays and lists empty, serializable classes new.
		internal static void FillEmpty(object component)
		{
			foreach (FieldInfo f in Fields(component.GetType()))
				if (f.GetValue(component) == null) f.SetValue(component, Empty(f));
		}

		static object Empty(FieldInfo f)
		{
			Type t = f.FieldType;
			if (f.DeclaringType.Assembly == stubs || typeof(Object).IsAssignableFrom(t)) return null;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (!SerializableClass(t)) return null;
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t.Assembly == stubs || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Saved(f.FieldType)))
						list.Add(f);
				}
			found = list.ToArray();
			fieldCache[type] = found;
			return found;
		}

		static bool Saved(Type t)
		{
			// Any struct counts as saved here, while Unity serializes a custom struct only when it
			// is marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Saved(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Saved(t.GetGenericArguments()[0]);
			return SerializableClass(t);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == stubs);
		}

		object Map(object v)
		{
			if (v == null || v is string || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return v;
			if (t.IsValueType)
			{
				if (!HasReferences(t)) return v;
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, Map(f.GetValue(v)));
				return copy;
			}
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i)), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object item in (IList)v) n.Add(Map(item));
				return n;
			}
			if (SerializableClass(t))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true)
					: RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n);
				return n;
			}
			return v;
		}

		static bool HasReferences(Type t)
		{
			if (refStructCache.TryGetValue(t, out bool has)) return has;
			refStructCache[t] = false;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type ft = f.FieldType;
				if (ft.IsPrimitive || ft.IsEnum) continue;
				if (!ft.IsValueType || HasReferences(ft)) { has = true; break; }
			}
			refStructCache[t] = has;
			return has;
		}
	}
}
