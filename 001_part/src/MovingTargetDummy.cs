/*
 * Flies a gravity-free rigidbody between random points inside a box centred on the world origin,
 * pausing at each one. FixedUpdate steers velocity toward the current point until it is within the
 * reach threshold. A coroutine then waits and picks the next point, and waitingForNext stops that
 * coroutine from restarting on every physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MovingTargetDummy : MonoBehaviour
{
    public float moveSpeed = 25f;
    public Vector3 moveBounds = new Vector3(300, 150, 300);
    public float pauseBetweenMoves = 0.5f;
    public float targetReachThreshold = 2f;

    Vector3 currentTarget;
    Rigidbody rb;
    bool waitingForNext;


    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        rb.useGravity = false;
        rb.linearDamping = 1f;
        PickNewDestination();
    }

    void FixedUpdate()
    {
        Vector3 dir = currentTarget - transform.position;
        float dist = dir.magnitude;

        if (dist <= targetReachThreshold)
        {
            if (!waitingForNext)
            {
                waitingForNext = true;
                StartCoroutine(WaitAndPickNew());
            }
        }
        else
        {
            Vector3 desiredVel = dir.normalized * moveSpeed;
            // Each physics step moves 10% of the way to the desired velocity, giving smooth turns;
            // from rest at speed 25, the first step reaches 2.5.
            rb.linearVelocity = Vector3.Lerp(rb.linearVelocity, desiredVel, 0.1f);
            transform.rotation = Quaternion.LookRotation(rb.linearVelocity.normalized);
        }
    }

    System.Collections.IEnumerator WaitAndPickNew()
    {
        yield return new WaitForSeconds(pauseBetweenMoves);
        PickNewDestination();
        waitingForNext = false;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // The stopped coroutine never clears the flag itself, so without this the dummy would stay
        // parked at its target after being re-enabled.
        waitingForNext = false;
    }

    void PickNewDestination()
    {
        // Height is drawn from 5 up to moveBounds.y, so points never drop below y 5, while x and z
        // span the full plus-or-minus bounds.
        currentTarget = new Vector3(
            Random.Range(-moveBounds.x, moveBounds.x),
            Random.Range(5f, moveBounds.y),
            Random.Range(-moveBounds.z, moveBounds.z)
        );
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // The size is doubled because moveBounds holds half-extents, matching the range used in
        // PickNewDestination.
        Gizmos.DrawWireCube(Vector3.zero, moveBounds * 2);
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(currentTarget, 2f);
    }
}
