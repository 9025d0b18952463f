/*
 * Exposes two public boolean flags, record and play, on a component.
 */
using UnityEngine;

public class GhostVehicle : MonoBehaviour {

    public bool record;

    public bool play;

}
