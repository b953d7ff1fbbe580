/*
 * Main menu screen whose start action moves the UI to the book list and starts the camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ArBookApp
{
    /// <summary>
    /// Contains refrences and logic for the main menu screen
    /// </summary>
    public class View_MainMenu : UIView
    {
        #region PublicVariables
        #endregion


        #region Privatevariables
        #endregion
        void Start()
        {
        }
        #region UnityCallbacks
        void Update()
        {

        }
        #endregion
        /// <summary>
        /// The view switch comes before the camera start, so the book list is already requested
        /// when the camera begins.
        /// </summary>
        public void OnStartClicked()
        {
            UIManager.Instance.ChangeUIView(UIManager.Instance._BookList);
            AppManager.Instance.startcam();
        }
    }
}
