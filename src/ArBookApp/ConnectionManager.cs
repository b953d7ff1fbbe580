/*
 * Loads a Book asset bundle for a book id and hands the Book to BookManager. The bundle comes from
 * StreamingAssets when IsLocal is set, or otherwise from the URL list through Unity's download
 * cache. The InBookView flag picks what happens next: from the book list the app switches to the
 * in-book view, while from inside a book the old book is unloaded and that view is rebuilt in
 * place. Callers run it as a coroutine and may stop it midway, as View_BookList does.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ArBookApp
{
    public class ConnectionManager : MonoBehaviour
    {
        public bool IsLocal;
        /// <summary>
        /// Indexed by bookId - 1, so book 1 uses the first URL; the list needs an entry for every
        /// book id requested.
        /// </summary>
        public List<string> AessetBundleURL;
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public IEnumerator LoadBookFromLocalOrURL(int bookId, bool InBookView = false)
        {
            if (IsLocal)
            {
                // Local bundles are read from a file named "book" plus the id, e.g. book 3 from
                // StreamingAssets/book3.
                AssetBundleCreateRequest _bundleRequest = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, "book" + bookId));
                yield return _bundleRequest;
                // The old book is unloaded only once the new bundle is ready, so it stays on
                // screen while the file loads.
                if (InBookView)
                {
                    AppManager.Instance._BookManager.UnloadBook();
                }
                AssetBundle _bundle = _bundleRequest.assetBundle;
                AssetBundleRequest _loadAsset = _bundle.LoadAssetAsync<Book>("book" + bookId);
                yield return _loadAsset;
                Book _BookToLoad = _loadAsset.asset as Book;

                AppManager.Instance._BookManager.LoadBook(_BookToLoad);

                // With InBookView the in-book view is already showing, so it is refreshed instead
                // of switched to, and the first object in the list becomes the opening model.
                if (!InBookView)
                {
                    UIManager.Instance.ChangeUIView(UIManager.Instance._InBook);
                }
                else 
                {
                    View_InBook _InBook = (View_InBook)UIManager.Instance._InBook;
                    _InBook.ClearObjectScroll();
                    _InBook.LoadBookObjectScroll(AppManager.Instance._BookManager._currentBook);
                    _InBook.OnBookLoadedSetToggleStatus();

                    if (AppManager.Instance._BookManager._currentBook._bookType == BookType.ModelWithImage)
                        _InBook.ImageToDisplay.enabled = true;
                    else
                        _InBook.ImageToDisplay.enabled = false;

                    _InBook.DisableLoading();
                    AppManager.Instance._BookManager.Load3dModel(AppManager.Instance._BookManager._currentBook.ObjectsPerBook[0].ObjectId);
                }
                // Unload(false) frees the bundle but keeps the assets already loaded from it, so
                // the Book and its models stay usable.
                _bundle.Unload(false);
            }
            else
            {
                View_BookList _bookList = (View_BookList)UIManager.Instance._BookList;
                View_InBook _InBook = (View_InBook)UIManager.Instance._InBook;
                // The book id doubles as the cache version, so a cached copy for that id is reused
                // instead of being downloaded again.
                WWW _www = WWW.LoadFromCacheOrDownload(AessetBundleURL[bookId - 1], bookId);

                // Reports progress from 0 to 1 once per frame to whichever view started the load.
                while (!_www.isDone)
                {
                    if (InBookView)
                    {
                        _InBook.SetProgress(_www.progress);
                    }
                    else
                    {
                        _bookList.SetProgress(_www.progress);
                    }
                    yield return null;
                }

                // On error nothing is unloaded; only the calling view's loading indicator is
                // hidden, and the current screen stays as it was.
                if (_www.error == null)
                {
                    if (InBookView)
                    {
                        AppManager.Instance._BookManager.UnloadBook();
                    }
                    AssetBundle _bundle = _www.assetBundle;
                    AssetBundleRequest _loadAsset = _bundle.LoadAssetAsync<Book>("Book" + bookId);
                    yield return _loadAsset;
                    Book _BookToLoad = _loadAsset.asset as Book;

                    AppManager.Instance._BookManager.LoadBook(_BookToLoad);
                    if (!InBookView)
                    {
                        UIManager.Instance.ChangeUIView(UIManager.Instance._InBook);
                    }
                    else
                    {
                        _InBook.ClearObjectScroll();
                        _InBook.LoadBookObjectScroll(AppManager.Instance._BookManager._currentBook);
                        _InBook.OnBookLoadedSetToggleStatus();

                        if (AppManager.Instance._BookManager._currentBook._bookType == BookType.ModelWithImage)
                            _InBook.ImageToDisplay.enabled = true;
                        else
                            _InBook.ImageToDisplay.enabled = false;

                        _InBook.DisableLoading();

                        AppManager.Instance._BookManager.Load3dModel(AppManager.Instance._BookManager._currentBook.ObjectsPerBook[0].ObjectId);
                    }
                    _bundle.Unload(false);
                }
                else if (InBookView)
                {
                    _InBook.DisableLoading();
                }
                else
                {
                    _bookList.LoadingPanel.SetActive(false);
                }
                _www.Dispose();
            }

            yield return null;
        }
    }
}
