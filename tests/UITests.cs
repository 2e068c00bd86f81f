/*
 * Tests the UI framework on scenes built by hand. UI creates an object with a RectTransform, under
 * a parent if one is given. StartManager creates the DefaultPanel and DefaultPopup objects and an
 * EventSystem before CUGUIManager.Init, then steps three frames so the default panel is updating.
 * The tests cover panels and popups, the flow history, named components, the drag threshold,
 * scroll view layout and movement, localized typed text and the rect box graphic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 17 to 20: the UI framework, on what a caller's scene would hold.</summary>
public class UITests : EngineTest
{
    static GameObject UI(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // Passing false keeps the local position, rotation and scale rather than the world ones.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static CUGUIManager StartManager()
    {
        UI("DefaultPanel");
        UI("DefaultPopup");
        // Enabling the EventSystem sets EventSystem.current, which the drag threshold and touch
        // checks read.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        CUGUIManager.Init();
        Frames(3);
        return CUGUIManager.Instance;
    }

    [Fact]
    public void DefaultPanelShowsAndPopupsRunOneAtATime()
    {
        CUGUIManager manager = StartManager();
        CUGUIBase panel = manager.GetCurrentPanel();
        Assert.Equal("DefaultPanel", panel.name);
        Assert.Equal(CUGUIManager.UGUIState.OnUpdateUGUI, panel.state);
        Assert.True(panel.parentPanel.activeSelf && manager.IsUIReady());

        // A popup shows within two frames. ShowPopupOnTop stacks a second one, and an unknown name
        // gives null. HideAllPopup hides the one underneath within three frames and the top one
        // three frames later.
        CUGUIBase popup = manager.ShowPopup("DefaultPopup");
        Frames(2);
        Assert.True(manager.CheckIsPopupShowed());
        Assert.Same(popup, manager.GetCurrentPopup());
        CUGUIBase top = manager.ShowPopupOnTop("DefaultPopup");
        Assert.Null(manager.ShowPopupOnTop("Nope"));
        manager.HideAllPopup();
        Frames(3);
        Assert.Same(top, manager.GetCurrentPopup());
        Assert.False(popup.parentPanel.activeSelf);
        Frames(3);
        Assert.Null(manager.GetCurrentPopup());

        // An unknown popup name is logged and returns null. A valid popup then shows over two
        // frames without logging anything.
        Assert.Contains("Wrong popup name: Nope", Log(() => Assert.Null(manager.ShowPopup("Nope"))));
        manager.ShowPopup("DefaultPopup");
        Assert.Equal("", Log(() => Frames(2)));
        Assert.True(manager.CheckIsPopupShowed());
    }

    [Fact]
    public void ShowPanelHandsOverAndFlowKeepsTheHistory()
    {
        CUGUIManager manager = StartManager();
        CUGUIBase first = manager.GetCurrentPanel();
        // An extra panel needs its own active object named after it, an entry in the current
        // scene's listPanel and a fresh InitAllPanel before ShowPanel can find it.
        CUGUIBase second = new CUGUIBase("Second", CUGUIManager.UGUIState.OnIdle);
        UI("Second").SetActive(true);
        manager.GetCurrentScene().listPanel.Add(second);
        manager.InitAllPanel(manager.GetCurrentScene());

        // The handover takes frames: after 3 the new panel is current but the old one is still
        // active, and it is hidden on the next frame.
        Assert.Same(second, manager.ShowPanel("Second"));
        Frames(3);
        Assert.Same(second, manager.GetCurrentPanel());
        Assert.True(first.parentPanel.activeSelf);
        Frames(1);
        Assert.False(first.parentPanel.activeSelf);
        Assert.True(manager.CheckIsCurrentPanel("Second"));

        // After pushing first, second, Third and first again, PopFlow returns Second and Third is
        // gone. PopFlowTo a present name returns it and removes it. An absent name is returned as
        // it is.
        manager.PushFlow(first);
        manager.PushFlow(second);
        manager.PushFlow(new CUGUIBase("Third", CUGUIManager.UGUIState.OnIdle));
        manager.PushFlow(first);
        Assert.Equal("Second", manager.PopFlow());
        Assert.False(manager.CheckFlowExist("Third"));
        Assert.Equal("DefaultPanel", manager.PopFlowTo("DefaultPanel"));
        Assert.False(manager.CheckFlowExist("DefaultPanel"));
        Assert.Equal("Nope", manager.PopFlowTo("Nope"));
    }

    [Fact]
    public void ComponentsByUniqueNameDragThresholdAndTouch()
    {
        CUGUIManager manager = StartManager();
        GameObject button = new GameObject("Button");
        // Components are keyed by object name: a second "Button" is logged as a duplicate, lookups
        // return the first one's Transform, and after removal they return null.
        manager.AddUGUIComponent(button);
        Assert.Contains("Duplicate", Log(() => manager.AddUGUIComponent(new GameObject("Button"))));
        Assert.Same(button.transform, manager.GetUGUIComponentByName<Transform>("Button"));
        manager.RemoveUGUIComponent(button);
        Assert.Null(manager.GetUGUIComponentByName<Transform>("Button"));

        // The threshold rises with Screen.dpi: 31 at the starting dpi and 94 at 480.
        manager.SetDragThresholdByResolution();
        Assert.Equal(31, EventSystem.current.pixelDragThreshold);
        Screen.dpi = 480;
        manager.SetDragThresholdByResolution();
        Assert.Equal(94, EventSystem.current.pixelDragThreshold);

        Assert.False(manager.IsUITouched());
        EventSystem.current.pointerOverGameObject = true;
        Assert.True(manager.IsUITouched());

        // SetDragThresholdByResolution must still run, without throwing, after the EventSystem's
        // object is renamed.
        EventSystem.current.gameObject.name = "Events";
        manager.SetDragThresholdByResolution();
    }

    [Fact]
    public void ScrollViewLaysItemsOutAndMoves()
    {
        GameObject root = UI("Scroll");
        ((RectTransform)root.transform).sizeDelta = new Vector2(300, 200);
        // The view's parts are assigned by hand. By the time they are set, the root holds a
        // RectMask2D.
        CUGUIScrollView view = root.AddComponent<CUGUIScrollView>();
        view.scroll = root.AddComponent<ScrollRect>();
        view.horizontalView = UI("Horizontal", root.transform).AddComponent<HorizontalLayoutGroup>();
        view.verticalView = UI("Vertical", root.transform).AddComponent<VerticalLayoutGroup>();
        view.gridView = UI("Grid", root.transform).AddComponent<CUGUIGridLayoutGroup>();
        view.horizontalView.padding = view.verticalView.padding = view.gridView.padding = new RectOffset(5, 5, 5, 5);
        view.horizontalView.spacing = view.verticalView.spacing = 5;
        view.gridView.spacing = new Vector2(5, 5);
        view.gridView.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        view.gridView.constraintCount = 3;
        Assert.NotNull(root.GetComponent<RectMask2D>());

        GameObject first = null;
        // For each layout type the view is cleared and given three 100 by 100 items, the third
        // added as first so it becomes child 0.
        foreach (var type in new[] { CUGUIScrollView.ScrollLayoutType.Horizontal, CUGUIScrollView.ScrollLayoutType.Vertical, CUGUIScrollView.ScrollLayoutType.Grid })
        {
            view.RemoveAllItem();
            view.scrollLayoutType = type;
            for (int i = 0; i < 3; i++)
            {
                GameObject item = CPoolerManager.Instance.UseUGUI(Vector3.zero, "Item");
                item.GetComponent<LayoutElement>().minWidth = item.GetComponent<LayoutElement>().minHeight = 100;
                if (i < 2) view.AddItemAsLast(item); else view.AddItemAsFirst(item);
                first = item;
            }
            Assert.Same(first.transform, first.transform.parent.GetChild(0));
            view.Reposition();
        }
        // Sizes follow padding and spacing: three items of 100, two gaps of 5 and 5 + 5 padding
        // make 320. Horizontally that is 20 over the 300-wide view, giving offsetMin -10.
        // Vertically it is 120 over the 200-high view, giving offsetMax 60. The grid with three
        // columns is 320 wide and one row, 100 + 10, high.
        Assert.Equal(new Vector2(-10, 0), ((RectTransform)view.horizontalView.transform).offsetMin);
        Assert.Equal(new Vector2(0, 60), ((RectTransform)view.verticalView.transform).offsetMax);
        Assert.Equal(new Vector2(320, 110), ((RectTransform)view.gridView.transform).sizeDelta);
        Assert.Same(view.gridView.transform, first.transform.parent);

        // RemoveItem returns the item to the pool, leaving two in the view, and the next use of
        // "Item" hands it back.
        view.RemoveItem(first);
        Assert.False(first.activeSelf);
        Assert.Equal(2, view.Count);
        Assert.Same(first, CPoolerManager.Instance.UseUGUI(Vector3.zero, "Item"));

        Frames(1);
        // MoveToEnd eases over frames: midway after 2 and at horizontal 1, vertical 0 after 6.
        // MoveToStartInstance jumps at once to horizontal 0, vertical 1, the top.
        view.MoveToEnd();
        Frames(2);
        Assert.InRange(view.scroll.horizontalNormalizedPosition, 0.2f, 0.8f);
        Frames(4);
        Assert.Equal(1f, view.scroll.horizontalNormalizedPosition);
        Assert.Equal(0f, view.scroll.verticalNormalizedPosition);
        view.MoveToStartInstance();
        Assert.Equal(0f, view.scroll.horizontalNormalizedPosition);
        Assert.Equal(1f, view.scroll.verticalNormalizedPosition);
    }

    [Fact]
    public void TextIsLocalizedTypedOutAndRestoredWhenDisabled()
    {
        GameObject label = new GameObject("Label");
        Text text = label.AddComponent<Text>();
        text.text = "START";
        CUGUITextUtility utility = label.AddComponent<CUGUITextUtility>();
        // The key START resolves to "Press any button to start", which is typed out: one letter
        // after the first frame, 5 to 12 letters by frame 16 and complete by frame 56. Disabling
        // the object puts the key back, and an unknown key resolves to itself.
        utility.isAutoTyping = true;
        utility.totalTimeAutoTyping = 1f;
        Frames(1);
        Assert.Equal("P", text.text);
        Frames(15);
        Assert.InRange(text.text.Length, 5, 12);
        Frames(40);
        Assert.Equal("Press any button to start", text.text);
        label.SetActive(false);
        Assert.Equal("START", text.text);
        Assert.Equal("NO_SUCH_KEY", CLanguageManager.LoadKey("NO_SUCH_KEY"));
    }

    [Fact]
    public void RectBoxDrawsNothingButTakesRaycasts()
    {
        GameObject box = UI("Box");
        ((RectTransform)box.transform).sizeDelta = new Vector2(100, 50);
        CUGUIRectBox rectBox = box.AddComponent<CUGUIRectBox>();
        // ForceUpdateCanvases rebuilds every active Graphic from its rect's quad. The box empties
        // that mesh yet remains a raycast target.
        Canvas.ForceUpdateCanvases();
        Assert.Empty(rectBox.mesh.vertices);
        Assert.True(rectBox.raycastTarget);
    }
}
