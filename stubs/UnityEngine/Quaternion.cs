// Stand-in for Unity 4's Quaternion (UnityEngine): a rotation kept as Euler angles (degrees).
using System;

namespace UnityEngine {
    public struct Quaternion {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 e) { Quaternion q; q.eulerAngles = e; return q; }

        public override string ToString() { return eulerAngles.ToString(); }
    }
}
