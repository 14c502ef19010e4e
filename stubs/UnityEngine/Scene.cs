// A plain stand-in for the Unity engine: objects, components, behaviours and the player loop that runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		public static GameObject Instantiate (GameObject original) {
			return original.Copy();
		}

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = original.Copy();
			// Rotation is ignored in this stub; Unity applies it to the copy.
			copy.transform.position = position;
			return copy;
		}

		public static void Destroy (GameObject gameObject) {
			PlayerLoop.destroys.Add(gameObject);
		}

		public static T[] FindObjectsOfType<T> () where T : MonoBehaviour {
			// Results follow the order the behaviours were added in this stub; Unity guarantees no
			// order.
			return PlayerLoop.behaviours.OfType<T>().Where(behaviour => behaviour.gameObject.activeInHierarchy).ToArray();
		}
	}

	public class GameObject : Object {
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject () {
			transform = Add(new Transform());
		}

		public T AddComponent<T> () where T : Component, new() {
			return Add(new T());
		}

		T Add<T> (T component) where T : Component {
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour) {
				PlayerLoop.behaviours.Add(behaviour);
			}
			return component;
		}

		public T GetComponent<T> () where T : class {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T> () where T : class {
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.childCount; i++) {
				found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public void SetActive (bool value) {
			// Only the flag changes here; Unity also calls OnEnable or OnDisable on the
			// behaviours.
			activeSelf = value;
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal GameObject Copy () {
			GameObject copy = new GameObject { name = name, activeSelf = activeSelf };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			foreach (Component component in components.Where(component => !(component is Transform))) {
				copy.Add(component.Copy());
			}
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild(i).gameObject.Copy().transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		internal void MarkDestroyed () {
			destroyed = true;
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild(i).gameObject.MarkDestroyed();
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () where T : class {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T> () where T : class {
			return gameObject.GetComponentInChildren<T>();
		}

		/// <summary>
		/// As the engine does, a copy starts from its field initializers and takes the public fields.
		/// </summary>
		internal virtual Component Copy () {
			// This stub assigns every public instance field as it stands, including types Unity
			// would not serialize, skips private serialized fields and leaves references pointing
			// into the original; Unity remaps those into the copy.
			Component copy = (Component)System.Activator.CreateInstance(GetType());
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				field.SetValue(copy, field.GetValue(this));
			}
			return copy;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Transform parent { get; private set; }
		private Vector3 angles;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 position {
			// Parent rotation and scale are ignored here; Unity uses both for world position.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		/// <summary>
		/// In degrees, each kept in [0, 360).
		/// </summary>
		public Vector3 eulerAngles {
			get { return angles; }
			set { angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		}

		static float Wrap (float angle) {
			angle %= 360f;
			return angle < 0f ? (angle + 360f) % 360f : angle;
		}

		public void Rotate (float x, float y, float z) {
			eulerAngles = angles + new Vector3(x, y, z);
		}

		public int childCount => children.Count;

		public Transform GetChild (int index) {
			return children[index];
		}

		public void SetParent (Transform newParent, bool worldPositionStays = true) {
			Vector3 world = position;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays) {
				position = world;
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken;
		internal bool started;

		public void StartCoroutine (IEnumerator routine) {
			PlayerLoop.Step(new PlayerLoop.Routine { owner = this, steps = routine });
		}

		internal void Call (string method) {
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes)?.Invoke(this, null);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	public static class Time {
		public static readonly float deltaTime = 1f / 60f;
		public static float time { get; internal set; }
	}

	public enum KeyCode {
		Escape,
		F3
	}

	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKeyDown (KeyCode key) {
			return down.Contains(key);
		}
	}

	/// <summary>
	/// The engine's frames, for the host to run: a frame calls Awake once for each behaviour added since the last
	/// frame, Start before a behaviour's first Update, Update on every active behaviour, the coroutines that are due,
	/// those waiting on WaitForEndOfFrame, then the destroys.
	/// </summary>
	public static class PlayerLoop {
		internal class Routine {
			internal MonoBehaviour owner;
			internal IEnumerator steps;
			internal int resumeFrame;
			internal float resumeTime;
			internal bool atEndOfFrame;
		}

		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<GameObject> destroys = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static int frameCount;
		public static bool quit;

		/// <summary>
		/// Forgets the scene and the state of the last run, as loading a new scene does.
		/// </summary>
		public static void NewScene () {
			behaviours.Clear();
			destroys.Clear();
			routines.Clear();
			pressed.Clear();
			Input.down.Clear();
			Time.time = 0f;
			quit = false;
			RenderSettings.skybox = new Material();
		}

		public static void Press (KeyCode key) {
			pressed.Add(key);
		}

		public static void Click (GameObject target) {
			foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) {
				// Called here with no collider or hit test; Unity sends OnMouseDown only for a
				// collider under the pointer.
				behaviour.Call("OnMouseDown");
			}
		}

		public static void Frames (int count) {
			for (int i = 0; i < count && !quit; i++) {
				Frame();
			}
		}

		static void Frame () {
			frameCount++;
			Time.time += Time.deltaTime;
			Input.down = pressed;
			pressed = new HashSet<KeyCode>();
			// Awake waits for the next frame here; Unity calls it as soon as an object is created
			// active or first activated.
			foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.awoken && behaviour.gameObject.activeInHierarchy).ToList()) {
				behaviour.awoken = true;
				behaviour.Call("Awake");
			}
			foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour.awoken).ToList()) {
				if (!behaviour.gameObject.activeInHierarchy) {
					continue;
				}
				if (!behaviour.started) {
					behaviour.started = true;
					behaviour.Call("Start");
				}
				behaviour.Call("Update");
			}
			Resume(routines.Where(routine => !routine.atEndOfFrame && routine.resumeFrame <= frameCount && routine.resumeTime <= Time.time).ToList());
			Resume(routines.Where(routine => routine.atEndOfFrame).ToList());
			foreach (GameObject gameObject in destroys) {
				gameObject.MarkDestroyed();
				gameObject.transform.SetParent(null);
			}
			destroys.Clear();
			behaviours.RemoveAll(behaviour => behaviour.gameObject.destroyed);
			// Coroutines end here only with a destroyed owner; Unity also stops them when the
			// object is deactivated.
			routines.RemoveAll(routine => routine.owner.gameObject.destroyed);
			Input.down.Clear();
		}

		static void Resume (List<Routine> due) {
			foreach (Routine routine in due) {
				routines.Remove(routine);
				Step(routine);
			}
		}

		/// <summary>
		/// Runs a coroutine to its next yield and sets when it goes on: null or a number the next frame,
		/// WaitForSeconds once that game time has passed, WaitForEndOfFrame at the end of this frame.
		/// </summary>
		internal static void Step (Routine routine) {
			if (!routine.steps.MoveNext()) {
				return;
			}
			object wait = routine.steps.Current;
			routine.atEndOfFrame = wait is WaitForEndOfFrame;
			routine.resumeFrame = frameCount + 1;
			routine.resumeTime = Time.time + (wait is WaitForSeconds seconds ? seconds.seconds : 0f);
			routines.Add(routine);
		}
	}
}
