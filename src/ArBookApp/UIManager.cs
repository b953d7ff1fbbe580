/*
 * Shows one of four views at a time. Start shows the main menu and hides the rest, and
 * ChangeUIView hides the current view before showing the new one and recording it as current.
 */
using UnityEngine;

namespace ArBookApp
{
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance;
        public UIView _currentView;

        public UIView _MainMenu;
        public UIView _BookList;
        public UIView _InBook;
        public UIView _BookStore;

        void Awake()
        {
            Instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            _MainMenu.Show();
            _BookList.Hide();
            _InBook.Hide();
            _BookStore.Hide();
            _currentView = _MainMenu;
        }

        public void ChangeUIView(UIView _NewUI)
        {
            // The null check covers a call made before Start sets the first view.
            if (_currentView != null)
            {
                _currentView.Hide();
            }
            _currentView = _NewUI;
            _currentView.Show();
        }
    }
}
