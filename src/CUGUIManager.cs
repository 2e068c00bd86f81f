/*
 * Runs the UI flow from one persistent object that Unity steps each frame: first the scene loader,
 * then the current panel, then the popup at the front of the queue, each a small state machine.
 * Show calls only choose the next panel or enqueue a popup, and the enter, update and exit steps
 * happen in those per-frame updates. Asking for a panel that only another registered scene holds
 * starts a switch: the current panels and assets are unloaded, the target scene loads
 * asynchronously, and that panel is shown. A flow stack keeps navigation history for going back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class CUGUIManager : MonoBehaviour {

	private static CUGUIManager instance;
	private static object singletonLock = new object();
	private static GameObject singletonGameObject;
    /// <summary>
    /// Set by Init and read in Awake, which Unity runs inside AddComponent, to choose the starting
    /// scene.
    /// </summary>
    private static string defaultSceneName;

	private CUGUIScene currentUGUIScene;
	private CUGUIScene nextUGUIScene;

	/// <summary>
	/// The current panel runs until nextUGUIBase points elsewhere. It then exits, and once it is
	/// invisible the next panel becomes current, while the old one moves to tmpUGUIBase so its root
	/// can be deactivated after the new one enters.
	/// </summary>
	private CUGUIBase currentUGUIBase;
    private CUGUIBase nextUGUIBase;
    private CUGUIBase tmpUGUIBase;

	/// <summary>
	/// Only the front popup is stepped, and it leaves the queue once idle, so queued popups show
	/// one after another.
	/// </summary>
	private Queue<CUGUIBase> queuePopup = new Queue<CUGUIBase>();
	private CUGUIBase currentUGUIPopup;

	private List<GameObject> listUGUIComponent = new List<GameObject>();

	/// <summary>
	/// Entry 0 is the fallback when no scene name is given, and each scene's listPanel[0] is its
	/// default panel.
	/// </summary>
	private List<CUGUIScene> listUGUIScene = new List<CUGUIScene>();

    /// <summary>
    /// Navigation history; PushFlow skips a panel already on the stack, so each panel appears at
    /// most once.
    /// </summary>
    private Stack<CUGUIBase> stackFlow = new Stack<CUGUIBase>();

    /// <summary>
    /// UpdateScene advances a scene through these in order, from UnLoad to PreLoad to Load to
    /// PosLoad to Playing, at most one step per frame.
    /// </summary>
    public enum SceneState
    {
        UnLoad,
        PreLoad,
        Load,
        PosLoad,
        Playing
    }

    /// <summary>
    /// Life cycle that UpdatePanel and UpdatePopup step through: OnEnter once, OnVisible until it
    /// returns true, OnUpdateUGUI each frame, OnExit once, OnInvisible until it returns true, then
    /// OnIdle.
    /// </summary>
    public enum UGUIState
    {
        OnEnter,
        OnVisible,
        OnUpdateUGUI,
        OnInvisible,
        OnExit,
        OnIdle
    }

    public class CUGUIScene
    {
        public string name;
        public SceneState state;
        public List<CUGUIBase> listPanel = new List<CUGUIBase>();

        public CUGUIScene(string _name, SceneState _state)
        {
            name = _name;
            state = _state;
        }
    }

    public static void Init(string sceneName = "")
    {
		// Re-initialization causes problems, so just leave
		if ( instance != null )
		{
			return;
		}

		// Make the initialization thread safe
		lock( singletonLock )
		{
			if( instance == null )
			{
                defaultSceneName = sceneName;
				singletonGameObject = new GameObject();
				instance = singletonGameObject.AddComponent<CUGUIManager>();
				singletonGameObject.name = "CUGUIManager";
			}
		}
    }

    public static CUGUIManager Instance
	{
	    get 
		{
			if( instance == null )
			{
				Init(string.Empty);
			}

			return instance;
	    }
	}

	private bool isUIReady;
	private string panelNextScene = string.Empty;

	private AsyncOperation acsyncUnLoad;
	private AsyncOperation acsyncLoad;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);

        CUGUIScene scene = new CUGUIScene(
            "Scene", 
            SceneState.UnLoad
        );
        scene.listPanel.Add(new CUGUIBase("DefaultPanel", UGUIState.OnEnter));
        listUGUIScene.Add(scene);

        ConfigScene(defaultSceneName);
	}

    private void ConfigScene(string sceneName = "")
    {
        if (sceneName == string.Empty)
        {
            currentUGUIScene = listUGUIScene[0];
        }
        else
        {
            for (int i = 0; i < listUGUIScene.Count; i++)
            {
                if (listUGUIScene[i].name == sceneName)
                {
                    currentUGUIScene = listUGUIScene[i];
                }
            }
        }
        // With next equal to current, UpdateScene stays idle in Playing until a switch is
        // requested; SetScene then initializes the panels and picks the first panel.
        currentUGUIScene.state = SceneState.Playing;   
        nextUGUIScene = currentUGUIScene;
        SetScene(currentUGUIScene.name);
    }

    /// <summary>
    /// Sets the EventSystem drag threshold to half a centimetre in pixels: at 320 dpi that is 0.5 *
    /// 320 / 2.54, truncated to 62; with no dpi reported it assumes 160 and gets 31.
    /// </summary>
    public void SetDragThresholdByResolution()
    {
        float deviceDpi = 160.0f; // Defaults to android mdpi
        float cmPerInch = 2.54f;
        float thresholdInCentimeters = 0.5f;  

        // Get the EventSystem. This can be cached for efficiency.
        GameObject eventSystem = GameObject.Find("EventSystem");
        EventSystem system = eventSystem != null ? eventSystem.GetComponent<EventSystem>() : null;

        // No dpi reported
        if (Screen.dpi <= 0)
        {
            if (system != null)
            {
                system.pixelDragThreshold = (int)(thresholdInCentimeters * deviceDpi / cmPerInch);                
            }
        }
        else
        {
            if (system != null)
            {
                system.pixelDragThreshold = (int)(thresholdInCentimeters * Screen.dpi / cmPerInch);   
            } 
        }
    }

    public CUGUIScene GetCurrentScene()
    {
        return currentUGUIScene;
    }

	public CUGUIBase GetCurrentPanel()
    {
        return currentUGUIBase;
    }

	/// <summary>
	/// currentUGUIPopup is only refreshed inside UpdatePopup, so until the frame after ShowPopup
	/// this returns whatever popup was last stepped; an empty queue gives null.
	/// </summary>
	public CUGUIBase GetCurrentPopup()
	{
		if(queuePopup.Count > 0)
		{
			return currentUGUIPopup;
		}
		else
		{
			return null;
		}
	}

	public void AddUGUIComponent(GameObject go)
	{
		for(int i = 0; i < listUGUIComponent.Count; i++)
		{
			if(go.name.Equals(listUGUIComponent[i].name))
			{
				Debug.LogError("Duplicate name Game Object: " + go.name);
				return;
			}
		}
		listUGUIComponent.Add(go);
	}

	public void RemoveUGUIComponent(GameObject go)
	{
		listUGUIComponent.Remove(go);
	}

	public T GetUGUIComponentByName<T>(string name) where T : Component
	{
		for (int i = 0; i < listUGUIComponent.Count; i++)
		{
			if (name.Equals(listUGUIComponent [i].name))
			{
				return listUGUIComponent [i].GetComponent<T> ();
			}
		}
		return null;
	}

	public void InitAllPanel(CUGUIScene scene)
	{
		if (scene != null)
		{
            for (int i = 0; i < scene.listPanel.Count; i++)
            {
                scene.listPanel[i].OnInit();
            }
		}
	}

	public void DestroyAllPanel(CUGUIScene scene)
	{
		if (scene != null)
		{
            for (int i = 0; i < scene.listPanel.Count; i++)
            {
                if (scene.listPanel[i] != null)
                {
                    scene.listPanel[i].OnDestroy();
                }
            }
		}
	}

    public CUGUIBase GetPanel(string panelName)
    {
        for (int i = 0; i < currentUGUIScene.listPanel.Count; i++)
        {
            if (currentUGUIScene.listPanel[i].name.Equals(panelName))
            {
                return currentUGUIScene.listPanel[i];
            }
        }
        return null;
    }

    /// <summary>
    /// If the scene's first panel is already current it is returned untouched. Otherwise it is
    /// reset to OnEnter and made next, and UpdatePanel exits the current panel before switching to
    /// it.
    /// </summary>
    public CUGUIBase ShowDefaultPanel(string sceneName)
    {
        for (int i = 0; i < listUGUIScene.Count; i++)
        {
            if (listUGUIScene[i].name.Equals(sceneName))
            {
                if (currentUGUIBase != null && currentUGUIBase.name == listUGUIScene[i].listPanel[0].name)
                {
                    return listUGUIScene[i].listPanel[0];
                }
                else
                {
                    nextUGUIBase = listUGUIScene[i].listPanel[0];
                    nextUGUIBase.state = UGUIState.OnEnter;
                    return nextUGUIBase;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Within the current scene this behaves like ShowDefaultPanel for the named panel. A name held
    /// only by another scene requests a switch to that scene, remembers the panel to show once it
    /// loads, and returns null, as an unknown name also does.
    /// </summary>
    public CUGUIBase ShowPanel(string panelName)
    {
        for (int i = 0; i < currentUGUIScene.listPanel.Count; i++)
        {
            if (currentUGUIScene.listPanel[i].name.Equals(panelName))
            {
                if (currentUGUIBase != null && currentUGUIBase.name == panelName)
                {
                    return currentUGUIScene.listPanel[i];
                }
                else
                {
                    nextUGUIBase = currentUGUIScene.listPanel[i];
                    nextUGUIBase.state = UGUIState.OnEnter;
                    return nextUGUIBase;
                }
            }
        }

        CUGUIScene preScene = GetSceneContainPanel(panelName);
        if (preScene != null)
        {
            SwitchScene(preScene.name, panelName);
        }
        return null;
    }

    public bool CheckIsCurrentPanel(string panelName)
    {
        if (currentUGUIBase != null && currentUGUIBase.name == panelName)
        {
            return true;
        }
        return false;
    }

    private CUGUIScene GetSceneContainPanel(string panelName)
    {
        for (int i = 0; i < listUGUIScene.Count; i++)
        {
            for (int j = 0; j < listUGUIScene[i].listPanel.Count; j++)
            {
                if (listUGUIScene[i].listPanel[j] != null && listUGUIScene[i].listPanel[j].name.Equals(panelName))
                {
                    return listUGUIScene[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only records the target; UpdateScene notices the name change on its next Playing step. An
    /// empty panelName leaves any pending panel unchanged.
    /// </summary>
    private void SwitchScene(string sceneName, string panelName = "")
    {
        for (int i = 0; i < listUGUIScene.Count; i++)
        {
            if (listUGUIScene[i].name.Equals(sceneName))
            {
                nextUGUIScene = listUGUIScene[i];
            }
        }

        if(panelName.Equals(string.Empty) == false)
        {
            panelNextScene = panelName;
        }
    }

    /// <summary>
    /// Makes the named scene current, initializes its panels, then shows either the panel
    /// remembered by a cross-scene ShowPanel or the default one. After an unload currentUGUIBase is
    /// null, so the chosen panel comes back in OnEnter and becomes current at once.
    /// </summary>
    private void SetScene(string sceneName)
    {
        for (int i = 0; i < listUGUIScene.Count; i++)
        {
            if (listUGUIScene[i].name.Equals(sceneName))
            {
                currentUGUIScene = listUGUIScene[i];
                InitAllPanel(currentUGUIScene);
                
                if (panelNextScene.Equals(string.Empty))
                {
                    currentUGUIBase = ShowDefaultPanel(currentUGUIScene.name);
                }
                else
                {
                    currentUGUIBase = ShowPanel(panelNextScene);
                    panelNextScene = string.Empty;
                }
            }
        }
    }

    public void PushFlow(CUGUIBase uguiBase)
    {
        if (stackFlow.Contains(uguiBase) == false)
        {
            stackFlow.Push(uguiBase);
        }
    }

    /// <summary>
    /// Drops the top entry and returns the name of the entry beneath it, which is the panel to go
    /// back to: with A then B pushed, it returns A. An empty or one-entry stack returns the current
    /// scene's default panel.
    /// </summary>
    public string PopFlow()
    {
        if (stackFlow.Count == 0)
        {
            return currentUGUIScene.listPanel[0].name;
        }
        stackFlow.Pop();
        if (stackFlow.Count == 0)
        {
            return currentUGUIScene.listPanel[0].name;
        }
        return stackFlow.Peek().name;
    }

    /// <summary>
    /// Pops until the named panel is on top, pops that one too, and returns its name: with A, B and
    /// C pushed, PopFlowTo of B returns B and leaves A. If the name is absent, the stack ends empty
    /// and the name is still returned.
    /// </summary>
    public string PopFlowTo(string panelName)
    {
        while (true)
        {
            if (stackFlow.Count == 0)
            {
                return panelName;
            }

            if (stackFlow.Peek().name == panelName)
            {
                return stackFlow.Pop().name;
            }

            stackFlow.Pop();
        }
    }

    public bool CheckFlowExist(string panelName)
    {
        CUGUIBase[] panels = stackFlow.ToArray();
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].name == panelName)
            {
                return true;
            }
        }
        return false;
    }

	public bool CheckIsPopupShowed()
	{
		CUGUIBase[] popups = queuePopup.ToArray();
		foreach(CUGUIBase popup in popups)
		{
			if(popup.state == UGUIState.OnUpdateUGUI)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Popups queue and run one at a time in order; an unknown name is logged by CreatePopup and
	/// not queued.
	/// </summary>
	public CUGUIBase ShowPopup (string popupName)
	{
		CUGUIBase popup = CreatePopup (popupName);
		if (popup != null)
			queuePopup.Enqueue (popup);
        return popup;
	}

	/// <summary>
	/// Rebuilds the queue with the new popup at the front so UpdatePopup steps it next. The popup
	/// that was in front keeps its state and resumes once the new one has left the queue, and
	/// moving the new popup's root to last sibling draws it above its siblings.
	/// </summary>
	public CUGUIBase ShowPopupOnTop(string popupName)
	{
		CUGUIBase popup = CreatePopup (popupName);
		if (popup == null)
			return null;

		CUGUIBase[] popups = queuePopup.ToArray ();
		queuePopup.Clear ();
		queuePopup.Enqueue (popup);
		foreach (CUGUIBase temp in popups)
		{
			queuePopup.Enqueue (temp);
		}

		if (popup.parentPanel != null)
			popup.parentPanel.transform.SetAsLastSibling ();
        return popup;
	}

	/// <summary>
	/// Only marks states; UpdatePopup then runs exit, invisible and idle for the front popup, so
	/// the popups close and leave the queue one at a time over several frames.
	/// </summary>
	public void HideAllPopup()
	{
		CUGUIBase[] popups = queuePopup.ToArray ();
		for (int i = 0; i < popups.Length; i++)
		{
			popups [i].state = UGUIState.OnExit;
		}
	}

	public CUGUIBase CreatePopup (string popupName)
	{
		switch (popupName) 
		{
		case "DefaultPopup":
			CUGUIBase popup = new CUGUIBase("DefaultPopup", UGUIState.OnEnter);
			popup.OnInit ();
			return popup;

		default:
			Debug.LogError ("Wrong popup name: " + popupName);
			return null;
		}
	}

	public bool IsUIReady()
	{
		return isUIReady;
	}

	public bool IsUITouched()
	{
        if (EventSystem.current == null)
        {
            return false;
        }
        return EventSystem.current.IsPointerOverGameObject();
	}

	/// <summary>
	/// Order within a frame matters: when a load finishes, UpdateScene sets the new current panel
	/// before UpdatePanel steps it in the same frame.
	/// </summary>
	private void Update ()
	{
		UpdateScene ();
		UpdatePanel (Time.deltaTime);
		UpdatePopup (Time.deltaTime);
	}

	private void UpdateScene()
	{
        if (currentUGUIScene != null)
        {
            switch (currentUGUIScene.state)
            {
                case SceneState.UnLoad:
                    // The panel's OnExit and OnInvisible are called once directly rather than
                    // stepped, since the scene's panels are destroyed right after.
                    if (currentUGUIBase != null)
                    {
                        currentUGUIBase.OnExit();
                        currentUGUIBase.OnInvisible();
                    }

                    DestroyAllPanel(currentUGUIScene);

                    tmpUGUIBase = null;
                    currentUGUIBase = null;
                    nextUGUIBase = null;
                    listUGUIComponent.Clear();
                    queuePopup.Clear();

                    CLanguageManager.RemoveAllLocalize();

                    acsyncUnLoad = Resources.UnloadUnusedAssets();
                    currentUGUIScene.state = SceneState.PreLoad;
                    isUIReady = false;
                    break;

                case SceneState.PreLoad:
                    if (acsyncUnLoad.isDone)
                    {
                        GC.Collect();
                        currentUGUIScene.state = SceneState.Load;
                    }
                    break;

                case SceneState.Load:
                    // currentUGUIScene still holds the old scene here, and its state field keeps
                    // driving this machine until SetScene swaps it.
                    acsyncLoad = SceneManager.LoadSceneAsync(nextUGUIScene.name);
                    currentUGUIScene.state = SceneState.PosLoad;
                    break;

                case SceneState.PosLoad:
                    if (acsyncLoad.isDone)
                    {
                        GC.Collect();
                        Resources.UnloadUnusedAssets();
                        // SetScene replaces currentUGUIScene, so Playing is set on the newly
                        // loaded scene, while the old one is left in PosLoad.
                        SetScene(nextUGUIScene.name);
                        SetDragThresholdByResolution();
                        currentUGUIScene.state = SceneState.Playing;
                    }
                    break;

                case SceneState.Playing:
                    if (currentUGUIScene.name != nextUGUIScene.name)
                    {
                        currentUGUIScene.state = SceneState.UnLoad;
                    }
                    break;
            }
        }
    }
	
	private void UpdatePanel (float deltaTime)
	{
		if(currentUGUIBase != null)
		{
			switch (currentUGUIBase.state) 
			{
			case UGUIState.OnEnter:
				currentUGUIBase.OnEnter ();
				currentUGUIBase.state = UGUIState.OnVisible;
                // The panel just left has its root deactivated only now, after the new panel's
                // OnEnter, and not when it finished exiting.
                if (tmpUGUIBase != null && tmpUGUIBase.parentPanel != null)
                {
                    tmpUGUIBase.parentPanel.SetActive(false);
                }
                isUIReady = true;
				break;

			case UGUIState.OnVisible:
                if (currentUGUIBase.OnVisible())
				{
					currentUGUIBase.state = UGUIState.OnUpdateUGUI;
				}
				break;

			case UGUIState.OnUpdateUGUI:
                // A show call that set a different nextUGUIBase starts this panel's exit.
                if (nextUGUIBase == currentUGUIBase)
				{
					currentUGUIBase.OnUpdateUGUI (deltaTime);
				}
				else
				{
					currentUGUIBase.state = UGUIState.OnExit;
				}
				break;

			case UGUIState.OnExit:
				currentUGUIBase.OnExit ();
				currentUGUIBase.state = UGUIState.OnInvisible;
                isUIReady = false;
				break;

			case UGUIState.OnInvisible:
                // The next panel, already set to OnEnter by the show call, becomes current only
                // when OnInvisible returns true, and it enters on the following frame.
                if (currentUGUIBase.OnInvisible())
				{
                    currentUGUIBase.state = UGUIState.OnIdle;
                    tmpUGUIBase = currentUGUIBase;
                    currentUGUIBase = nextUGUIBase;
				}
				break;

            case UGUIState.OnIdle:
				break;
			}
		}
	}

	/// <summary>
	/// Steps only the front of the queue. Nothing here leaves OnUpdateUGUI: a popup exits only when
	/// its state is set to OnExit from outside, as HideAllPopup does. Once the popup is invisible
	/// its root is deactivated, and an idle popup is dequeued on the following frame.
	/// </summary>
	private void UpdatePopup(float deltaTime)
	{
		if(queuePopup.Count > 0)
		{
			currentUGUIPopup = queuePopup.Peek ();
			switch (currentUGUIPopup.state) 
			{
			case UGUIState.OnEnter:
				currentUGUIPopup.OnEnter ();
				currentUGUIPopup.state = UGUIState.OnVisible;
				isUIReady = true;
				break;
			case UGUIState.OnVisible:
                if (currentUGUIPopup.OnVisible())
				{
					currentUGUIPopup.state = UGUIState.OnUpdateUGUI;
				}
				break;
			case UGUIState.OnUpdateUGUI:
				currentUGUIPopup.OnUpdateUGUI (deltaTime);
				break;
			case UGUIState.OnExit:
				currentUGUIPopup.OnExit ();
				currentUGUIPopup.state = UGUIState.OnInvisible;
				isUIReady = false;
				break;
			case UGUIState.OnInvisible:
                if (currentUGUIPopup.OnInvisible())
				{
					currentUGUIPopup.state = UGUIState.OnIdle;
					if (currentUGUIPopup.parentPanel != null)
					{
						currentUGUIPopup.parentPanel.SetActive (false);
					}
				}
				break;
			case UGUIState.OnIdle:
				queuePopup.Dequeue ();
				break;
			}
		}
	}
}
