/*
 * Coordinates the app's top-level navigation: it holds scene references to the other managers,
 * exposes itself through a static Instance set in Awake, and each frame turns the Escape key (the
 * Android back button) into a step back through the views. Going back from the book list hides the
 * camera background and stops any book download. Going back from a book unloads it, stops its
 * download and empties its object scroll. The camera background starts hidden and is shown again
 * only through startcam.
 */
using System.Collections.Generic;
using UnityEngine;
using ArBookApp;

namespace ArBookApp
{
    public class AppManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so other scripts can use it from Start onward; a second AppManager in
        /// the scene would overwrite it.
        /// </summary>
        public static AppManager Instance;

        public PhoneCamera _PhoneCam;
        public UIManager _UiManager;
        public BackgroundManager _BGManager;
        public BookManager _BookManager;
        public ConnectionManager _ConnectionManager;
        public AudioManager _AudioManager;
        public IntegrationManager _IntegrationManager;


        void Awake()
        {
            Instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            OnStart();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Exit
                if (_UiManager._currentView == _UiManager._MainMenu)
                {
                    Application.Quit();
                }
                // Back to Main menu
                else if (_UiManager._currentView == _UiManager._BookList)
                {
                    _BGManager.HideCameraBg();
                    _UiManager.ChangeUIView(_UiManager._MainMenu);
                    View_BookList _bookList = (View_BookList)_UiManager._BookList;
                    _bookList.StopDownloading();
                }
                // Back to Book List
                else if (_UiManager._currentView == _UiManager._InBook)
                {
                    _BookManager.UnloadBook();
                    View_InBook _InBook = (View_InBook)_UiManager._InBook;
                    _InBook.StopDownloading();
                    _InBook.ClearObjectScroll();
                    _UiManager.ChangeUIView(_UiManager._BookList);
                }
                else if (_UiManager._currentView == _UiManager._BookStore)
                {
                    _UiManager.ChangeUIView(_UiManager._BookList);
                }
            }
        }

        public void OnStart()
        {
            _BGManager.HideCameraBg();
        }

        public void startcam()
        {
            _BGManager.ShowCameraBg();
        }
        /// <summary>
        /// Inspector context-menu action that wipes every PlayerPrefs key, including the language
        /// choice and unlocked-book flags kept by Prefrences, and clears Unity's asset bundle cache
        /// so books are downloaded again.
        /// </summary>
        [ContextMenu("Asda")]
        [ExecuteInEditMode]
        public void Delete()
        {
            PlayerPrefs.DeleteAll();
            Caching.ClearCache();
        }
    }
}
