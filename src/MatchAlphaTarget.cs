/*
 * Each frame, shows this sprite at target's alpha while target's tk2dUIItem is disabled, and keeps
 * it fully transparent while that item is enabled.
 */
using UnityEngine;

public class MatchAlphaTarget : MonoBehaviour {

	public tk2dSprite target;

	private tk2dSprite sprite;

	private void Start() {
		sprite = GetComponent<tk2dSprite>();
	}

	private void Update() {
		if(!target.GetComponent<tk2dUIItem>().enabled) {
			sprite.color = sprite.color.SetAlpha(target.color.a);
		} else {
			sprite.color = sprite.color.SetAlpha(0);
		}
	}
}
