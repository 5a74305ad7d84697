/*
 * Base for tappable house objects. Update counts up while idle, not interacting and not grabbed,
 * and after a random 8–15 second wait calls Idle, which goes through Interact. Interact pauses
 * that count until a subclass calls InteractComplete.
 */
using UnityEngine;

public class HouseGameInteraction : MonoBehaviour
{  
  protected float idleTimer;
  protected float idleTime;
  protected bool isInteracting;
  public bool isGrabbed;
  protected bool isIdle = true;

  void Awake ()
  {
    idleTime = Random.Range ( 8.0f, 15.0f );
  }

  protected virtual void Update ()
  {
    if ( isIdle && !isInteracting && !isGrabbed )
    {
      idleTimer += Time.deltaTime;
      if ( idleTimer >= idleTime )
      {
        Idle ();
      }
    }
  }
  public virtual void Idle ()
  {
    Interact ( Vector2.zero, true );
  }
  public virtual void Interact ( Vector2 interactPos,  bool isIdle = false )
  {
    // Each interaction, including an idle one, restarts the wait with a fresh random length.
    idleTimer = 0.0f;
    idleTime = Random.Range ( 8.0f, 15.0f );
    isInteracting = true;
  }
  protected virtual void InteractComplete ()
  {
    idleTimer = 0.0f;
    isInteracting = false;
  }
}
