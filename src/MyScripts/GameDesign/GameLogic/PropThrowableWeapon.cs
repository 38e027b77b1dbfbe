/*
 * A thrown explosive: ThrowSetup launches it, and it then explodes either after touching a
 * ground-layer trigger or after a countdown, depending on explodeOnImpact. Start arms it through
 * setupDone, the trigger or the timer sets explosionActivated, and Update carries out the
 * explosion once. The explosion hides the graphics, plays an effect, damages players, props and
 * enemies in a sphere, drops the collider and asks GameManager to remove the object, by online id
 * and only on the master in multiplayer.
 */
using MyScripts.GameCore;
using MyScripts.Multiplayer;
using UnityEngine;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.GameLogic
{
    [RequireComponent(typeof(Rigidbody))]
    public class PropThrowableWeapon : JokerBehaviour
    {
        [Header("======== MULTIPLAYER")]
        [SerializeField, Tooltip("Data for multiplayer to help this class.")] private MultiplayerThrowableItem _multiplayerThrowableItem;
        
        [Header("======== SETUP")]
        [SerializeField, Tooltip("Throw force to move the object")] private float throwForce = 600f;
        [SerializeField, Tooltip("Which item will be used as reference and damage power.")] private ItemSystem.ItemData itemReference;
        [SerializeField, Tooltip("What layers does this item will stop moving?")] private LayerMask layersAsGrounds;
        [SerializeField, Tooltip("What layers does this item will hit when it explodes?")] private LayerMask layersToHit;
        [SerializeField, Tooltip("Is this explosion on impact or delayed (like a dynamite)?")] private bool explodeOnImpact;
        [SerializeField, Tooltip("Direction to make it more fun, consider using higher Y")] private Vector3 extraDirection;
        [SerializeField, Tooltip("When activated, it will impact with targets on given layers."), ReadOnly] private bool explosionActivated;
        [SerializeField, Tooltip("Already exploded?."), ReadOnly] private bool exploded;
        
        [Header("======== DELAYED")]
        [SerializeField, Tooltip("Seconds to explode and hit objects")] private float timeToExplode = 3f;
        [SerializeField, Tooltip("Radius of explosion")] private float explosionRadius = 3f;
        [SerializeField, ReadOnly] private float currentTimer;

        [Header("======== GRAPHICS")]
        [SerializeField, Tooltip("Graphics of the object, without the hit explosion/fx")] private GameObject graphicsNormal;
        [SerializeField] private Transform graphicsExplosion;
        
        private bool setupDone;
        
        private Rigidbody myRigidbody;
        private Transform myTransform;
        private Collider _myCollider;

        /// <summary>
        /// Resets the countdown and both flags, and sets setupDone last, so the trigger and Update
        /// ignore anything that happens before this runs.
        /// </summary>
        private void Start()
        {
            graphicsNormal.SetActive(true);
            currentTimer = timeToExplode;

            explosionActivated = false;
            exploded = false;

            GetReferences();
            
            setupDone = true;
        }
        
        private void GetReferences()
        {
            if (myRigidbody == null)
            {
                myRigidbody = GetComponent<Rigidbody>();
            }
            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }
            if (_multiplayerThrowableItem == null)
            {
                _multiplayerThrowableItem = GetComponent<MultiplayerThrowableItem>();
            }
            if (_myCollider == null)
            {
                _myCollider = GetComponent<Collider>();
            }
        }
        
        /// <summary>
        /// Fetches references itself since it may run before Start; with direction (1,0,0),
        /// extraDirection (0,0.5,0) and force 600 the impulse is (600,300,0).
        /// </summary>
        public void ThrowSetup(Vector3 direction)
        {
            GetReferences();
            myRigidbody.AddForce((direction + extraDirection) * throwForce, ForceMode.Impulse);
        }

        // Explodes on impact
        private void OnTriggerEnter(Collider other)
        {
            if (!setupDone)
                return;
            
            if (!explodeOnImpact)
                return;
            
            // Layer mask test: an object on layer 8 gives 1 << 8 = 256, and the AND is non-zero
            // only if that bit is set in layersAsGrounds. This only flags the explosion; Update
            // carries it out.
            if ((layersAsGrounds.value & (1 << other.gameObject.layer)) != 0)
            {
                explosionActivated = true;
            }
        }

        // Explodes after a few seconds. Great for bombs
        private void Update()
        {
            if (!setupDone)
                return;
            
            if (exploded)
                return;
            
            // Delayed mode: with timeToExplode 3 the timer drops by each frame's delta time, and
            // the frame it reaches zero only sets the flag and returns, so the blast happens on
            // the next frame.
            if (!explodeOnImpact && currentTimer > 0f)
            {
                currentTimer -= Time.deltaTime;
                if (currentTimer <= 0f)
                {
                    explosionActivated = true;
                }
                
                return;
            }
            
            if (!explosionActivated)
                return;
            
            // The blast runs once, because exploded is set below and stops Update at its top on
            // later frames.
            graphicsNormal.SetActive(false);

            VfxSystem.Instance.CallVFx(10, graphicsExplosion.position, Quaternion.identity, false);
            
            // The buffer holds 20 entries, so at most 20 hits are handled; the sphere of
            // explosionRadius is swept only 0.2 units along forward and filtered by layersToHit.
            var hits = new RaycastHit[20];
            var hitsAmount = Physics.SphereCastNonAlloc(myTransform.position, explosionRadius, myTransform.forward, hits, 0.2f, layersToHit);
            for (var i = 0; i < hitsAmount; i++)
            {
                var hit = hits[i].transform;
                // Each hit is routed by tag to its own damage method, all using the item's damage
                // range; objects with any other tag are skipped.
                if (hit.CompareTag("Player"))
                {
                    hit.GetComponent<Characters.PlayerController>().TakeExplosionDamage(itemReference.GetDamageRange);
                    continue;
                }
                if (hit.CompareTag("PropNormal"))
                {
                    hit.GetComponent<InteractionHandler>().TakeExplosionDamage(itemReference.GetDamageRange);
                    continue;
                }
                if (hit.CompareTag("Enemy"))
                {
                    hit.GetComponent<Creatures.CreatureController>().TakeDamage(itemReference.GetDamageRange, Vector3.zero, -1, true);
                }
            }

            exploded = true;
            
            if (_myCollider != null)
            {
                // Removing the collider stops further trigger events while the object waits to be
                // destroyed.
                Destroy(_myCollider);
            }
            
            // Non-master clients stop here and leave removal to the master's destroy by online id;
            // exploded still keeps their Update from repeating the blast.
            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    return;
                }
                GameManager.Instance.DestroyGameObject(_multiplayerThrowableItem.MyOnlineId);
                return;
            }
            GameManager.Instance.DestroyGameObject(gameObject);
        }
    }
}
