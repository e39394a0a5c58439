// Stand-in for the engine's runtime: the scene, the frame loop at a fixed 0.02 s, levels, time,
// input and the log. Engine is the stand-in's own part, for the example program and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// The code that builds each level, as the editor's scenes did.
		/// </summary>
		public static Dictionary<int, Action> levels = new Dictionary<int, Action>();

		internal static List<GameObject> objects = new List<GameObject>();
		private static List<(MonoBehaviour owner, IEnumerator routine, double wake)> m_routines = new List<(MonoBehaviour, IEnumerator, double)>();
		private static HashSet<(Collider2D, Collider2D)> m_touching = new HashSet<(Collider2D, Collider2D)>();
		private static double m_time;

		/// <summary>
		/// Makes an object a prefab: neither it nor its children are started, updated, found or hit.
		/// </summary>
		public static void prefab(GameObject go)
		{
			go.prefab = true;
		}

		/// <summary>
		/// One frame: Start on behaviours not yet started, FixedUpdate, physics, Update, coroutines.
		/// </summary>
		public static void step()
		{
			List<MonoBehaviour> behaviours = live<MonoBehaviour>();
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started && b.gameObject.alive) {
					b.started = true;
					send(b, "Start");
				}
			}
			sendAll(behaviours, "FixedUpdate");
			physics();
			sendAll(behaviours, "Update");

			m_time += Time.deltaTime;
			foreach (var r in m_routines.ToArray()) {
				if (r.owner.gameObject.alive && m_time + 1e-4 >= r.wake) {
					m_routines.Remove(r);
					resume(r.owner, r.routine);
				}
			}
		}

		internal static void load(int level)
		{
			foreach (GameObject go in objects)
				go.destroyed = true;
			objects.Clear();
			m_routines.Clear();
			m_touching.Clear();
			levels[level]();
		}

		internal static List<T> live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in objects.ToArray()) {
				if (go.alive)
					list.AddRange(go.components.FindAll(c => c is T).ConvertAll(c => (T)c));
			}
			return list;
		}

		internal static object send(Component target, string message, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				m_routines.Add((owner, routine, m_time + (wait == null ? 0 : wait.seconds)));
			}
		}

		private static void sendAll<T>(List<T> targets, string message, params object[] args) where T : Component
		{
			foreach (T target in targets) {
				if (target.gameObject.alive)
					send(target, message, args);
			}
		}

		/// <summary>
		/// Forces and drag change velocity, velocity moves the body; OnTriggerEnter2D goes to both
		/// sides when a body's collider starts to overlap a trigger.
		/// </summary>
		private static void physics()
		{
			float dt = Time.deltaTime;
			List<BoxCollider2D> triggers = live<BoxCollider2D>().FindAll(c => c.isTrigger);
			HashSet<(Collider2D, Collider2D)> before = m_touching;
			m_touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (Rigidbody2D body in live<Rigidbody2D>()) {
				float keep = Math.Max(0, 1 - dt * body.drag);
				body.velocity = new Vector2((body.velocity.x + body.force.x / body.mass * dt) * keep, (body.velocity.y + body.force.y / body.mass * dt) * keep);
				body.force = new Vector2();
				body.transform.position = body.transform.position + new Vector3(body.velocity.x * dt, body.velocity.y * dt);

				BoxCollider2D own = body.GetComponent<BoxCollider2D>();
				if (own == null)
					continue;
				foreach (BoxCollider2D trigger in triggers) {
					if (trigger.gameObject == body.gameObject || !trigger.overlaps(own.min, own.max))
						continue;
					m_touching.Add((own, trigger));
					if (!before.Contains((own, trigger))) {
						sendAll(trigger.gameObject.components, "OnTriggerEnter2D", own);
						sendAll(body.gameObject.components, "OnTriggerEnter2D", trigger);
					}
				}
			}
		}
	}

	public static class Application
	{
		/// <summary>
		/// Throws the scene away and builds the level anew.
		/// </summary>
		public static void LoadLevel(int index)
		{
			Engine.load(index);
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Input
	{
		/// <summary>
		/// Set by the example program and tests, as the keyboard would.
		/// </summary>
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<string> buttons = new HashSet<string>();

		public static float GetAxis(string axisName)
		{
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		public static bool GetButton(string buttonName)
		{
			return buttons.Contains(buttonName);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
