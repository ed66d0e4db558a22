// Stand-in for Unity 4's Ray and RaycastHit (UnityEngine).
using System;

namespace UnityEngine {
    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit {
        public Transform transform;
        public Vector3 point;
        public float distance;
    }
}
