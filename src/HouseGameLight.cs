/*
 * Flashes two sets of wall lights in three rounds. Each round fades one set out while the other
 * fades in with a random sprite. The coroutine waits for the time ToggleLights returns, then plays
 * the next chime. The interaction completes only after the third chime.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class HouseGameLight : HouseGameInteraction
{ 
  public tk2dSprite[] ballsA;
  public tk2dSprite[] ballsB;

  bool toggle;
  string[] SFX = {  "chime-light-1", "chime-light-2", "chime-light-3" };
  int currSFX;

  public override void Interact ( Vector2 interactPos, bool isIdle = false )
  {
    // This guard stops overlapping flash sequences; a tap during one only resets the idle wait.
    if ( !isInteracting ) StartCoroutine ( FlashLights (  ) );
    base.Interact ( interactPos, isIdle );
  }
  void NextSFX ()
  {
    CuriousSound.instance.PlaySound ( SFX[ currSFX ], CuriousSoundSFX.House, 1.0f );
    
    currSFX++;
    if ( currSFX >= SFX.Length ) currSFX = 0;
  }
  IEnumerator FlashLights ()
  {
    // Each sequence starts from the first chime, so the three rounds play the three chimes in
    // order.
    currSFX = 0;

    yield return new WaitForSeconds ( ToggleLights (  ) );
    NextSFX ();
    
    yield return new WaitForSeconds ( ToggleLights (  ) );
    NextSFX ();

    yield return new WaitForSeconds ( ToggleLights (  ) );
    NextSFX ();

    InteractComplete (  );
  }
  float ToggleLights ()
  {
    toggle = !toggle;

    // There are three delays, one per sprite index, so each ball array can hold at most three
    // sprites.
    float[] delays = {  Random.Range ( 0.0f, 0.5f ), Random.Range ( 0.0f, 0.5f ), Random.Range ( 0.0f, 0.5f ) };
    if ( toggle )
    {
      int i = 0;
      foreach ( tk2dSprite sprite in ballsA )
      {
        DOTween.ToAlpha ( () => sprite.color, x => sprite.color = x, 0.0f, 0.25f ).SetEase ( Ease.OutCubic ).SetDelay ( delays [ i ] );
        i++;
      }
      i = 0;
      foreach ( tk2dSprite sprite in ballsB )
      {
        // The int Range excludes its upper bound, so this picks one of "wall-light-1" to
        // "wall-light-6".
        sprite.SetSprite ( "wall-light-" + Random.Range ( 1, 7 ) );
        DOTween.ToAlpha ( () => sprite.color, x => sprite.color = x, 1.0f, 0.25f ).SetEase ( Ease.OutCubic ).SetDelay ( delays [ i ] );
        i++;
      }
    }
    else
    {
      int i = 0;
      foreach ( tk2dSprite sprite in ballsA )
      {
        sprite.SetSprite ( "wall-light-" + Random.Range ( 1, 7 ) );
        DOTween.ToAlpha ( () => sprite.color, x => sprite.color = x, 1.0f, 0.25f ).SetEase ( Ease.OutCubic ).SetDelay ( delays [ i ] );
        i++;
      }
      i = 0;
      foreach ( tk2dSprite sprite in ballsB )
      {
        DOTween.ToAlpha ( () => sprite.color, x => sprite.color = x, 0.0f, 0.25f ).SetEase ( Ease.OutCubic ).SetDelay ( delays [ i ] );
        i++;
      }
    }

    // Returns the longest delay, but never less than 0.25; for delays 0.1, 0.4 and 0.2 the
    // coroutine waits 0.4 seconds.
    float lon = 0.25f;
    foreach ( float del in delays )
    {
      if ( del > lon ) lon = del;
    }
    return lon;
  }
}
