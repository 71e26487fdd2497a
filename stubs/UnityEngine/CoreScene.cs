// Stand-in for the engine (Unity): the scene's object model, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool mActive = true, kept, asset;
		Transform mTransform;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			asset = Engine.buildingPrefab;
			mTransform = (Transform)Attach(typeof(Transform));
			Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return mTransform; } }
		/// <summary>
		/// This stub accepts any string as a tag, unlike Unity, which throws when the tag is not
		/// defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// This stub stores any int as the layer, while Unity accepts only 0 to 31 and logs an
		/// error for other values.
		/// </summary>
		public int layer { get; set; }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Unity 3's per-object switch: scripts get OnEnable/OnDisable, coroutines stop when off.
		public bool active
		{
			get { return mActive && !destroyed; }
			set
			{
				if (mActive == value) return;
				mActive = value;
				if (asset) return;
				if (!value) Engine.StopCoroutines(this);
				var list = new List<Component>(components);
				if (value) Engine.Awaken(list);
				else foreach (Component c in list) if (c is MonoBehaviour m && m.awoken && m.mEnabled) Engine.Send(m, "OnDisable");
			}
		}

		internal Component Attach(Type t)
		{
			var c = (Component)New(t);
			c.mGameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>
		/// This stub attaches a second Transform when asked, while Unity refuses to add one.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = Attach(componentType);
			if (!asset) Engine.Awaken(new List<Component> { c });
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		// Active objects only, this one first, then its children depth first.
		public Component[] GetComponentsInChildren(Type type)
		{
			var found = new List<Component>();
			Collect(transform, type, found, false);
			return found.ToArray();
		}
		public Component GetComponentInChildren(Type type)
		{
			var found = new List<Component>();
			Collect(transform, type, found, true);
			return found.Count > 0 ? found[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		static void Collect(Transform t, Type type, List<Component> found, bool first)
		{
			if (!t.gameObject.active) return;
			foreach (Component c in t.gameObject.components)
				if (!c.destroyed && type.IsInstanceOfType(c)) { found.Add(c); if (first) return; }
			foreach (Transform child in t.children.ToArray())
			{
				if (first && found.Count > 0) return;
				Collect(child, type, found, first);
			}
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.Message(new[] { this }, methodName, value, options);
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var all = new List<GameObject>();
			Tree(transform, all);
			Engine.Message(all, methodName, parameter, options);
		}

		static void Tree(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray()) Tree(c, all);
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		/// <summary>
		/// In this stub, gameObject, transform and name still work on a destroyed component, unlike
		/// Unity, which throws MissingReferenceException.
		/// </summary>
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }
		public Component GetComponentInChildren(Type t) { return mGameObject.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t) { return mGameObject.GetComponentsInChildren(t); }
		public bool CompareTag(string tag) { return mGameObject.CompareTag(tag); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGameObject.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, null, options); }

		// Once a frame for every component of an active object, after Update and the coroutines.
		internal virtual void EngineTick() {}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (this is MonoBehaviour m && m.awoken && gameObject.active && !destroyed) Engine.Send(m, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal int guiDepth;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.Method(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.Start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(className);
				if (t != null && typeof(ScriptableObject).IsAssignableFrom(t))
				{
					var so = (ScriptableObject)New(t);
					Engine.Send(so, "OnEnable");
					return so;
				}
			}
			Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 mPos, mScale = new Vector3(1, 1, 1);
		Quaternion mRot = Quaternion.identity;

		static Quaternion Inv(Quaternion q) { return Quaternion.Inverse(q); }
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		public Vector3 localPosition { get { return mPos; } set { mPos = value; } }
		public Quaternion localRotation { get { return mRot; } set { mRot = value; } }
		public Vector3 localScale { get { return mScale; } set { mScale = value; } }

		public Vector3 position
		{
			get { return mParent == null ? mPos : mParent.TransformPoint(mPos); }
			set { mPos = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mRot : mParent.rotation * mRot; }
			set { mRot = mParent == null ? value : Inv(mParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return mParent == null ? mScale : Mul(mParent.lossyScale, mScale); } }
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		// The parent's world pose applied to this local pose, level by level (the matrix product).
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = mPos + mRot * Mul(mScale, p);
			return mParent == null ? q : mParent.TransformPoint(q);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = mParent == null ? p : mParent.InverseTransformPoint(p);
			return Div(Inv(mRot) * (q - mPos), mScale);
		}

		public void Rotate(Vector3 eulerAngles) { mRot = mRot * Quaternion.Euler(eulerAngles); }

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (ReferenceEquals(value, mParent)) return;
				for (Transform p = value; p != null; p = p.mParent) if (p == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				mParent?.children.Remove(this);
				mParent = value;
				value?.children.Add(this);
				if (value != null && value.gameObject.asset) MakeAsset(this);
				position = pos;
				rotation = rot;
				mScale = value == null ? scale : Div(scale, value.lossyScale);
			}
		}

		static void MakeAsset(Transform t)
		{
			t.gameObject.asset = true;
			foreach (Transform c in t.children) MakeAsset(c);
		}

		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
