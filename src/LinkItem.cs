using UnityEngine;

/// <summary>
/// OnClick Open URL (external link) within base browser
/// Add this component to any Tap2tk2dUIInteractive
/// </summary>

public class LinkItem : MonoBehaviour
{
	public string linkURL;

	/// <summary>
	/// Maximum distance threshold (in world coordinates) for a tap.
	/// Mouse or touch movements > than this between down and up are considered drags and will not trigger events.
	/// </summary>
	private Vector2 StartPos;
	/// <summary>
	/// Compared with a distance in world units, so whether this works depends on the camera scale.
	/// </summary>
	private float TapDistance = 30;

	// Setup UI event handling
	void OnEnable(){
		GetComponent<tk2dUIItem>().OnDownUIItem += HandleOnDownUIItem;
		GetComponent<tk2dUIItem>().OnReleaseUIItem += HandleOnUpUIItem;
	}

	void OnDisable(){
		GetComponent<tk2dUIItem>().OnDownUIItem -= HandleOnDownUIItem;
		GetComponent<tk2dUIItem>().OnReleaseUIItem -= HandleOnUpUIItem;
	}

	// Event handling
	void HandleOnDownUIItem( tk2dUIItem obj )
	{
		// obj.Touch is read instead of Input.mousePosition, so both mouse and touch input are
		// covered.
		StartPos =  Camera.main.ScreenToWorldPoint(obj.Touch.position);
	}

	// Event handling
	void HandleOnUpUIItem( tk2dUIItem obj )
	{
		Vector2 EndPos = Camera.main.ScreenToWorldPoint(obj.Touch.position);
		float opDist = Vector2.Distance(StartPos, EndPos);
		
		// A press that moved more than TapDistance is treated as a scroll or drag, so no link is
		// opened.
		if (opDist > TapDistance)
		{
			// Ignore, was a drag not a tap (user moved finger/mouse too far while tapping)
			return ;
		}else{
			
			// Opens the link with Prime31's Android web view call.
			Prime31.EtceteraAndroid.showCustomWebView(linkURL, true, false);
			
		}
	}
}
