/*
 * Shop button for one knife index. On Start it marks itself if that knife is the saved choice. On
 * click it clears the previously current item, saves its index and registers itself with
 * MenuController as current.
 */
using UnityEngine;

namespace TowerKnife
{
    public class SelectKnifeButton : MonoBehaviour
    {
        public int knifeIndex;
        public GameObject activeIcon;

        private void Start()
        {
            if (GameSettings.Instance.playerKnife == knifeIndex)
            {
                activeIcon.SetActive(true);
                MenuController.Instance.SetCurrentShopItem(this);
            }
        }
        
        public void SetActiveKnife()
        {
            // The old item is cleared before this button is registered, so this button's own icon
            // stays on.
            MenuController.Instance.DeactivateCurrentShopItem();
            activeIcon.SetActive(true);
            
            GameSettings.Instance.SavePlayerKnife(knifeIndex);
            MenuController.Instance.SetCurrentShopItem(this);
        }
        
        public void DeactivateItem()
        {
            activeIcon.SetActive(false);
        }
    }
}
