/*
 * Connects the app to an ads and in-app purchase plugin. Purchase and billing-connection handlers
 * are registered in Awake, before Start connects the purchase client, and interstitial handlers
 * are attached in Start. A successful purchase unlocks books by writing their flags through
 * Prefrences, either for one book or for a fixed pack. The banner is created on first use and is
 * then shown or hidden by its stored id.
 */
using SA.iOS.GoogleMobileAds;
using UnityEngine;

namespace ArBookApp
{
    public class IntegrationManager : MonoBehaviour
    {
        int bannerId;
        bool IsBannerCreated = false;
        void Awake()
        {
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnConnectFinished;
        }
        void Start()
        {
            InitializeActions();
            UM_InAppPurchaseManager.Client.Connect();
        }
        void Update()
        {

        }
        void InitializeActions()
        {
            UM_AdManager.ResetActions();

            UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;
            UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
        }

        /// <summary>
        /// The interstitial handlers only log and then detach themselves, so each reacts once per
        /// InitializeActions; a failed load detaches all three.
        /// </summary>
        void HandleOnInterstitialClosed()
        {
            Debug.Log("Interstitial Ad was closed");
            UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
        }
        void HandleOnInterstitialLoadFail()
        {
            Debug.Log("Interstitial is failed to load");
            UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
            UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
        }

        void HandleOnInterstitialLoaded()
        {
            Debug.Log("Interstitial ad content ready");
            UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
        }

        public void CreateBanner()
        {
            // Guarded so plugin init and banner creation happen only on the first call; later
            // calls, made each time a book is opened, do nothing.
            if (!IsBannerCreated)
            {
                //You need to initialize plugin first.
                UM_AdManager.Init();
                bannerId = UM_AdManager.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
                IsBannerCreated = true;
            }
        }

        /// <summary>
        /// Uses the id stored by CreateBanner, so CreateBanner must have run first.
        /// </summary>
        public void ShowBanner()
        {
            UM_AdManager.ShowBanner(bannerId);
        }
        public void HideBanner()
        {
            UM_AdManager.HideBanner(bannerId);
        }


        private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
        {
            if (result.isSuccess)
            {
                // A product id containing "book" unlocks the single book whose number is the first
                // run of digits in the id, e.g. "book12" unlocks book 12; if TryParse fails, the
                // id is left at 0.
                if (result.product.id.Contains("book"))
                {
                    int.TryParse(System.Text.RegularExpressions.Regex.Match(result.product.id, @"\d+").Value, out int bookId);
                    Prefrences.SetBookStatus(bookId);
                }

                else
                {
                    // Any other id is read as a pack number in the same way. The packs are nested:
                    // pack 1 unlocks four books, pack 2 those four plus four more, and pack 3
                    // those eight plus six more. Any other number unlocks nothing.
                    int.TryParse(System.Text.RegularExpressions.Regex.Match(result.product.id, @"\d+").Value, out int packId);
                    if (packId == 1)
                    {
                        int[] _bookArray = { 4, 3, 10, 5 };
                        for (int i = 0; i < _bookArray.Length; i++)
                        {
                            Prefrences.SetBookStatus(_bookArray[i]);
                        }
                    }
                    else if (packId == 2)
                    {
                        int[] _bookArray = { 4, 3, 10, 5, 1, 11, 6, 9 };
                        for (int i = 0; i < _bookArray.Length; i++)
                        {
                            Prefrences.SetBookStatus(_bookArray[i]);
                        }
                    }
                    else if (packId == 3)
                    {
                        int[] _bookArray = { 4, 3, 10, 5, 1, 11, 6, 9, 2, 12, 7, 8, 13, 14 };
                        for (int i = 0; i < _bookArray.Length; i++)
                        {
                            Prefrences.SetBookStatus(_bookArray[i]);
                        }
                    }
                }
            }
        }

        private void OnConnectFinished(UM_BillingConnectionResult result)
        {
        }
    }
}
