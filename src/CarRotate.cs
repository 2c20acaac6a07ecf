/*
 * Every frame, turns the object to face its Rigidbody's horizontal velocity. Speeds below 0.1
 * units per second are ignored, so a stopped body keeps its heading.
 */
using UnityEngine;

public class CarRotate : MonoBehaviour
{
    private Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        Vector3 velocity = rb.velocity;
        Vector3 direction = new Vector3(velocity.x, 0f, velocity.z);

        if (direction.sqrMagnitude > 0.01f)
        {
            Quaternion targetRot = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 5f);
        }
    }

}
