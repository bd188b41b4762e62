// Plain stand-in for the Unity engine: bodies, colliders, and the renderer's pieces (materials, gizmos).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Prints its components with default float formatting in this stub, unlike Unity, which rounds
    /// each to three decimals.
    /// </summary>
    public class Rigidbody : Component
    {
        internal Vector3 force;
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Acts over the next physics step.
        public void AddForce(Vector3 force) => this.force += force;
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => FormattableString.Invariant($"RGBA({r}, {g}, {b}, {a})");
    }

    // The renderer's stand-in writes what it draws.
    public static class Gizmos
    {
        public static Color color;

        public static void DrawCube(Vector3 center, Vector3 size) => Debug.Log($"Gizmos.DrawCube center {center} size {size} {color}");
    }
}
