// Stand-in for UnityEngine.Collision and ContactPoint (engine collision report): what OnCollisionEnter/Stay receive,
// built by the host for the collider that was hit.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    public class Collision
    {
        /// <summary>A report of touching <paramref name="other"/>, with the given contact points.</summary>
        internal Collision(Collider other, ContactPoint[] contacts)
        {
            collider = other;
            this.contacts = contacts ?? new ContactPoint[0];
        }

        /// <summary>
        /// The report <paramref name="self"/> receives on touching <paramref name="other"/>: one contact at the point of
        /// <paramref name="other"/> nearest to <paramref name="self"/>, its normal pointing toward <paramref name="self"/>.
        /// </summary>
        internal static Collision Between(Collider self, Collider other)
        {
            Shape a = self.WorldShape(), b = other.WorldShape();
            if (a == null || b == null) return new Collision(other, new[] { new ContactPoint(other.transform.position, Vector3.up) });
            Shape.Gap(a, b, out Vector3 onSelf, out Vector3 onOther);
            Vector3 n = onSelf - onOther;
            n = n.sqrMagnitude > 1e-12f ? n.normalized : (a.CoreCenter - b.CoreCenter).normalized;
            return new Collision(other, new[] { new ContactPoint(onOther, n) });
        }

        /// <summary>The collider that was hit.</summary>
        public Collider collider { get; }

        /// <summary>The Rigidbody of the object hit, or null.</summary>
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;

        /// <summary>The object hit: the body's object when the collider belongs to a Rigidbody, else the collider's.</summary>
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;

        public Transform transform => gameObject?.transform;

        public ContactPoint[] contacts { get; }
    }
}
