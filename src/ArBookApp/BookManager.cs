/*
 * Holds the book loaded from a bundle and shows one of its objects at a time. LoadBook must run
 * first to set _currentBook; Load3dModel then spawns the chosen object's model under _ModelParent,
 * starts the auto-spin on the Object_Book component and schedules its narration.
 * UnloadCurrentModel tears all of that down, and UnloadBook does the same after clearing the book.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ArBookApp
{
    public class BookManager : MonoBehaviour
    {
        public Camera _ModelCamera;
        public Transform _ModelParent;

        public Book _currentBook;
        /// <summary>
        /// Rotation and pinch-zoom controller; its _CurrentObject records which BookObject is on
        /// show, and ObjectButton compares clicks against it.
        /// </summary>
        public Object_Book ModelParent;
        GameObject _currentmodel;

        public void LoadBook(Book _bookToLoad)
        {
            _currentBook = _bookToLoad;
            Debug.Log(_currentBook);
            _ModelParent.gameObject.SetActive(true);
        }

        public void Load3dModel(int ModelId)
        {
            // Resetting the parent first drops any rotation or pinch zoom left over from the
            // previous model.
            _ModelParent.rotation = Quaternion.identity;
            _ModelParent.localScale = Vector3.one;

            // Looks up by ObjectId, not by list index; Find returns null when no object has that
            // id.
            BookObject _currentModelObject = _currentBook.ObjectsPerBook.Find(bookObject => bookObject.ObjectId == ModelId);
            GameObject _localModel = Instantiate(_currentModelObject._3DModel, _currentModelObject.ModelPosition, Quaternion.Euler(_currentModelObject.InitialModelRotation), _ModelParent);
            _localModel.transform.localScale = _currentModelObject.ModelScale;
            // Instantiate with a parent treats the given position as world space, so the stored
            // position is reapplied here as local to the parent.
            _localModel.transform.localPosition = _currentModelObject.ModelPosition;
            _localModel.transform.rotation = Quaternion.Euler(_currentModelObject.InitialModelRotation);
            _currentmodel = _localModel;

            ModelParent._CurrentObject = _currentModelObject;
            ModelParent.StartRotating();
            if (_currentBook._bookType == BookType.ModelWithImage)
            {
                View_InBook _InBook = (View_InBook)UIManager.Instance._InBook;
                _InBook.Show2DImage(_currentModelObject._2DImage);
            }
            if (Prefrences._LanguagePref == LangType.English)
            {
                // The language is read on every load, and the handle is kept so UnloadCurrentModel
                // can cancel a clip that is still in its one-second delay.
                AppManager.Instance._AudioManager._ClipCorutine = AppManager.Instance._AudioManager.StartCoroutine(AppManager.Instance._AudioManager.PlayClipDelay(_currentModelObject._ClipToBePlayedEnglish));
            }
            else
            {
                AppManager.Instance._AudioManager._ClipCorutine = AppManager.Instance._AudioManager.StartCoroutine(AppManager.Instance._AudioManager.PlayClipDelay(_currentModelObject._ClipToBePlayedHindi));
            }
        }

        public void UnloadCurrentModel()
        {
            if (_currentmodel != null)
            {
                GameObject.Destroy(_currentmodel);
                ModelParent.StopRotating();
                ModelParent._CurrentObject = null;
                _ModelParent.rotation = Quaternion.identity;
                AppManager.Instance._AudioManager.StopPlaying();
            }
        }

        public void UnloadBook()
        {
            _currentBook = null;
            UnloadCurrentModel();
        }
    }
}
