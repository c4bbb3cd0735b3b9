// Stand-in for the Unity engine's 2D physics (UnityEngine Physics2D). Not a physics engine: bodies move by their
// velocity and gravity, their turning slowed by angular drag; an enabled joint holds its body in place while the body
// it hangs from is held; there is no collision detection: the host reports contacts (Host.Touch, Host.Leave,
// Host.Hit, Host.Land), and a body landed on the ground rests there.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float inertia = 1f;
        public float gravityScale = 1f;
        const float AngularDrag = 0.05f; // Unity's default
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        internal GameObject ground;
        internal List<GameObject> restingParts;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        bool Held => (constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition
            || GetComponent<Joint2D>() is Joint2D joint && joint.enabled && joint.connectedBody != null && joint.connectedBody.Held;

        public bool IsSleeping() { return velocity.sqrMagnitude == 0f && angularVelocity == 0f; }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            velocity += Physics2D.gravity * gravityScale * dt;
            // resting on the ground: held, until a force lifts it off
            if (ground != null && velocity.y > 0) Host.LiftOff(this);
            else if (ground != null)
            {
                velocity = Vector2.zero;
                angularVelocity = 0;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            if (Held) velocity = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0;
            angularVelocity /= 1f + dt * AngularDrag;
            if (velocity.sqrMagnitude > 0) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        /// <summary>
        /// This stub ignores index and replaces the single points array, unlike Unity, which sets
        /// only the path at that index among several.
        /// </summary>
        public void SetPath(int index, Vector2[] points) { this.points = points; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public float referenceAngle;
        public float jointAngle => transform.eulerAngles.z - referenceAngle;
    }

    public class FixedJoint2D : AnchoredJoint2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static void Step(float dt)
        {
            foreach (var body in Engine.objects.Where(o => Engine.Live(o) && o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
                body.Step(dt);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            // This stub tests only each collider's transform position against the radius, unlike
            // Unity, which tests the collider's shape, so a large collider whose centre lies
            // outside the circle is missed.
            return Engine.objects.Where(o => Engine.Live(o) && o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<Collider2D>())
                .Where(c => c.enabled && Vector2.Distance(c.transform.position, point) <= radius)
                .ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -1)
        {
            // This stub always returns an empty hit whose collider is null, unlike Unity, which
            // reports the first collider along the ray.
            return new RaycastHit2D();
        }
    }
}
