/*
 * On each tap or idle, plays the laptop sound and scramble-types a random bracketed word into the
 * child text over half a second, completing at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class HouseGameLaptop : HouseGameInteraction
{ 
  Text txt;
  string[] randomText = {  "<hello>", "<maker>", "<pup>", "<coding>", "<program>" };

  void Start ()
  {
    // Needs a child named "Text" that carries a Text component.
    txt = transform.Find ("Text").GetComponent <Text> ();
  }
  public override void Interact ( Vector2 interactPos, bool isIdle = false )
  {
    CuriousSound.instance.PlaySound ( "laptop", CuriousSoundSFX.House );
    txt.DOText ( randomText [ UnityEngine.Random.Range( 0, randomText.Length ) ], 0.5f, false, ScrambleMode.All ).SetEase ( Ease.OutCubic );
    base.Interact ( interactPos, isIdle );
    InteractComplete (  );
  }
}
