/*
 * Holds one shared set of vacancy tuning values: a rent chance and a leave chance on a 0 to 100
 * scale, plus a rent payment. Any caller can announce a vacancy check through a static event.
 * Subscribers receive each check and can read the values through Instance. The first manager to
 * wake becomes that instance, and later copies destroy their own GameObject.
 */
using System;
using UnityEngine;
using MyScripts.GameCore;

namespace MyScripts.GameDesign.VacancySystem
{
    /*
     * =================================================================================================================
	 * Vacancy House Manager:
	 * The manager that controls each vacancy house instances.
	 * =================================================================================================================
	 */
    public class VacancyHouseManager : JokerBehaviour
    {
        #region Variables 

        /// <summary>
        /// These are percentages limited to 0–100 in the inspector; the manager only exposes them
        /// and never rolls against them itself.
        /// </summary>
        [SerializeField] [Range(0f, 100f)] private float _chanceToRent = 50;
        [SerializeField] [Range(0f, 100f)] private float _chanceToLeave = 30;

        [SerializeField] [Range(0f, 1000f)] private int _rentPayment = 800;
        public float GetChanceToRent => _chanceToRent;
        public float GetChanceToLeave => _chanceToLeave;
        public int GetRentPayment => _rentPayment;
        
        #endregion
        
        #region Singleton 

        public static VacancyHouseManager Instance { get; private set; }
        private void Awake()
        {
            // Keeps the first instance: a second manager destroys its whole GameObject and returns
            // before it can overwrite Instance.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }
        
        #endregion

        #region Events

        public delegate void _OnVacancyHouseCheck();
        /// <summary>
        /// Check vacancy houses for new tenants.
        /// </summary>
        public static event _OnVacancyHouseCheck OnVacancyHouseCheck;

        #endregion

        /// <summary>
        /// Do a card for each of the vacancy houses.
        /// </summary>
        public void VacancyHouseCheck()
        {
            // The null-conditional invoke makes a check with no subscribers a no-op; subscribed
            // handlers run synchronously in the order they were added.
            OnVacancyHouseCheck?.Invoke();
        }
    }
}
