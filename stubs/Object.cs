// Stand-in for the Unity engine: objects, components, messages and copies of prefabs. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int lastID;
		int instanceID = ++lastID;

		internal virtual bool Gone => false;

		public int GetInstanceID() => instanceID;

		public static implicit operator bool(Object aObject) => aObject != null && !aObject.Gone;

		internal virtual Object Clone() {
			var theClone = (Object)MemberwiseClone();
			theClone.instanceID = ++lastID;
			return theClone;
		}

		/// <summary>
		/// Copies the object with its children and components; references that point inside the
		/// copied hierarchy are pointed at the copy.
		/// </summary>
		public static Object Instantiate(Object aOriginal, Vector3 aPosition, Quaternion aRotation) {
			var theCopies = new Dictionary<Object, Object>();
			Transform theCopy = Copy(((GameObject)aOriginal).transform, null, theCopies);
			Object Inside(Object aReference) => aReference != null && theCopies.TryGetValue(aReference, out Object theInside) ? theInside : aReference;
			foreach (Object theObject in theCopies.Values) {
				for (Type theType = theObject.GetType(); theType != typeof(Object); theType = theType.BaseType) {
					foreach (var theField in theType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
						object theValue = theField.GetValue(theObject);
						if (theValue is Object[] theArray) {
							theArray = (Object[])theArray.Clone();
							for (int i = 0; i < theArray.Length; i++) {
								theArray[i] = Inside(theArray[i]);
							}
							theField.SetValue(theObject, theArray);
						} else if (theValue is Object theReference) {
							theField.SetValue(theObject, Inside(theReference));
						}
					}
				}
			}
			theCopy.gameObject.name += "(Clone)";
			// The copy is always switched on, whereas Unity's copy keeps the original's active
			// setting; that is how inactive templates come out live here.
			theCopy.gameObject.active = true;
			theCopy.position = aPosition;
			theCopy.rotation = aRotation;
			return theCopy.gameObject;
		}

		static Transform Copy(Transform aOriginal, Transform aParent, Dictionary<Object, Object> aCopies) {
			var theObject = new GameObject(aOriginal.gameObject.name) { active = aOriginal.gameObject.active };
			aCopies[aOriginal.gameObject] = theObject;
			aCopies[aOriginal] = theObject.transform;
			foreach (Component theComponent in aOriginal.gameObject.components) {
				var theClone = (Component)theComponent.Clone();
				theClone.gameObject = theObject;
				theObject.components.Add(theClone);
				aCopies[theComponent] = theClone;
			}
			theObject.transform.parent = aParent;
			theObject.transform.localPosition = aOriginal.localPosition;
			theObject.transform.rotation = aOriginal.rotation;
			theObject.transform.localScale = aOriginal.localScale;
			foreach (Transform theChild in aOriginal.children) {
				Copy(theChild, theObject.transform, aCopies);
			}
			return theObject.transform;
		}

		/// <summary>
		/// Removes a GameObject and its children at the end of the step, or after the delay.
		/// </summary>
		public static void Destroy(Object aObject, float aDelay = 0) {
			// Only a GameObject is ever removed. A component turns into null here and is ignored,
			// whereas Unity would remove that component.
			Engine.destroys.Add((aObject as GameObject, Time.time + aDelay));
		}
	}

	public class GameObject : Object {
		public string name;
		/// <summary>For the host: an inactive object, and all below it, stays out of the running scene (a prefab).</summary>
		public bool active = true;
		public readonly Transform transform;
		internal bool destroyed;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string aName) {
			name = aName;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		internal override bool Gone => destroyed;
		internal bool Live => !destroyed && active && (transform.parent == null || transform.parent.gameObject.Live);
		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public Collider collider => (Collider)GetComponent(typeof(Collider));

		public Component GetComponent(Type aType) => components.Find(aType.IsInstanceOfType);

		public Component GetComponentInChildren(Type aType) {
			Component theFound = GetComponent(aType);
			foreach (Transform theChild in transform.children) {
				theFound = theFound ?? theChild.gameObject.GetComponentInChildren(aType);
			}
			return theFound;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type aType) {
			foreach (RequireComponent theRequired in aType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(theRequired.type) == null) AddComponent(theRequired.type);
			}
			var theComponent = (Component)Activator.CreateInstance(aType);
			theComponent.gameObject = this;
			components.Add(theComponent);
			return theComponent;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal override bool Gone => gameObject.destroyed;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Animation animation => (Animation)GetComponent(typeof(Animation));

		public Component GetComponent(Type aType) => gameObject.GetComponent(aType);

		public Component GetComponentInChildren(Type aType) => gameObject.GetComponentInChildren(aType);

		public void SendMessage(string aName) => SendMessage(aName, null, SendMessageOptions.RequireReceiver);

		/// <summary>
		/// Calls the method of that name, public or not, on every MonoBehaviour of the object.
		/// </summary>
		public void SendMessage(string aName, object aValue, SendMessageOptions aOptions) {
			bool theReceived = false;
			foreach (Component theComponent in gameObject.components.ToArray()) {
				theReceived |= theComponent is MonoBehaviour && Engine.Call(theComponent, aName, aValue) != Engine.none;
			}
			// A missing receiver throws here, whereas Unity only logs an error and goes on.
			if (!theReceived && aOptions == SendMessageOptions.RequireReceiver) {
				throw new MissingMethodException(gameObject.name + " has no receiver for " + aName);
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		internal override Object Clone() {
			var theClone = (MonoBehaviour)base.Clone();
			theClone.started = false;
			return theClone;
		}

		/// <summary>
		/// Runs the routine at once up to its first yield; the loop resumes it when its wait is over.
		/// </summary>
		public void StartCoroutine(IEnumerator aRoutine) {
			if (aRoutine.MoveNext()) {
				// Any yield other than WaitForSeconds, null included, is due at once. A routine
				// started before the step's coroutine pass therefore resumes within that same
				// step, whereas Unity waits for the next frame.
				Engine.coroutines.Add((this, aRoutine, Time.time + ((aRoutine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float aSeconds) {
			seconds = aSeconds;
		}
	}

	/// <summary>
	/// Positions are world positions; a child keeps its offset from its parent. Rotation and scale
	/// are the object's own.
	/// </summary>
	public class Transform : Component {
		internal Vector3 localPosition;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation.eulerAngles = value;
		}

		public Transform parent {
			get => parentTransform;
			set {
				Vector3 thePosition = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = thePosition;
			}
		}

		public Transform Find(string aPath) {
			Transform theFound = this;
			foreach (string theName in aPath.Split('/')) {
				theFound = theFound?.children.Find(aChild => aChild.gameObject.name == theName);
			}
			return theFound;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public readonly Type type;

		public RequireComponent(Type aType) {
			type = aType;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
