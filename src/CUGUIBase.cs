using UnityEngine;

/// <summary>
/// A panel or popup of CUGUIManager, taken through its states one frame at a time. Its object is
/// the active one of the same name at OnInit; the manager hides it after a hand-over or a popup.
/// </summary>
public class CUGUIBase
{
	public string name;
	public CUGUIManager.UGUIState state;
	public GameObject parentPanel;

	public CUGUIBase(string _name, CUGUIManager.UGUIState _state)
	{
		name = _name;
		state = _state;
	}

	public virtual void OnInit()
	{
		parentPanel = GameObject.Find(name);
	}

	public virtual void OnEnter()
	{
		if (parentPanel != null)
		{
			parentPanel.SetActive(true);
		}
	}

	// Returning false holds the stage for another frame, as a show or hide effect would.
	public virtual bool OnVisible()
	{
		return true;
	}

	public virtual void OnUpdateUGUI(float deltaTime)
	{
	}

	public virtual void OnExit()
	{
	}

	public virtual bool OnInvisible()
	{
		return true;
	}

	public virtual void OnDestroy()
	{
	}
}
