/*
 * Store screen whose buttons send a product id to the purchase client or ask it to restore
 * purchases. A successful purchase is handled by IntegrationManager, which unlocks the matching
 * books.
 */
using UnityEngine;

namespace ArBookApp
{
    public class View_BookStore : UIView
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public override void Awake()
        {
            base.Awake();
        }
        public override void Show()
        {
            base.Show();
        }
        public override void Hide()
        {
            base.Hide();
        }

        public void OnBookBuyClicked(string _BookID)
        {
            UM_InAppPurchaseManager.Client.Purchase(_BookID);       
        }

        public void OnRestorePurchasesClicked()
        {
            UM_InAppPurchaseManager.Client.RestorePurchases();
        }
    }
}
