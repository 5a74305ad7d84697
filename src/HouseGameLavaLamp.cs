/*
 * Plays a quiet lava-lamp sound only when idling; taps make no sound, and both complete
 * immediately.
 */
using UnityEngine;

public class HouseGameLavaLamp : HouseGameInteraction
{  
  public override void Idle ()
  {
    CuriousSound.instance.PlaySound ( "lava-lamp", CuriousSoundSFX.House, 0.5f );
    base.Idle ();
  }
  public override void Interact ( Vector2 interactPos, bool isIdle = false )
  {
    base.Interact ( interactPos, isIdle );
    InteractComplete ();
  }
}
