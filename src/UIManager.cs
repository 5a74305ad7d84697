/*
 * Base for scene UI screens: caps the frame rate at 60, records itself as the static instance, and
 * while enabled shrinks each listed item on press and springs it back on release.
 */
using UnityEngine;
using DG.Tweening;

public class UIManager : MonoBehaviour 
{
	private static UIManager _instance = null;
	public static UIManager instance 
	{
		get { return _instance; }
	}

    protected virtual void Awake() 
    {
        Application.targetFrameRate = 60;
		// Each Awake overwrites the instance, so it points at the most recently woken manager.
		_instance = this;
	}

    protected virtual void OnEnable()
    {
        foreach(tk2dUIItem item in items)
        {
            item.OnDownUIItem += HandleDown;
            item.OnReleaseUIItem += HandleUp;
        }
    }

    protected virtual void OnDisable()
    {
        foreach (tk2dUIItem item in items)
        {
            item.OnDownUIItem -= HandleDown;
            item.OnReleaseUIItem -= HandleUp;
        }
    }

    // Use this for initialization
    protected virtual void Start () { }

    protected virtual void AnimateIn() { }

    protected virtual void AnimateOut() { }
    
    // ********* Helper functions (from dumb tk2d) ********* //
    protected virtual void HandleDown(tk2dUIItem clickedItem)
    {
        // Killing first stops a release bounce still running from overriding the pressed scale of
        // 0.9.
        clickedItem.transform.DOKill();
        clickedItem.transform.localScale = Vector3.one * 0.9f;
    }

    protected virtual void HandleUp(tk2dUIItem clickedItem)
    {
        clickedItem.transform.DOKill();
        clickedItem.transform.DOScale(Vector3.one * 1, 0.25f).SetEase(Ease.OutBack, 5);
    }

    //Structure and functions
    public tk2dUIItem[] items;
}
