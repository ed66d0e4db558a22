/*
 * Pins the object's world y to lock_y every frame and leaves x and z free; lock_y stays 0 unless
 * code with access to this protected field changes it.
 */
using UnityEngine;

public class LockYAction : MonoBehaviour
{
    protected float lock_y = 0;

    private void Start()
    {

    }

    private void Update()
    {
        Vector3 v = transform.position;
        v.y = lock_y;
        transform.position = v;
    }
}
