/*
 * Holds the design-time settings of one enemy creature type as a Unity ScriptableObject asset: its
 * id, prefab, death drops, coin range, health, XP reward, and attack and pursuit tuning. Every
 * value is set in the Inspector through private serialized fields and is exposed only through
 * read-only properties, so other code can read an asset's data but not change it at runtime. Only
 * the localization key, the pirate check and the attack damage are computed; every other property
 * returns its stored field as is.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    public class CreatureEnemyData : ScriptableObject
    {
        [Header("======== SETUP")] 
        [SerializeField] private CreatureEnemyId creatureId;
        [SerializeField] private GameObject creaturePrefab;

        [Tooltip("Items to drop when this creature is killed. The quantity is the max random quantity.")]
        [SerializeField] private ItemDataQuantity[] itemsToDropOnDeath;

        [Tooltip(
            "Items to drop when this creature is killed, but random, it will pick ONE. Quantity is random.")]
        [SerializeField] private ItemDataQuantity[] _itemsRndToDropOnDeath;

        [Tooltip("Includes poison damage to player?")]
        [SerializeField] private bool _attackHasPoison;

        [Header("======== BAG OF COINS ONLY")]
        [Tooltip("In case the creature drops a Bag of Coins item type, the amount will be from here.")]
        [SerializeField] private int _minCoinsToGive;
        [Tooltip("In case the creature drops a Bag of Coins item type, the amount will be from here.")]
        [SerializeField] private int _maxCoinsToGive;

        [Header("======== ENEMY DATA")]
        [Tooltip("Maximum health (it can be above 100.")]
        [SerializeField] private float healthMax = 100;

        [Tooltip("XP to give to player for the Combat skill.")]
        [SerializeField] private int xpOnDeath = 10;

        [Header("======== ATTACK DATA")]
        [Tooltip("Radius to start attacking an enemy.")]
        [SerializeField] private float attachSearchRadius = 9.0f;

        [Tooltip("Minimum distance to be from the target, to start attacking.")]
        [SerializeField] private float attackMinDistance = 1.2f;

        [Tooltip("Minimum timer to wait before the next attack.")]
        [SerializeField] private float timeBetweenAttacks = 2;

        [Tooltip("The distance that, if the player is in, it will hit.")]
        [SerializeField] private float attackHitDistance = 1;

        [Tooltip("The radius where the player needs to be in to consider a hit.")]
        [SerializeField] private float attackRadius = 1;

        [Tooltip("Damage this creature can deliver.")]
        [SerializeField] private float attackDamageMin = 5;

        [Tooltip("Damage this creature can deliver.")]
        [SerializeField] private float attackDamageMax = 10;

        [Tooltip("How far should the player be to give up.")]
        [SerializeField] private float giveUpDistance = 12;

        [Tooltip("Timer to give poison damage.")]
        [SerializeField] private float _poisonTimer = 5f;

        public CreatureEnemyId GetCreatureId => creatureId;
        /// <summary>
        /// The key is built from the enum's underlying integer, not its name, so an id whose value
        /// is 3 yields "creature_3"; renumbering CreatureEnemyId values shifts which localization
        /// entry each creature maps to.
        /// </summary>
        public string GetLocalizationName => "creature_" + (int)creatureId;
        public GameObject GetCreaturePrefab => creaturePrefab;

        /// <summary>
        /// True for exactly nine ids: Pirate_A to Pirate_F and PirateBoss_A to PirateBoss_C. Any
        /// new pirate id must be added here to count.
        /// </summary>
        public bool IsPirate =>
            creatureId == CreatureEnemyId.Pirate_A ||
            creatureId == CreatureEnemyId.Pirate_B ||
            creatureId == CreatureEnemyId.Pirate_C ||
            creatureId == CreatureEnemyId.Pirate_D ||
            creatureId == CreatureEnemyId.Pirate_E ||
            creatureId == CreatureEnemyId.Pirate_F ||
            creatureId == CreatureEnemyId.PirateBoss_A ||
            creatureId == CreatureEnemyId.PirateBoss_B ||
            creatureId == CreatureEnemyId.PirateBoss_C
            ;

        public float GetHealthMax => healthMax;
        public int GetXpOnDeath => xpOnDeath;

        public ItemDataQuantity[] GetItemsToDropOnDeath => itemsToDropOnDeath;
        public ItemDataQuantity[] GetItemsRndToDropOnDeath => _itemsRndToDropOnDeath;
        public float GetAttachSearchRadius => attachSearchRadius;

        public float GetAttackMinDistance => attackMinDistance;
        public float GetTimeBetweenAttacks => timeBetweenAttacks;
        public float GetAttackHitDistance => attackHitDistance;
        public float GetAttackRadius => attackRadius;
        /// <summary>
        /// Rolls a fresh value on every read using Unity's float Random.Range, which includes both
        /// ends, so with the defaults 5 and 10 two reads might give 6.3 and 9.8. Cache the result
        /// if one hit must use a single number.
        /// </summary>
        public float GetAttackDamage => Random.Range(attackDamageMin, attackDamageMax);

        public float GetGiveUpDistance => giveUpDistance;
        public bool GetAttackHasPoison => _attackHasPoison;
        public float GetPoisonTimer => _poisonTimer;
        public int GetMinCoinsToGive => _minCoinsToGive;
        public int GetMaxCoinsToGive => _maxCoinsToGive;
    }
}
