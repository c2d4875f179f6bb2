/*
 * Holds one reference to the knife button that was last set, so DeactivateCurrentShopItem can
 * unmark it. Calling it after a new item is set would unmark the new one, and calling it before
 * any item is set does nothing.
 */
using UnityEngine;

namespace TowerKnife
{
    /// <summary>
    /// Remembers which knife button in the shop carries the mark.
    /// </summary>
    public class MenuController : MonoBehaviour
    {
        public static MenuController Instance;

        private SelectKnifeButton currentShopItem;

        private void Awake()
        {
            Instance = this;
        }

        public void SetCurrentShopItem(SelectKnifeButton _item)
        {
            currentShopItem = _item;
        }

        public void DeactivateCurrentShopItem()
        {
            if (currentShopItem != null)
            {
                currentShopItem.DeactivateItem();
            }
        }
    }
}
