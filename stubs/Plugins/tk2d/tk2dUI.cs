// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIManager, tk2dUIScrollableArea, tk2dUIMask).
// There is no touch screen: the host (player, tests) presses and lifts items through Press and
// Lift. Only what the game calls.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;

	// The scene's manager, made on first use when the scene has none.
	public static tk2dUIManager Instance {
		get {
			if (instance == null) instance = FindObjectOfType<tk2dUIManager>();
			if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return instance;
		}
	}

	// When false, no item takes input.
	public bool InputEnabled { get; set; } = true;
	public bool UseMultiTouch { get; set; }
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnReleaseUIItem;

	tk2dUIItem parentUIItem;
	bool isChildOfAnotherUIItem;
	bool isPressed;
	tk2dUITouch touch;

	// The touch on the item, in screen coordinates: while pressed it follows the pointer (Input.mousePosition).
	public tk2dUITouch Touch {
		get {
			if (isPressed) touch.position = Input.mousePosition;
			return touch;
		}
	}

	// A touch reaches an item through its collider, so an item whose Collider2D is disabled takes none.
	bool TakesInput => tk2dUIManager.Instance.InputEnabled && enabled && gameObject.activeInHierarchy
		&& Array.TrueForAll(GetComponents<Collider2D>(), c => c.enabled);

	// A press on an item with a parent item also presses the parent (a scroll area's background
	// sees the drag); the click stays the item's own.
	public void ManuallySetParent(tk2dUIItem newParentUIItem)
	{
		parentUIItem = newParentUIItem;
		isChildOfAnotherUIItem = newParentUIItem != null;
	}

	public void InternalSetIsChildOfAnotherUIItem(bool state) => isChildOfAnotherUIItem = state;

	// Host entry point: a touch goes down on the item at a screen position. False when the item
	// takes no input.
	public bool Press(Vector2 position)
	{
		if (!TakesInput) return false;
		Input.mousePosition = touch.position = position;
		isPressed = true;
		OnDownUIItem?.Invoke(this);
		if (isChildOfAnotherUIItem && parentUIItem != null) parentUIItem.Press(position);
		return true;
	}

	// Host entry point: the touch lifts over the pressed item: OnUp, OnClick, then the release.
	public bool Lift()
	{
		if (!isPressed) return false;
		if (TakesInput) {
			OnUpUIItem?.Invoke(this);
			OnClickUIItem?.Invoke(this);
		}
		Release();
		return true;
	}

	// Lets go of a pressed item without a click (OnRelease only).
	public void Release()
	{
		if (!isPressed) return;
		touch.position = Input.mousePosition;
		isPressed = false;
		OnReleaseUIItem?.Invoke(this);
		if (isChildOfAnotherUIItem && parentUIItem != null) parentUIItem.Release();
	}
}

// A horizontal scroll area: Value (0 to 1) places the content container along what of the content
// lies outside the visible area.
public class tk2dUIScrollableArea : MonoBehaviour
{
	public tk2dUIItem backgroundUIItem;
	public GameObject contentContainer;
	public event Action<tk2dUIScrollableArea> OnScroll;

	float value, contentLength, visibleAreaLength;

	public float ContentLength { get => contentLength; set { contentLength = value; Place(); } }
	public float VisibleAreaLength { get => visibleAreaLength; set { visibleAreaLength = value; Place(); } }

	public float Value {
		get => value;
		set {
			float v = Mathf.Clamp01(value);
			if (v == this.value) return;
			this.value = v;
			Place();
			OnScroll?.Invoke(this);
		}
	}

	void Place()
	{
		if (contentContainer == null) return;
		Vector3 p = contentContainer.transform.localPosition;
		p.x = -value * Math.Max(0f, contentLength - visibleAreaLength);
		contentContainer.transform.localPosition = p;
	}
}

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size;

	// Rebuilds the mask's mesh to size; nothing is drawn here, so there is no mesh to build.
	public void Build() { }
}
