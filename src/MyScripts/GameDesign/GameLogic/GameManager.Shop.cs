using MyScripts.GameCore;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager
    {
        #region Shop window buttons (player-run shop)

        /// <summary>
        /// Shop: the open/closed buttons: the shop (its save and tourists) opens or closes, and the window shows it.
        /// </summary>
        public void ShopOpenToggle(bool isOpen)
        {
            tempShopInteracted.GetComponentShop.ShopOpenToggle(isOpen, true);
            playerHud.ShopIsOpenToggle(isOpen);
        }

        /// <summary>
        /// Shop: the coins button: what the tourists paid goes to the player.
        /// </summary>
        public void ShopCollectCoins()
        {
            var shop = tempShopInteracted.GetOwnedSaveData;
            var coins = shop.GetShopCoinsToCollect;
            if (coins <= 0)
            {
                return;
            }

            PlayerAddOrRemoveCoins(coins, FinanceTransaction.IncomeMisc);
            shop.ChangeCoinsToCollect(-coins);
            Online_PropShopChangeCoins(tempShopInteracted.GetOwnedIdOrSceneryId, -coins);
            playerHud.AudioTradePlay();
            ShopUpdateHud();
        }

        /// <summary>
        /// Shop: the window's close button: back to playing, the shop free for others.
        /// </summary>
        public void ShopClose()
        {
            Online_PropIsBusy(tempShopInteracted.GetOwnedIdOrSceneryId, false);
            tempShopInteracted = null;
            playerHud.ShopCloseMenu();
            SetGameState(GameState.Playing);
            CursorToggle(false, false);
        }

        #endregion
    }
}
