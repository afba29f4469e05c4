// Stand-in for the Unity engine: input, quitting, and the loop that the host steps.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { Escape }

	/// <summary>What the host set for the current step.</summary>
	public static class Input {
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> buttonsDown = new HashSet<string>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static float GetAxisRaw(string aName) => axes.GetValueOrDefault(aName);
		public static bool GetButtonDown(string aName) => buttonsDown.Contains(aName);
		public static bool GetKeyDown(KeyCode aKey) => keysDown.Contains(aKey);
	}

	public static class Application {
		/// <summary>For the host: the run is over.</summary>
		public static bool hasQuit { get; internal set; }

		public static void Quit() {
			hasQuit = true;
		}
	}

	/// <summary>For the host: the scene and its fixed step.</summary>
	public static class Engine {
		internal static readonly object none = new object();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
		internal static readonly List<(GameObject target, float at)> destroys = new List<(GameObject, float)>();
		static int steps;

		/// <summary>The live root objects, for the host to show.</summary>
		public static IEnumerable<GameObject> Roots => objects.Where(aObject => aObject.Live && aObject.transform.parent == null);

		internal static List<T> Live<T>() => objects.Where(aObject => aObject.Live).SelectMany(aObject => aObject.components).OfType<T>().ToList();

		/// <summary>Calls the method of that name, public or not; none when the component lacks it.</summary>
		internal static object Call(Component aTarget, string aName, object aValue = null) {
			MethodInfo theMethod = aTarget.GetType().GetMethod(aName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (theMethod == null) return none;
			return theMethod.Invoke(aTarget, BindingFlags.DoNotWrapExceptions, null, theMethod.GetParameters().Length > 0 ? new[] { aValue } : null, null);
		}

		/// <summary>
		/// One fixed step: Start for new components, FixedUpdate, physics with trigger contacts,
		/// Update, due coroutines, then pending destroys.
		/// </summary>
		public static void Step() {
			Time.time = ++steps * Time.deltaTime;
			List<MonoBehaviour> theBehaviours = Live<MonoBehaviour>();
			foreach (MonoBehaviour theBehaviour in theBehaviours.Where(aBehaviour => !aBehaviour.started)) {
				theBehaviour.started = true;
				if (Call(theBehaviour, "Start") is IEnumerator theRoutine) theBehaviour.StartCoroutine(theRoutine);
			}
			foreach (MonoBehaviour theBehaviour in theBehaviours) Call(theBehaviour, "FixedUpdate");
			Physics.Step();
			foreach (MonoBehaviour theBehaviour in theBehaviours) Call(theBehaviour, "Update");
			foreach (var theCoroutine in coroutines.ToArray()) {
				if (theCoroutine.owner.Gone || Due(theCoroutine.at)) {
					coroutines.Remove(theCoroutine);
					if (!theCoroutine.owner.Gone) theCoroutine.owner.StartCoroutine(theCoroutine.routine);
				}
			}
			foreach (var theDestroy in destroys.ToArray().Where(aDestroy => Due(aDestroy.at))) {
				destroys.Remove(theDestroy);
				Remove(theDestroy.target);
			}
		}

		/// <summary>Whether a wait or a delay ending at that time is over, allowing for float rounding.</summary>
		static bool Due(float aTime) => Time.time >= aTime - 0.0001f;

		static void Remove(GameObject aObject) {
			if (aObject == null || aObject.destroyed) return;
			aObject.destroyed = true;
			objects.Remove(aObject);
			foreach (Transform theChild in aObject.transform.children.ToArray()) Remove(theChild.gameObject);
			aObject.transform.parent?.children.Remove(aObject.transform);
		}

		/// <summary>Empties the scene, the clock and the input, as between levels or tests.</summary>
		public static void Clear() {
			objects.ForEach(aObject => aObject.destroyed = true);
			objects.Clear();
			coroutines.Clear();
			destroys.Clear();
			Physics.contacts.Clear();
			steps = 0;
			Time.time = 0;
			Random.seed = 0;
			Input.axes.Clear();
			Input.buttonsDown.Clear();
			Input.keysDown.Clear();
			Application.hasQuit = false;
		}
	}
}
