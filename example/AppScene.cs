// The engine's part of the start: builds the scene that the missing scene file held, with the
// references and button wiring that its inspector set, runs its frames, and takes typed commands.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using ArBookApp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static System.FormattableString;

public class AppScene
{
    public readonly AppManager App;
    public readonly View_MainMenu MainMenu;
    public readonly View_BookList BookList;
    public readonly View_BookStore BookStore;
    public readonly View_InBook InBook;
    readonly Transform[] tweenTargets;

    public AppScene(string remote = null, bool tweens = false)
    {
        Engine.Reset();
        if (tweens)
        {
            var basics = Add<Basics>("Basics");
            var sequences = Add<Sequences>("Sequences");
            basics.cubeA = new GameObject("CubeA").transform;
            basics.cubeB = new GameObject("CubeB").transform;
            basics.cubeB.position = new Vector3(0, 0, 2);
            sequences.target = new GameObject("Target").transform;
            tweenTargets = new[] { basics.cubeA, basics.cubeB, sequences.target };
            Engine.Frame();
            return;
        }
        App = Add<AppManager>("AppManager");
        var ui = App._UiManager = Add<UIManager>("UIManager");
        ui._MainMenu = MainMenu = View<View_MainMenu>("MainMenu");
        ui._BookList = BookList = View<View_BookList>("BookList");
        ui._BookStore = BookStore = View<View_BookStore>("BookStore");
        ui._InBook = InBook = View<View_InBook>("InBook");

        Button("Start", CanvasOf(MainMenu), MainMenu.OnStartClicked);

        var list = CanvasOf(BookList);
        for (int id = 1; id <= 14; id++)
        {
            int book = id;
            Button("Book" + id, list, () => BookList.OnBookClicked(book));
        }
        Button("Store", list, BookList.GotoBookStor);
        BookList.PopUP = Node("PopUP", list);
        BookList.PopUP.SetActive(false);
        Button("PopUPBuy", BookList.PopUP.transform, BookList.OnPopUPclick);
        Button("PopUPClose", BookList.PopUP.transform, BookList.OnPopUPclickOUT);
        BookList.LoadingPanel = Node("LoadingPanel", list);
        BookList._Progress = Add<Image>("Progress", BookList.LoadingPanel.transform);

        var store = CanvasOf(BookStore);
        foreach (var product in Enumerable.Range(1, 14).Select(id => "book" + id).Concat(new[] { "pack1", "pack2", "pack3" }))
            Button(product, store, () => BookStore.OnBookBuyClicked(product));
        Button("Restore", store, BookStore.OnRestorePurchasesClicked);

        var inBook = CanvasOf(InBook);
        InBook.ImageToDisplay = Add<Image>("ImageToDisplay", inBook);
        InBook._ObjectsDisplayScroll = Add<ScrollRect>("ObjectList", inBook);
        InBook._ObjectsDisplayScroll.content = (RectTransform)Node("Content", InBook._ObjectsDisplayScroll.transform).transform;
        ((RectTransform)InBook._ObjectsDisplayScroll.transform).sizeDelta = new Vector2(1080, 220);
        Button("SideMenu", inBook, InBook.OnSideMenuButtonClicked);
        InBook.SideMenu = (RectTransform)Node("SidePanel", inBook).transform;
        InBook.SideMenu.anchoredPosition = new Vector2(-230, 0);
        for (int id = 1; id <= 14; id++)
        {
            int book = id;
            Button("Book" + id, InBook.SideMenu, () => InBook.LoadBook(book));
        }
        Button("Settings", InBook.SideMenu, InBook.OnSettingsClicked);
        Button("Screenshot", InBook.SideMenu, InBook.OnScreenShotClicked);
        Button("Share", InBook.SideMenu, InBook.OnshareButtonClick);
        InBook.SettingsMenu = Node("SettingsMenu", inBook);
        InBook._LangTogGroup = InBook.SettingsMenu.AddComponent<ToggleGroup>();
        InBook._EnglishTog = Add<Toggle>("English", InBook.SettingsMenu.transform);
        InBook._HindiTog = Add<Toggle>("Hindi", InBook.SettingsMenu.transform);
        InBook._EnglishTog.group = InBook._HindiTog.group = InBook._LangTogGroup;
        InBook.Loading = Node("Loading", inBook);
        InBook._Progress = Add<Image>("Progress", InBook.Loading.transform);

        var background = new GameObject("Background");
        App._BGManager = background.AddComponent<BackgroundManager>();
        App._PhoneCam = background.AddComponent<PhoneCamera>();
        App._BGManager.BG = Node("BG", background.transform);
        App._PhoneCam.Background = App._BGManager.BG.AddComponent<RawImage>();
        App._PhoneCam.fit = App._BGManager.BG.AddComponent<AspectRatioFitter>();

        App._BookManager = Add<BookManager>("BookManager");
        App._BookManager._ModelCamera = Add<Camera>("ModelCamera");
        App._BookManager.ModelParent = Add<Object_Book>("ModelParent");
        App._BookManager._ModelParent = App._BookManager.ModelParent.transform;
        App._BookManager._ModelParent.gameObject.SetActive(false);

        App._ConnectionManager = Add<ConnectionManager>("ConnectionManager");
        App._ConnectionManager.IsLocal = remote == null;
        string books = remote ?? new Uri(Application.streamingAssetsPath + "/").AbsoluteUri;
        App._ConnectionManager.AessetBundleURL = Enumerable.Range(1, 14).Select(id => books + "book" + id).ToList();
        App._AudioManager = Add<AudioManager>("AudioManager");
        App._AudioManager._MainSource = App._AudioManager.gameObject.AddComponent<AudioSource>();
        App._IntegrationManager = Add<IntegrationManager>("IntegrationManager");
        Add<EventSystem>("EventSystem");
        Engine.Frame();
    }

