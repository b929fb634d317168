// Stand-in for UnityEngine 2D physics (Unity engine): state only, no simulation; queries find nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }
    }

    // Kept values only: no simulation runs, so velocity changes only when set, and AddForce
    // has no effect on it.
    public sealed class Rigidbody2D : Component
    {
        private bool m_Simulated = true;

        public bool simulated
        {
            get { return m_Simulated; }
            set { m_Simulated = value; }
        }

        public bool isKinematic { get; set; }

        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force)
        {
        }
    }

    // What a contact callback receives: made from the other object's collider by whoever fires
    // the callback (no simulation runs here).
    public class Collision2D
    {
        private readonly Collider2D m_Collider;

        public Collision2D(Collider2D collider)
        {
            m_Collider = collider;
        }

        public GameObject gameObject
        {
            get { return m_Collider != null ? m_Collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }
    }

    public static class Physics2D
    {
        private static Vector2 s_Gravity = new Vector2(0f, -9.81f);
        private static readonly HashSet<(Collider2D, Collider2D)> s_IgnoredPairs = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore)
            {
                s_IgnoredPairs.Add((collider1, collider2));
                s_IgnoredPairs.Add((collider2, collider1));
            }
            else
            {
                s_IgnoredPairs.Remove((collider1, collider2));
                s_IgnoredPairs.Remove((collider2, collider1));
            }
        }
    }

    public class Effector2D : Behaviour
    {
    }

    public class AreaEffector2D : Effector2D
    {
        public float forceMagnitude { get; set; }
    }

    public class PointEffector2D : Effector2D
    {
        public float forceMagnitude { get; set; }
    }
}
