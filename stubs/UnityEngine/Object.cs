// Stand-in for the Unity engine (UnityEngine): objects, components, the GameObject/Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj != null) obj.DoDestroy(); }
		/// <summary>
		/// The allowAssets argument is ignored in this stub, so assets are destroyed as well,
		/// whereas Unity refuses to destroy an asset unless allowAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowAssets) { DestroyImmediate(obj); }
		internal virtual void DoDestroy() { destroyed = true; }

		/// <summary>
		/// Empty in this stub, so nothing is kept or dropped across scene loads, whereas Unity
		/// keeps the target alive through a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) { return Clone(original, null); }
		/// <summary>
		/// The rotation argument is ignored in this stub, and the position is written to
		/// localPosition, whereas Unity sets both the world position and the rotation of the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, (Vector3?)position);
		}

		static Object Clone(Object original, Vector3? pos)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var comp = original as Component;
			var go = comp != null ? comp.gameObject : original as GameObject;
			if (go == null)
			{
				var o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var copy = go.CopyTree(null, map);
			copy.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (pos.HasValue) copy.transform.localPosition = pos.Value;
			Engine.Refresh(copy);
			return comp != null ? map[comp] : copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			// This loop copies every field that is not marked NonSerialized, readonly or a
			// delegate, including private fields without SerializeField, whereas Unity's
			// Instantiate carries over only serialized fields.
			for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			var uo = v as Object;
			if ((object)uo != null) { Object m; return map.TryGetValue(uo, out m) ? m : v; }
			if (v == null) return null;
			var arr = v as Array;
			if (arr != null)
			{
				var a = (Array)arr.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) list.Add(CopyValue(e, map));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				return Activator.CreateInstance(type, v);
			return v;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				var c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go == null ? null : m_go.transform; } }
		public override string name { get { return m_go.name; } set { m_go.name = value; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public Component GetComponent(string type) { return m_go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_go.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { m_go.BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_go.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_go.BroadcastMessage(methodName, null, options); }

		internal override void DoDestroy()
		{
			if (destroyed) return;
			if (this is Transform) { m_go.DoDestroy(); return; }
			var b = this as Behaviour;
			if (b != null && b.live) { b.live = false; Engine.Message(b, "OnDisable"); }
			if (b != null && b.awoken) Engine.Message(b, "OnDestroy");
			destroyed = true;
			m_go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool awoken, started, live;
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				Engine.Sync(this);
			}
		}
		internal bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.activeInHierarchy && !m_go.isAsset && !destroyed; } }
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset, placeholder;
		[NonSerialized] bool m_active = true;
		[NonSerialized] Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			m_transform = new Transform();
			m_transform.m_go = this;
			components.Add(m_transform);
			if (!asset) Engine.objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { return m_active && !destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool isPlaceholder { get { return placeholder || (m_transform.parent != null && m_transform.parent.gameObject.isPlaceholder); } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public Component AddComponent(Type type)
		{
			var c = NewComponent(type);
			if (c is Behaviour) Engine.Sync((Behaviour)c);
			return c;
		}
		internal Component NewComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type)) return null;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(x => r.type.IsInstanceOfType(x))) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			Serialize(c);
			components.Add(c);
			return c;
		}
		// as Unity's serializer does: a serialized field of a [Serializable] class or a List<T> is never null
		static void Serialize(Component c)
		{
			for (var t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					bool own = ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !(ft.Namespace ?? "").StartsWith("System") && ft.GetConstructor(Type.EmptyTypes) != null;
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && f.GetValue(c) == null
						&& (own || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// a blank prefab makes its missing art and widgets; the script at its root is named by its prefab file
			if (isPlaceholder && (m_transform.parent != null || type.Assembly == typeof(Component).Assembly)
				&& typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface) return AddComponent(type);
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>()
		{
			var all = Collect(typeof(T), false);
			if (all.Count == 0 && isPlaceholder) return GetComponent<T>();
			return all.Count == 0 ? default(T) : (T)(object)all[0];
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var all = Collect(typeof(T), includeInactive);
			// blank motion art still has the animation the real prefab had
			if (all.Count == 0 && isPlaceholder && typeof(T) == typeof(Animation)) return new[] { GetComponent<T>() };
			return all.Cast<T>().ToArray();
		}
		internal List<Component> Collect(Type type, bool includeInactive)
		{
			var res = new List<Component>();
			if (!includeInactive && !activeInHierarchy) return res;
			foreach (var c in components) if (type.IsInstanceOfType(c)) res.Add(c);
			foreach (var ch in m_transform.children) res.AddRange(ch.gameObject.Collect(type, includeInactive));
			return res;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour && Engine.Message((MonoBehaviour)c, methodName, value, true)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in Collect(typeof(MonoBehaviour), false))
				if (Engine.Message((MonoBehaviour)c, methodName, value, true)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var go in Engine.objects.OrderBy(g => g.transform.parent != null).ToArray())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.transform.parent != null)) continue;
				var t = parts.Length == 1 ? go.transform : go.transform.FindPath(parts[1], false);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		internal override void DoDestroy()
		{
			if (destroyed) return;
			foreach (var ch in m_transform.children.ToArray()) ch.gameObject.DoDestroy();
			foreach (var c in components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b.live) { b.live = false; Engine.Message(b, "OnDisable"); }
			}
			foreach (var c in components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b.awoken) Engine.Message(b, "OnDestroy");
				c.destroyed = true;
			}
			if (m_transform.parent != null) m_transform.parent.children.Remove(m_transform);
			destroyed = true;
			Engine.objects.Remove(this);
		}

		internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(name, false);
			go.tag = tag; go.layer = layer; go.m_active = m_active; go.placeholder = isPlaceholder;
			map[this] = go; map[m_transform] = go.m_transform;
			var t = go.m_transform;
			t.SetLocal(m_transform.localPosition, m_transform.localScale, m_transform.localRotation);
			if (parent != null) { t.m_parent = parent; parent.children.Add(t); }
			foreach (var c in components)
			{
				if (c is Transform || c.destroyed) continue;
				map[c] = go.NewComponent(c.GetType());
			}
			foreach (var ch in m_transform.children) ch.gameObject.CopyTree(t, map);
			return go;
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 m_pos, m_scale = Vector3.one;
		[NonSerialized] Quaternion m_rot = Quaternion.identity;

		internal void SetLocal(Vector3 p, Vector3 s, Quaternion r) { m_pos = p; m_scale = s; m_rot = r; }

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (value == m_parent) return;
				var world = position;
				if (m_parent != null) m_parent.children.Remove(this);
				m_parent = value;
				if (value != null) value.children.Add(this);
				position = world;
				Engine.Refresh(gameObject);
			}
		}
		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 position
		{
			// The world position here is only the sum of the ancestors' local positions, so a
			// parent's rotation and scale are ignored, whereas Unity applies them.
			get { return m_parent == null ? m_pos : m_parent.position + m_pos; }
			set { m_pos = m_parent == null ? value : value - m_parent.position; }
		}
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>
		/// This stub moves in world space, whereas Unity's Translate(Vector3) moves relative to the
		/// transform's own rotation by default.
		/// </summary>
		public void Translate(Vector3 translation) { position = position + translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		/// <summary>
		/// These two methods only add or subtract the world position in this stub, whereas Unity
		/// also applies the transform's rotation and scale.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + p; }
		public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }

		/// <summary>
		/// On a placeholder object this stub creates the missing children along the path, whereas
		/// Unity's Find returns null when no child matches.
		/// </summary>
		public Transform Find(string name) { return FindPath(name, true); }
		public Transform FindChild(string name) { return FindPath(name, true); }
		internal Transform FindPath(string path, bool make)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				var next = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (next == null)
				{
					// blank art has no object inside one of the same name (a card's grp_kor holds no grp_kor)
					if (!make || !t.gameObject.isPlaceholder || part == t.name) return null;
					next = new GameObject(part, t.gameObject.isAsset).transform;
					next.m_parent = t;
					t.children.Add(next);
				}
				t = next;
			}
			return t;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
			return r == null ? null : StartCoroutine(r);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { mb = this, name = methodName, at = Time.time + time, rate = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { mb = this, name = methodName, at = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.mb == this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.mb == this && i.name == methodName); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.mb == this && i.name == methodName); }
		public bool IsInvoking() { return Engine.invokes.Any(i => i.mb == this); }
	}
}
