/*
 * Hides or shows a road border when a collider tagged "PropGround" enters this trigger, but only
 * when this tag's connection type is Road. The entering object must carry an InteractionHandler
 * that exposes a road component, and a border object must be assigned. A non-sidewalk tag hides
 * the border whenever those conditions hold. A sidewalk tag hides it only if the other road is
 * also a sidewalk, and otherwise turns it back on.
 */
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.Serialization;

namespace MyScripts.GameDesign.GameLogic
{
    public class CreationConnectionTag : MonoBehaviour
    {
        [SerializeField] private BuildConnectionType connectionType;

        [Tooltip("If it finds a border, it will disabled it.")] [SerializeField]
        private GameObject borderConnected;

        [Tooltip("If sidewalk, it will only disable the border for other sidewalks.")] [SerializeField]
        private bool isSideWalk;

        /// <summary>
        /// Read-only access to the serialized connection type; the trigger logic below only acts
        /// when this is Road.
        /// </summary>
        public BuildConnectionType GetConnectionType => connectionType;

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("PropGround") &&
                connectionType == BuildConnectionType.Road)
            {
                var thisConnection = other.GetComponent<InteractionHandler>();
                // Colliders tagged "PropGround" that have no InteractionHandler are skipped
                // without changing the border.
                if (thisConnection == null)
                {
                    return;
                }

                if (thisConnection.GetComponentRoad != null && borderConnected != null)
                {
                    // If it is sidewalk, check if road is sidewalk...
                    if (isSideWalk && thisConnection.GetComponentRoad.IsSideWalk)
                    {
                        borderConnected.SetActive(false);
                    }
                    else // If not, just destroy the border...
                    {
                        // Sidewalk tag meeting a road that is not a sidewalk: the border is forced
                        // active, so a border hidden by an earlier sidewalk contact reappears.
                        if (!isSideWalk)
                        {
                            borderConnected.SetActive(false);
                        }
                        else
                        {
                            borderConnected.SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
