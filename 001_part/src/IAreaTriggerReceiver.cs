/*
 * Callbacks for objects told when a collider enters or leaves an area trigger.
 */
using UnityEngine;

public interface IAreaTriggerReceiver
{
  void HandleAreaTriggerEnter(Collider other);
  void HandleAreaTriggerExit(Collider other);
}
