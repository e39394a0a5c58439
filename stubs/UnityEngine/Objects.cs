// Stand-in for the engine's scene objects (Object, GameObject, Component, MonoBehaviour, Transform):
// only the members that src/ calls, with no rendering or editor behind them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";

		/// <summary>
		/// Deep copy of a GameObject: its components with their field values, and its children with
		/// their active state and local positions.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject();
			copy.name = source.name;
			copy.SetActive(source.activeSelf);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Component c in source.components) {
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour)
					((MonoBehaviour)clone).started = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in source.transform) {
				GameObject childCopy = (GameObject)Instantiate(child.gameObject);
				childCopy.transform.parent = copy.transform;
			}
			return copy;
		}

		/// <summary>
		/// Takes a GameObject and its children out of the scene; a second call does nothing.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = (GameObject)obj;
			foreach (Transform child in go.transform)
				Destroy(child.gameObject);
			go.transform.parent = null;
			go.destroyed = true;
			Engine.objects.Remove(go);
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool destroyed;

		public bool activeSelf { get; private set; } = true;

		public GameObject()
		{
			transform = new Transform();
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		/// <summary>
		/// Active, not destroyed, and under no prefab: the engine updates, finds and hits it.
		/// </summary>
		internal bool alive
		{
			get { return activeSelf && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.alive); }
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.Find(c => c is T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(o => o.alive && o.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Runs the named IEnumerator method up to its first yield; the frame loop resumes it.
		/// </summary>
		public void StartCoroutine(string methodName)
		{
			Engine.resume(this, (IEnumerator)Engine.send(this, methodName));
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform m_parent;
		private List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return m_parent; }
			set {
				if (m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null)
					value.m_children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		/// <summary>
		/// Finds a child by name or by a path such as "a/b", inactive children included.
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.m_children.Find(c => c.gameObject.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
	}
}
