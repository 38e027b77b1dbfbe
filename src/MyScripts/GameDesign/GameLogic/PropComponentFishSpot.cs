/*
 * Keeps the fish visuals of a fishing spot in step with the season and picks a random fish item
 * for the current season. On each season change every visual group is hidden, and the group for
 * the new season is shown only if the prop's item drop is enabled. Both the visuals and the fish
 * pick index _fishListPerSeason by the season enum cast to int, so the array must follow that
 * enum's order.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic {
	
	public class PropComponentFishSpot : JokerBehaviour {

        [SerializeField]
        private ArrayListPerSeason[] _fishListPerSeason;
		private InteractionHandler _interactionHandler;
		
		public bool IsThereFishAvailable => _interactionHandler.GetPropItemDropEnabled;

		private void Start() {
			_interactionHandler = GetComponent<InteractionHandler>();
			TimeWeatherManager.OnSeasonChanged += SeasonChange;
		}

		private void OnDestroy() {
			TimeWeatherManager.OnSeasonChanged -= SeasonChange;
		}

		private void SeasonChange(Season newSeason) {

			for (int i = 0; i < _fishListPerSeason.Length; i++) {
				for (int j = 0; j < _fishListPerSeason[i].ListOfObjects.Length; j++) {
					_fishListPerSeason[i].ListOfObjects[j].SetActive(false);
				}
			}

			if (!IsThereFishAvailable) return;
			
			int index;
			index = (int) newSeason;
			
			for (int i = 0; i < _fishListPerSeason[index].ListOfObjects.Length; i++) {
				_fishListPerSeason[index].ListOfObjects[i].SetActive(true);
			}
		}

		public ItemData GetFishFromSeason {
			get {
				ItemData[] listOfFish = _fishListPerSeason[(int)GameManager.Instance.GetCurrentSeason].ListOfItems;
				// The int overload of Random.Range excludes its upper bound, so any index from 0
				// to Length - 1 can be picked.
				return (listOfFish[Random.Range(0,listOfFish.Length)]);
			}
		}
		
		public void SetAsInteracted() {
			_interactionHandler.PropSetAsInteracted(0.5f, true);
		}
	}
}
