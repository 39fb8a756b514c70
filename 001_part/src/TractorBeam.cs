/*
 * A networked ability that spends 10 aether to pull the controller's pickup target toward the
 * plane. Clients send the request through a server RPC. The server repeats the checks, spends the
 * aether and runs a coroutine that sets the pickup's rigidbody velocity every frame. While one
 * pull is running, later requests are ignored.
 */
using System.Collections;
using UnityEngine;
using Unity.Netcode;

[RequireComponent(typeof(Controller), typeof(PlaneAbilitySet))]
public class TractorBeam : NetworkBehaviour
{
    private Controller controller;
    private PlaneAbilitySet abilityHandler;
    public float Range = 500;
    [SerializeField] private float pullSpeed = 500;
    private Coroutine pullRoutine;

    public void Start()
    {
        controller = GetComponent<Controller>();
        abilityHandler = GetComponent<PlaneAbilitySet>();
    }

    public void Fire()
    {
        // These local checks skip an RPC that would be refused; the server checks again in
        // TryFire.
        if (pullRoutine != null) return;
        if (!abilityHandler.HasEnoughAether(10)) return;
        if (IsServer) TryFire();
        else FireServerRpc();
    }

    [ServerRpc]
    private void FireServerRpc()
    {
        TryFire();
    }

    private void TryFire()
    {
        if(pullRoutine!=null)
        {
            Debug.Log("Still pulling");
            return;
        }
        if (!abilityHandler.HasEnoughAether(10)) return;
        if (!controller.TryGetPickupTarget(out PickUp pickup))
            return;
        // Aether is spent only once a pickup target has been found.
        abilityHandler.SpendAether(10);
        pullRoutine = StartCoroutine(PullRoutine(pickup));
    }

    private IEnumerator PullRoutine(PickUp pickup)
    {
        var rb = pickup.GetComponent<Rigidbody>();

        // Pulls until the pickup is inactive or within 1 unit of the controller, then stops it.
        while (pickup.isActive.Value && Vector3.Distance(pickup.transform.position, controller.transform.position) > 1)
        {
            Vector3 dir = (controller.transform.position - pickup.transform.position).normalized;
            rb.linearVelocity = pullSpeed * dir;
            yield return null; // wait next frame
        }

        rb.linearVelocity = Vector3.zero;
        pullRoutine = null;
        Debug.Log("done pulling");
    }
}
