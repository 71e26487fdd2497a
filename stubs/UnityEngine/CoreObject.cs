// Stand-in for the engine (Unity): Object (null after Destroy, Instantiate by copying serialized
// fields), the attributes and small enums the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum HideFlags { HideAndDontSave = 13 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Only a one-type constructor exists in this stub, while Unity's RequireComponent also has
		/// constructors that take two or three required types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	public sealed class HideInInspector : Attribute {}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
	public sealed class ExecuteInEditMode : Attribute {}

	public class Object
	{
		string mName = "";
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }
		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.destroyQueue.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Live components (or GameObjects) of active scene objects.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.asset || !go.active) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)New(so.GetType());
				map[so] = copy;
				CopyFields(so, copy, map, typeof(ScriptableObject));
				copy.name = so.name + "(Clone)";
				Engine.Send(copy, "OnEnable");
				return copy;
			}
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, typeof(Object));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<(Component, Component)>();
			GameObject root = CopyTree(src, null, map, pairs);
			foreach (var (from, to) in pairs) CopyFields(from, to, map, typeof(Component));
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			var fresh = new List<Component>();
			foreach (var (from, to) in pairs) fresh.Add(to);
			Engine.Awaken(fresh);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.mActive = src.mActive;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, s = src.transform;
			if (parent != null) { t.mParent = parent; parent.children.Add(t); }
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = go.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).mEnabled = b.mEnabled;
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in s.children.ToArray())
				if (!child.gameObject.destroyed) CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool EngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Copies the fields declared below `stop`: the serialized ones of a script's classes, every
		// field of the engine's own component types (their state is what the engine would save).
		static void CopyFields(object from, object to, Dictionary<object, object> map, Type stop)
		{
			for (Type t = from.GetType(); t != null && t != stop && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour)) continue;
				bool engine = EngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only public fields of script classes are copied here, so private fields
					// marked SerializeField are dropped, while Unity's Instantiate copies them
					// too.
					if (!engine && (!f.IsPublic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))) continue;
					object v = f.GetValue(from), c;
					if (CopyValue(v, f.FieldType, map, engine, out c)) f.SetValue(to, c);
				}
			}
		}

		// What the engine saves of a script's field: plain values, strings, Objects, arrays and
		// lists of them, and [Serializable] classes of the game.
		static bool Serialized(Type t)
		{
			// In this stub every value type counts as serialized, while Unity does not serialize
			// arbitrary structs.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool CopyValue(object v, Type type, Dictionary<object, object> map, bool engine, out object copy)
		{
			copy = v;
			if (!engine && !Serialized(type)) return false;
			// A null field stays null in the copy here, while Unity's serializer gives a null
			// field of a [Serializable] class a new default instance.
			if (v == null) return true;
			if (v is Object o) { object m; if (map.TryGetValue(o, out m)) copy = m; return true; }
			Type t = v.GetType();
			if (v is string || t.IsValueType || v is Delegate || v is MemberInfo) return true;
			object done;
			// The map keeps shared references shared, so two fields that point to one
			// [Serializable] instance get one common copy; Unity's serializer copies such an
			// instance separately for each field.
			if (map.TryGetValue(v, out done)) { copy = done; return true; }
			if (v is Array a)
			{
				Type et = t.GetElementType();
				var na = Array.CreateInstance(et, a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), et, map, engine, out e)) na.SetValue(e, i); }
				copy = na;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				Type et = t.GetGenericArguments()[0];
				foreach (object e in (IList)v) { object c; CopyValue(e, et, map, engine, out c); nl.Add(c); }
				copy = nl;
				return true;
			}
			if (engine && v is IDictionary d && t.IsGenericType)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in d) { object k, c; CopyValue(e.Key, typeof(object), map, true, out k); CopyValue(e.Value, typeof(object), map, true, out c); nd[k] = c; }
				copy = nd;
				return true;
			}
			if (t.Assembly == typeof(object).Assembly || !engine && !Serialized(t)) return engine;
			object n = New(t);
			map[v] = n;
			CopyFields(v, n, map, typeof(object));
			copy = n;
			return true;
		}
	}
}
