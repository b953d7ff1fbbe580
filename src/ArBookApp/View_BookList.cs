/*
 * Book list screen. Tapping an unlocked book shows the loading panel, starts that book's download
 * coroutine on this view and creates the banner. Tapping a locked book opens a pop-up that leads
 * to the store. The coroutine handle is kept so StopDownloading can end the download when the user
 * backs out.
 */
using SA.iOS.GoogleMobileAds;
using UnityEngine;
using UnityEngine.UI;

namespace ArBookApp
{
    public class View_BookList : UIView
    {
        public GameObject LoadingPanel;

        public GameObject PopUP;

        public Image _Progress;

        public Coroutine _Download;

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
            // Hiding also closes the loading panel so it is not still showing on the next visit.
            LoadingPanel.SetActive(false);
            base.Hide();
        }

        public void OnBookClicked(int bookId)
        {
            if (Prefrences.GetBookStatus(bookId) == 1)
            {
                LoadingPanel.SetActive(true);
                // Started on this component, so StopCoroutine on this component can stop it.
                _Download = StartCoroutine(AppManager.Instance._ConnectionManager.LoadBookFromLocalOrURL(bookId));
                AppManager.Instance._IntegrationManager.CreateBanner();
            }
            else
            {
                PopUP.SetActive(true);
            }
        }
        public void OnPopUPclick()
        {
            PopUP.SetActive(false);
            UIManager.Instance.ChangeUIView(UIManager.Instance._BookStore);
        }

        public void OnPopUPclickOUT()
        {
            PopUP.SetActive(false);
        }
        public void SetProgress(float amt)
        {
            // Uses download progress from 0 to 1 directly as the image fill amount.
            _Progress.fillAmount = amt;
        }
        public void StopDownloading()
        {
            if (_Download != null)
                StopCoroutine(_Download);
        }

        public void GotoBookStor()
        {
            UIManager.Instance.ChangeUIView(UIManager.Instance._BookStore);
        }
    }
}
