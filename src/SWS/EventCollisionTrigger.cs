/*
 * Fires one UnityEvent when something enters the trigger or collides, each path gated by its own
 * flag, and can blast nearby rigidbodies outward.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

namespace SWS
{
/// <summary>
/// Calls an unity event when player collides or enters the trigger.
/// </summary>
    public class EventCollisionTrigger : MonoBehaviour
    {
        public UnityEvent myEvent;

        /// <summary>
        /// Both flags default to true, so unless one is cleared, each kind of contact fires the
        /// event.
        /// </summary>
        public bool onTrigger = true;
        public bool onCollision = true;

        void OnTriggerEnter(Collider other)
        {
            if (!onTrigger) return;
            myEvent.Invoke();
        }

        void OnCollisionEnter(Collision other)
        {
            if (!onCollision) return;
            myEvent.Invoke();
        }

        /// <summary>
        /// Uses a fixed 5-unit radius around this object and an upward modifier of 100.
        /// </summary>
        public void ApplyForce(int power)
        {
            Vector3 pos = transform.position;
            float radius = 5;

            Collider[] cols = Physics.OverlapSphere(pos, radius);
            foreach (Collider col in cols)
            {
                navMove move = col.GetComponent<navMove>();
                if (move != null)
                {
                    move.Stop();
                    // Disabling the agent and the trigger flag lets physics, not navigation, move
                    // the object.
                    col.GetComponent<NavMeshAgent>().enabled = false;
                    col.isTrigger = false;
                }

                Rigidbody body = col.GetComponent<Rigidbody>();
                if (body != null)
                    body.AddExplosionForce(power, pos, radius, 100);
            }
        }
    }
}
