using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ArBookApp
{
    public class ConnectionManager : MonoBehaviour
    {
        public bool IsLocal;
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
                AssetBundleCreateRequest _temp = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, "book" + bookId));
                yield return _temp;
                if (InBookView)
                {
                    AppManager.Instance._BookManager.UnloadBook();
                }
                AssetBundle _tempBundle = _temp.assetBundle;
                AssetBundleRequest _loadAsset = _tempBundle.LoadAssetAsync<Book>("book" + bookId);
                yield return _loadAsset;
                Book _BookToLoad = _loadAsset.asset as Book;

                AppManager.Instance._BookManager.LoadBook(_BookToLoad);

                if (!InBookView)
                {
                    UIManager.Instance.ChangeUIView(UIManager.Instance._InBook);
                }
                else 
                {
                    View_InBook _tempview = (View_InBook)UIManager.Instance._InBook;
                    _tempview.ClearObjectScroll();
                    _tempview.LoadBookObjectScroll(AppManager.Instance._BookManager._currentBook);
                    _tempview.OnBookLoadedSetToggleStatus();

                    if (AppManager.Instance._BookManager._currentBook._bookType == BookType.ModelWithImage)
                        _tempview.ImageToDisplay.enabled = true;
                    else
                        _tempview.ImageToDisplay.enabled = false;

                    _tempview.DisableLoading();
                    AppManager.Instance._BookManager.Load3dModel(AppManager.Instance._BookManager._currentBook.ObjectsPerBook[0].ObjectId);
                }
                _tempBundle.Unload(false);
            }
            else
            {
                View_BookList _temp = (View_BookList)UIManager.Instance._BookList;
                View_InBook _tempview = (View_InBook)UIManager.Instance._InBook;
                WWW _www = WWW.LoadFromCacheOrDownload(AessetBundleURL[bookId - 1], bookId);

                while (!_www.isDone)
                {
                    if (InBookView)
                    {
                        _tempview.SetProgress(_www.progress);
                    }
                    else
                    {
                        _temp.SetProgress(_www.progress);
                    }
                    yield return null;
                }

                if (_www.error == null)
                {
                    if (InBookView)
                    {
                        AppManager.Instance._BookManager.UnloadBook();
                    }
                    AssetBundle _tempBundle = _www.assetBundle;
                    AssetBundleRequest _loadAsset = _tempBundle.LoadAssetAsync<Book>("Book" + bookId);
                    yield return _loadAsset;
                    Book _BookToLoad = _loadAsset.asset as Book;

                    AppManager.Instance._BookManager.LoadBook(_BookToLoad);
                    if (!InBookView)
                    {
                        UIManager.Instance.ChangeUIView(UIManager.Instance._InBook);
                    }
                    else
                    {
                        _tempview.ClearObjectScroll();
                        _tempview.LoadBookObjectScroll(AppManager.Instance._BookManager._currentBook);
                        _tempview.OnBookLoadedSetToggleStatus();

                        if (AppManager.Instance._BookManager._currentBook._bookType == BookType.ModelWithImage)
                            _tempview.ImageToDisplay.enabled = true;
                        else
                            _tempview.ImageToDisplay.enabled = false;

                        _tempview.DisableLoading();

                        AppManager.Instance._BookManager.Load3dModel(AppManager.Instance._BookManager._currentBook.ObjectsPerBook[0].ObjectId);
                    }
                    _tempBundle.Unload(false);
                }
                else if (InBookView)
                {
                    _tempview.DisableLoading();
                }
                else
                {
                    _temp.LoadingPanel.SetActive(false);
                }
                _www.Dispose();
            }

            yield return null;
        }
    }
}
