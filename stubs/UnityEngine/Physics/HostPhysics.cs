// Stand-in for what Unity's physics engine delivers: since nothing is simulated, the host (a test
// or the runner) delivers collisions, joint breaks and wheel ground contact.
using System;

namespace UnityEngine
{
	public static partial class Host
	{
		// Delivers OnCollisionEnter to both sides: a sees relativeVelocity, b sees it negated. Since
		// nothing moves the two into touch, each side's one contact lies on its own collider's bounds,
		// at the point nearest the other's centre.
		public static void Collide(Collider a, Collider b, Vector3 relativeVelocity)
		{
			Vector3 ca = a.bounds.center;
			Vector3 cb = b.bounds.center;
			Vector3 normal = (ca - cb).normalized;
			Collision forA = MakeCollision(a, b, relativeVelocity, a.bounds.ClosestPoint(cb), normal);
			Collision forB = MakeCollision(b, a, -relativeVelocity, b.bounds.ClosestPoint(ca), -normal);
			Receiver(a).SendMessage("OnCollisionEnter", forA, SendMessageOptions.DontRequireReceiver);
			Receiver(b).SendMessage("OnCollisionEnter", forB, SendMessageOptions.DontRequireReceiver);
		}

		// Collides the first enabled collider that is not a wheel in each hierarchy (the root's own
		// first).
		public static void Collide(GameObject a, GameObject b, Vector3 relativeVelocity)
		{
			Collide(BodyCollider(a), BodyCollider(b), relativeVelocity);
		}

		// Breaks a joint as the physics engine does: OnJointBreak(force) to its object, then the
		// joint is destroyed.
		public static void BreakJoint(Joint joint, float force)
		{
			joint.gameObject.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
			Object.Destroy(joint);
		}

		public static void SetGrounded(WheelCollider wheel, bool grounded)
		{
			wheel.grounded = grounded;
		}

		private static Collision MakeCollision(Collider self, Collider other, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
		{
			ContactPoint contact = new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other };
			return new Collision { relativeVelocity = relativeVelocity, collider = other, contacts = new[] { contact } };
		}

		// The message goes to the object holding the collider's body, else to the collider's own.
		private static GameObject Receiver(Collider collider)
		{
			Rigidbody body = collider.attachedRigidbody;
			return body != null ? body.gameObject : collider.gameObject;
		}

		private static Collider BodyCollider(GameObject gameObject)
		{
			foreach (Collider collider in gameObject.GetComponentsInChildren<Collider>())
			{
				if (collider.enabled && !(collider is WheelCollider))
				{
					return collider;
				}
			}
			throw new InvalidOperationException("\"" + gameObject.name + "\" has no enabled collider that is not a wheel.");
		}
	}
}
