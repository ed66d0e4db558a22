// Stand-in for Unity 4's Ray and RaycastHit (UnityEngine).
using System;

namespace UnityEngine {
    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit {
        public Transform transform;
        public float distance;
    }
}
