/*
 * Moves a platform back and forth between two marker transforms at the speed Bounce holds in
 * platformSpeed, so platforms speed up with each jump. Start picks at random which end to head for
 * first.
 */
using UnityEngine;

public class MovingPlatforms : MonoBehaviour
{
    public GameObject playerObj;
    public Transform platform;
    public Transform startTransform;
    public Transform endTransform;

    private Vector3 direction;
    private Bounce bounceScript;
    private Transform destination;

    void Start()
    {
        bounceScript = playerObj.GetComponent<Bounce>();
        int firstRandom = Random.Range(1, 3);

        switch (firstRandom)
        {
            case 1:
                SetDestination(startTransform);
                break;
            case 2:
                SetDestination(endTransform);
                break;
        }
    }

    void FixedUpdate()
    {
        Rigidbody platformRigidbody = platform.GetComponent<Rigidbody>();

        // Step length is platformSpeed times the fixed step: at 1.5 and 0.02 s that is 0.03 units.
        platformRigidbody.MovePosition(platform.position + (direction * bounceScript.platformSpeed * Time.fixedDeltaTime));

        // Within one step of the target, the destination flips and the direction is recomputed
        // from the current position.
        if (Vector3.Distance(platform.position, destination.position) < bounceScript.platformSpeed * Time.fixedDeltaTime)
        {
            SetDestination(destination == startTransform ? endTransform : startTransform);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(startTransform.position, platform.localScale);
        Gizmos.DrawWireCube(endTransform.position, platform.localScale);
    }

    private void SetDestination(Transform dest)
    {
        destination = dest;
        direction = (destination.position - platform.position).normalized;
    }
}