    static GameObject Node(string name, Transform parent = null)
    {
        var node = new GameObject(name);
        node.transform.SetParent(parent);
        return node;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Node(name, parent).AddComponent<T>();

    // A view is a GameObject with a Camera and a child Canvas that holds its panels and buttons.
    static T View<T>(string name) where T : UIView, new()
    {
        var view = Add<T>(name);
        view.gameObject.AddComponent<Camera>();
        Add<Canvas>("Canvas", view.transform);
        return view;
    }

    static Transform CanvasOf(UIView view) => view.transform.GetChild(0);

    static void Button(string name, Transform parent, Action onClick)
    {
        var button = Add<Button>(name, parent);
        button.image = button.gameObject.AddComponent<Image>();
        button.onClick.AddListener(onClick);
    }

    /// <summary>Runs one typed command and the frames it takes, then gives the screen.</summary>
    public string Do(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        try
        {
            Command(words, ref frames);
        }
        catch (FormatException)
        {
            Console.WriteLine(Usage);
        }
        for (int i = 0; i < frames; i++)
            Engine.Frame();
        return Screen();
    }

    const string Usage = "commands: tap NAME, key escape, drag DX DY, pinch D, wait SECONDS, menu ITEM, show";

    void Command(string[] words, ref int frames)
    {
        switch (words.FirstOrDefault())
        {
            case "tap" when words.Length == 2:
                Tap(words[1]);
                break;
            case "key" when words.Length == 2 && words[1] == "escape":
                // A press holds the key down for two frames.
                Input.keys.Add(KeyCode.Escape);
                Engine.Frame();
                Engine.Frame();
                Input.keys.Clear();
                break;
            case "drag" when words.Length == 3:
                Touch(new Vector2(Number(words[1]), Number(words[2])));
                break;
            case "pinch" when words.Length == 2:
                float half = Number(words[1]) / 2;
                Touch(new Vector2(-half, 0), new Vector2(half, 0));
                break;
            case "wait" when words.Length == 2:
                frames = Math.Max(1, (int)Math.Round(Number(words[1]) / Time.deltaTime));
                break;
            case "menu" when words.Length == 2:
                Menu(words[1]);
                break;
            case "show":
                break;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }

    static float Number(string word) => float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);

    // A button or an interactable toggle, by name, where it is active in a view that is shown.
    void Tap(string name)
    {
        foreach (var view in new UIView[] { MainMenu, BookList, BookStore, InBook }.Where(Shown))
        {
            var found = Find(CanvasOf(view), name);
            if (found?.GetComponent<Button>() is Button button)
            {
                button.onClick.Invoke();
                return;
            }
            if (found?.GetComponent<Toggle>() is Toggle toggle && toggle.interactable)
            {
                toggle.isOn = true;
                InBook.OnLangChanged();
                return;
            }
        }
        Console.WriteLine("nothing to tap: " + name);
    }

    static GameObject Find(Transform node, string name)
    {
        if (!node.gameObject.activeInHierarchy)
            return null;
        if (node.name == name)
            return node.gameObject;
        for (int i = 0; i < node.childCount; i++)
            if (Find(node.GetChild(i), name) is GameObject found)
                return found;
        return null;
    }

    // Fingers on the model: a frame where they move by these deltas, then a frame where they lift.
    static void Touch(params Vector2[] deltas)
    {
        var moved = deltas.Select((delta, i) => new Touch { phase = TouchPhase.Moved, position = new Vector2(UnityEngine.Screen.width * i + delta.x, 960 + delta.y), deltaPosition = delta }).ToArray();
        Input.touches = moved;
        Engine.Frame();
        Input.touches = moved.Select(touch => new Touch { phase = TouchPhase.Ended, position = touch.position }).ToArray();
    }

    // The editor's component menu: the scene script method marked [ContextMenu(item)].
    static void Menu(string item)
    {
        foreach (var script in Engine.Scripts.ToArray())
            foreach (var method in script.GetType().GetMethods().Where(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item))
                method.Invoke(script, null);
    }

    static bool Shown(UIView view) => view.GetComponentInChildren<Canvas>().enabled;

    public string Screen()
    {
        var screen = new StringBuilder();
        if (tweenTargets != null)
        {
            foreach (var target in tweenTargets)
                screen.AppendLine(Invariant($"{target.name}: position {target.position} rotation {target.rotation.eulerAngles} scale {target.localScale}"));
            return screen.ToString().TrimEnd();
        }
        if (Shown(MainMenu))
            screen.AppendLine("[MainMenu] Start");
        if (Shown(BookList))
            screen.AppendLine("[BookList] Book1..Book14 Store" + (BookList.PopUP.activeInHierarchy ? " | PopUP: PopUPBuy PopUPClose" : "")
                + (BookList.LoadingPanel.activeInHierarchy ? Invariant($" | LoadingPanel {BookList._Progress.fillAmount:0.##}") : ""));
        if (Shown(BookStore))
            screen.AppendLine("[BookStore] book1..book14 pack1 pack2 pack3 Restore");
        if (Shown(InBook))
        {
            var content = InBook._ObjectsDisplayScroll.content;
            var objects = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<Image>())
                .Select(image => image.name + "(" + image.sprite?.name + ")");
            var list = (RectTransform)InBook._ObjectsDisplayScroll.transform;
            screen.AppendLine("[InBook] " + string.Join(" ", objects)
                + " | picture " + (InBook.ImageToDisplay.enabled ? InBook.ImageToDisplay.sprite?.name : "none")
                + Invariant($" | SideMenu SidePanel x {InBook.SideMenu.anchoredPosition.x:0.#}, list x {list.anchoredPosition.x:0.#} width {list.sizeDelta.x:0.#}")
                + (InBook.SettingsMenu.activeInHierarchy ? " | SettingsMenu: " + ToggleState(InBook._EnglishTog) + " " + ToggleState(InBook._HindiTog) : "")
                + (InBook.Loading.activeInHierarchy ? Invariant($" | Loading {InBook._Progress.fillAmount:0.##}") : ""));
        }
        var camera = App._PhoneCam;
        screen.AppendLine("camera background " + (App._BGManager.BG.activeInHierarchy
            ? Invariant($"on, aspect {camera.fit.aspectRatio:0.##}, rotation {camera.Background.rectTransform.localEulerAngles.z:0.#}") : "off"));
        var parent = App._BookManager._ModelParent;
        var model = parent.childCount > 0 ? parent.GetChild(0) : null;
        screen.AppendLine(model == null ? "model none" : Invariant($"model {model.name} position {model.localPosition} rotation {model.rotation.eulerAngles} scale {model.localScale}; parent rotation {parent.rotation.eulerAngles} scale {parent.localScale}"));
        screen.Append("clip " + (App._AudioManager._MainSource.playing?.name ?? "none") + "; banner " + (UM_AdManager.IsBannerShown ? "shown" : "hidden")
            + "; language " + Prefrences._LanguagePref);
        return screen.ToString();
    }

    static string ToggleState(Toggle toggle) => toggle.name + (toggle.isOn ? " on" : " off") + (toggle.interactable ? "" : " (not interactable)");
}
