/*
 * Drives the reading screen for whichever book the book manager holds as current. Show fills the
 * object strip with one tappable thumbnail per book object and sets the language toggles from the
 * book's audio flags and the stored preference. It also shows or hides the 2D image panel by book
 * type, then asks the book manager for the first object's 3D model. Each thumbnail's ObjectButton
 * holds its object id and receives the click. LoadBook either starts the load coroutine, kept in
 * _Download for StopDownloading and reported through SetProgress and DisableLoading, or requests
 * an in-app purchase. Hide removes the banner and closes the settings and loading overlays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
namespace ArBookApp
{
    /// <summary>
    /// Contains refrences and logic for the in-book screen
    /// </summary>
    public class View_InBook : UIView
    {
        #region PublicVariables
        public Image ImageToDisplay;
        public ScrollRect _ObjectsDisplayScroll;
        public RectTransform SideMenu;
        public ToggleGroup _LangTogGroup;
        public Toggle _EnglishTog;
        public Toggle _HindiTog;
        public GameObject SettingsMenu;
        public GameObject Loading;
        public Image _Progress;
        #endregion


        #region Privatevariables
        /// <summary>
        /// Starts false, so the first side-menu tap opens the menu.
        /// </summary>
        bool IsOpen;

        /// <summary>
        /// Handle of the running book-load coroutine, kept so StopDownloading can stop it.
        /// </summary>
        public Coroutine _Download;
        #endregion
        void Start()
        {
        }
        #region UnityCallbacks
        void Update()
        {
        }
        #endregion
        public override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            AppManager.Instance._IntegrationManager.ShowBanner();

            // Thumbnails are appended to the strip, so earlier children remain until
            // ClearObjectScroll removes them.
            LoadBookObjectScroll(AppManager.Instance._BookManager._currentBook);
            OnBookLoadedSetToggleStatus();
            if (AppManager.Instance._BookManager._currentBook._bookType == BookType.ModelWithImage)
            {
                ImageToDisplay.enabled = true;
            }
            else
            {
                ImageToDisplay.enabled = false;
            }
            base.Show();
            // Index 0 means the current book must have at least one object, or this throws.
            AppManager.Instance._BookManager.Load3dModel(AppManager.Instance._BookManager._currentBook.ObjectsPerBook[0].ObjectId);
        }
        public override void Hide()
        {
            AppManager.Instance._IntegrationManager.HideBanner();
            // Closing both overlays here means neither is left open the next time the screen is
            // shown.
            SettingsMenu.SetActive(false);
            Loading.SetActive(false);
            base.Hide();
        }

        public void LoadBookObjectScroll(Book _loadedBook)
        {
            for (int i = 0; i < _loadedBook.ObjectsPerBook.Count; i++)
            {
                GameObject scrollItem = new GameObject("Object" + (i + 1));
                scrollItem.transform.SetParent(_ObjectsDisplayScroll.content);
                scrollItem.transform.localScale = Vector3.one;
                // Layer 5 is Unity's built-in UI layer, which lets the canvas raycasts reach the
                // button.
                scrollItem.layer = 5;
                scrollItem.AddComponent<RectTransform>();
                scrollItem.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                scrollItem.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
                scrollItem.AddComponent<Image>();
                scrollItem.GetComponent<Image>().sprite = _loadedBook.ObjectsPerBook[i]._2DImage;
                scrollItem.GetComponent<Image>().raycastTarget = true;
                scrollItem.AddComponent<Button>();
                // The button's image is the sprite image just added, so press tints apply to the
                // thumbnail itself.
                scrollItem.GetComponent<Button>().image = scrollItem.GetComponent<Image>();

                scrollItem.AddComponent<ObjectButton>();
                scrollItem.GetComponent<ObjectButton>().SetupId(_loadedBook.ObjectsPerBook[i].ObjectId);

                // A fresh event replaces the default onClick, so the item's own ObjectButton is
                // its only listener.
                Button.ButtonClickedEvent btnClickEvent = new Button.ButtonClickedEvent();
                btnClickEvent.AddListener(scrollItem.GetComponent<ObjectButton>().OnButtonClick);

                scrollItem.GetComponent<Button>().onClick = btnClickEvent;
            }
        }
        public void OnSideMenuButtonClicked()
        {
            // Killing a running slide first lets a quick second tap reverse the menu from where it
            // is instead of stacking tweens; the list's resize is completed, so that the new width
            // below starts from a whole one.
            if (DOTween.IsTweening(SideMenu))
            {
                SideMenu.DOKill();
                _ObjectsDisplayScroll.GetComponent<RectTransform>().DOKill(true);
            }
            // Opening and closing mirror each other: the menu slides 230 units and the list
            // shrinks or grows by the same 230 while shifting 115, half of that. For example, a
            // 1000-wide list becomes 770 on open and returns to 1000 on close.
            if (IsOpen)
            {
                IsOpen = false;
                SideMenu.DOAnchorPosX(-230f, .5f);
                _ObjectsDisplayScroll.GetComponent<RectTransform>().DOAnchorPosX(0, .5f);
                _ObjectsDisplayScroll.GetComponent<RectTransform>().DOSizeDelta(new Vector2(_ObjectsDisplayScroll.GetComponent<RectTransform>().sizeDelta.x + 230f, _ObjectsDisplayScroll.GetComponent<RectTransform>().sizeDelta.y), .5f);

            }
            else
            {
                IsOpen = true;
                SideMenu.DOAnchorPosX(0f, .5f);
                _ObjectsDisplayScroll.GetComponent<RectTransform>().DOAnchorPosX(115, .5f);
                _ObjectsDisplayScroll.GetComponent<RectTransform>().DOSizeDelta(new Vector2(_ObjectsDisplayScroll.GetComponent<RectTransform>().sizeDelta.x - 230f, _ObjectsDisplayScroll.GetComponent<RectTransform>().sizeDelta.y), .5f);
            }
        }

        public void OnSettingsClicked()
        {
            if (SettingsMenu.activeInHierarchy)
            {
                SettingsMenu.SetActive(false);
            }
            else
            {
                SettingsMenu.SetActive(true);
            }
        }

        public void Show2DImage(Sprite _Image)
        {
            ImageToDisplay.enabled = true;
            ImageToDisplay.sprite = _Image;
        }
        public void OnBookLoadedSetToggleStatus()
        {
            // Each toggle is usable only when the book has audio in that language.
            if (AppManager.Instance._BookManager._currentBook.EngAudio)
                _EnglishTog.interactable = true;
            else
                _EnglishTog.interactable = false;

            if (AppManager.Instance._BookManager._currentBook.HindiAudio)
                _HindiTog.interactable = true;
            else
                _HindiTog.interactable = false;
            // All toggles are cleared first so that exactly one language is switched on below.
            _LangTogGroup.SetAllTogglesOff();
            if (AppManager.Instance._BookManager._currentBook.HindiAudio && AppManager.Instance._BookManager._currentBook.EngAudio)
            {
                // With both languages available, the stored preference decides. With only Hindi,
                // Hindi is forced and saved. In every other case, including a book with neither
                // audio, English is switched on and saved, even if its toggle is not interactable.
                if (Prefrences._LanguagePref == LangType.English)
                {
                    _EnglishTog.isOn = true;
                    _HindiTog.isOn = false;
                }
                else
                {
                    _EnglishTog.isOn = false;
                    _HindiTog.isOn = true;
                }
            }
            else if (AppManager.Instance._BookManager._currentBook.HindiAudio)
            {
                _HindiTog.isOn = true;
                Prefrences._LanguagePref = LangType.Hindi;
            }
            else
            {
                _EnglishTog.isOn = true;
                Prefrences._LanguagePref = LangType.English;
            }
        }

        public void LoadBook(int BookID)
        {
            // Only a stored status of 1 loads the book. Any other value requests a purchase, for
            // example book 7 becomes product id "book7".
            if (Prefrences.GetBookStatus(BookID) == 1)
            {
                SettingsMenu.SetActive(false);
                Loading.SetActive(true);

                // The loading overlay stays visible until DisableLoading is called, and
                // SetProgress fills its bar meanwhile.
                _Download = StartCoroutine(AppManager.Instance._ConnectionManager.LoadBookFromLocalOrURL(BookID, true));
            }
            else
            {
                string _productId = "book" + BookID;
                UM_InAppPurchaseManager.Client.Purchase(_productId);
            }

        }
        public void DisableLoading()
        {
            Loading.SetActive(false);
        }
        public void OnLangChanged()
        {
            // Only the English toggle is read, so anything but English on, including both off,
            // saves Hindi.
            if (_EnglishTog.isOn)
            {
                Prefrences._LanguagePref = LangType.English;
            }
            else
            {
                Prefrences._LanguagePref = LangType.Hindi;
            }
            SettingsMenu.SetActive(false);
        }
        public void OnScreenShotClicked()
        {
            UM_Camera.Instance.SaveScreenshotToGallery();
        }

        public void ClearObjectScroll()
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every index stays valid. The children still exist until then.
            for (int i = 0; i < _ObjectsDisplayScroll.content.childCount; i++)
            {
                Destroy(_ObjectsDisplayScroll.content.GetChild(i).gameObject);
            }
        }

        public void OnshareButtonClick()
        {
            UM_ShareUtility.ShareMedia("Bal Jagat", "Check This Out:- https://play.google.com/store/apps/details?id=com.example.BalJagat");
        }
        public void SetProgress(float amt)
        {
            // Unity clamps fillAmount to the 0 to 1 range.
            _Progress.fillAmount = amt;
        }
        public void StopDownloading()
        {
            // This only stops the coroutine. The loading overlay stays visible and _Download keeps
            // its handle.
            if (_Download != null)
                StopCoroutine(_Download);
        }
    }
}
