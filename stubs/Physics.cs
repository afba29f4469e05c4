// Stand-in for the Unity engine: box colliders, queries, trigger contacts and plain bodies that stop
// at the floor, y = 0. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>An axis-aligned box of a size that the host sets, centred on its object.</summary>
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		internal Vector3 min => transform.position - size / 2;
		internal Vector3 max => transform.position + size / 2;

		public Vector3 ClosestPointOnBounds(Vector3 aPoint) {
			return new Vector3(Math.Clamp(aPoint.x, min.x, max.x), Math.Clamp(aPoint.y, min.y, max.y), Math.Clamp(aPoint.z, min.z, max.z));
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 aOrigin, Vector3 aDirection) {
			origin = aOrigin;
			direction = aDirection.normalized;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics {
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static Collider[] OverlapSphere(Vector3 aCentre, float aRadius) {
			return Engine.Live<Collider>().Where(aCollider => Vector3.Distance(aCollider.ClosestPointOnBounds(aCentre), aCentre) <= aRadius).ToArray();
		}

		/// <summary>The nearest box that the ray meets within the distance.</summary>
		public static bool Raycast(Ray aRay, out RaycastHit aHit, float aDistance) {
			aHit = default;
			foreach (Collider theCollider in Engine.Live<Collider>()) {
				// The search starts at distance 0, so a box that holds the ray's origin is hit at
				// the origin itself, unlike Unity, whose raycasts skip colliders they start
				// inside.
				float theNear = 0, theFar = aDistance;
				for (int theAxis = 0; theAxis < 3; theAxis++) {
					float theStart = aRay.origin[theAxis], theStep = aRay.direction[theAxis];
					float theLow = theCollider.min[theAxis], theHigh = theCollider.max[theAxis];
					if (Math.Abs(theStep) < 1e-6f) {
						if (theStart < theLow || theStart > theHigh) theNear = float.MaxValue;
					} else {
						float theIn = (theLow - theStart) / theStep, theOut = (theHigh - theStart) / theStep;
						theNear = Math.Max(theNear, Math.Min(theIn, theOut));
						theFar = Math.Min(theFar, Math.Max(theIn, theOut));
					}
				}
				if (theNear <= theFar && (aHit.collider == null || theNear < Vector3.Distance(aHit.point, aRay.origin))) {
					aHit = new RaycastHit { point = aRay.origin + aRay.direction * theNear, collider = theCollider };
				}
			}
			return aHit.collider != null;
		}

		/// <summary>
		/// Moves the bodies, then sends OnTriggerEnter to both objects of each trigger pair whose boxes
		/// start to overlap.
		/// </summary>
		internal static void Step() {
			foreach (Rigidbody theBody in Engine.Live<Rigidbody>()) {
				theBody.Step();
			}
			List<Collider> theColliders = Engine.Live<Collider>();
			var theContacts = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < theColliders.Count; i++) {
				for (int j = i + 1; j < theColliders.Count; j++) {
					Collider theFirst = theColliders[i], theSecond = theColliders[j];
					bool theOverlap = true;
					for (int theAxis = 0; theAxis < 3; theAxis++) {
						theOverlap &= theFirst.min[theAxis] <= theSecond.max[theAxis] && theSecond.min[theAxis] <= theFirst.max[theAxis];
					}
					// Trigger messages are sent here even when neither object has a Rigidbody,
					// which Unity requires. Only entering is reported; there is no stay or exit
					// message.
					if ((theFirst.isTrigger || theSecond.isTrigger) && theOverlap && theContacts.Add((theFirst, theSecond)) && !contacts.Contains((theFirst, theSecond))) {
						theFirst.SendMessage("OnTriggerEnter", theSecond, SendMessageOptions.DontRequireReceiver);
						theSecond.SendMessage("OnTriggerEnter", theFirst, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			contacts = theContacts;
		}
	}

	/// <summary>Mass 1; a drag that the host sets slows it by that share each second.</summary>
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic, freezeRotation;
		public float drag;
		Vector3 force;

		public void AddForce(Vector3 aForce) {
			force = force + aForce;
		}

		internal void Step() {
			if (!isKinematic) {
				velocity = velocity + force * Time.deltaTime;
				if (useGravity) velocity.y -= 9.81f * Time.deltaTime;
				velocity = velocity * Math.Max(0, 1 - drag * Time.deltaTime);
				Vector3 thePosition = transform.position + velocity * Time.deltaTime;
				if (thePosition.y < 0) {
					thePosition.y = 0;
					velocity.y = 0;
				}
				transform.position = thePosition;
			}
			force = Vector3.zero;
		}
	}

	public class CharacterController : Component {
		public bool isGrounded { get; private set; }

		public void Move(Vector3 aMotion) {
			Vector3 thePosition = transform.position + aMotion;
			isGrounded = thePosition.y <= 0;
			if (isGrounded) thePosition.y = 0;
			transform.position = thePosition;
		}
	}
}
