// Stand-in for the waypoint mover asset: there is no nav mesh here, so the walker stands still;
// Stop() switches the mover off, as stopping it does in the asset.
using UnityEngine;

namespace SWS
{
    public class navMove : MonoBehaviour
    {
        public void Stop()
        {
            enabled = false;
        }
    }
}
