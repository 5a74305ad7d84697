/*
 * A stereo that never idles. A tap above its centre toggles play and stop, and a tap at or below
 * the centre moves to the next song and plays it. The play state drives the icon and a looping
 * speaker pulse. Starting playback stops every other stereo under the same root, so only one song
 * loops at a time.
 */
using UnityEngine;
using DG.Tweening;

public class HouseGameStereo : HouseGameInteraction
{  
  public tk2dSprite TopSpeakerIcon;
  public Transform TopSpeaker;
  public Transform BottomSpeaker;

  string[] songs = { "song-1", "song-2", "song-3", "song-4", "song-5", "song-6" };

  int currSong;
  bool isPlaying;
  void Start ()
  {
    // Turning idling off keeps the stereo from starting music by itself.
    isIdle = false;
  }
  void TogglePlay ()
  {
    isPlaying = !isPlaying;
    SetPlayIcon ();
    if ( isPlaying )
    {
      CuriousSound.instance.PlaySoundLooping ( songs[ currSong ], CuriousSoundSFX.House, 0.5f );
    }
    else
    {
      CuriousSound.instance.StopSoundLooping ( songs[ currSong ], CuriousSoundSFX.House );
    }
  }
  void NextTrack ()
  {
    isPlaying = true;
    SetPlayIcon();
    
    // The current song is stopped before advancing, and the index wraps from the sixth song back
    // to the first.
    CuriousSound.instance.StopSoundLooping ( songs[ currSong ], CuriousSoundSFX.House );
    
    currSong++;
    if (currSong >= songs.Length) currSong = 0;

    CuriousSound.instance.PlaySoundLooping ( songs[ currSong ], CuriousSoundSFX.House, 0.5f );
  }
  public void TurnOff ()
  {
    isPlaying = false;
    SetPlayIcon ();
    CuriousSound.instance.StopSoundLooping ( songs[ currSong ], CuriousSoundSFX.House );
  }
  void SetPlayIcon ()
  {
    if ( isPlaying )
    {
      TurnOffOthers ();
      TopSpeakerIcon.SetSprite ( "floor-stereo-stop" );
      // Killing the tweens and resetting scale makes each pulse restart from normal size.
      DOTween.Kill ( TopSpeaker );
      TopSpeaker.localScale = Vector3.one;
      TopSpeaker.DOScale ( Vector3.one * 1.05f, 0.25f ).SetEase ( Ease.OutCubic ).SetLoops ( -1, LoopType.Yoyo );
      DOTween.Kill ( BottomSpeaker );
      BottomSpeaker.localScale = Vector3.one;
      BottomSpeaker.DOScale ( Vector3.one * 1.05f, 0.25f ).SetEase ( Ease.OutCubic ).SetLoops ( -1, LoopType.Yoyo );
    }
    else
    {
      TopSpeakerIcon.SetSprite ( "floor-stereo-play" );
      DOTween.Kill ( TopSpeaker ); 
      TopSpeaker.localScale = Vector3.one;
      TopSpeaker.DOScale ( Vector3.one, 0.25f ).SetEase ( Ease.OutCubic );
      DOTween.Kill ( BottomSpeaker );
      BottomSpeaker.localScale = Vector3.one;
      BottomSpeaker.DOScale ( Vector3.one, 0.25f ).SetEase ( Ease.OutCubic );
    }
  }
  void TurnOffOthers ()
  {
    var others = transform.root.GetComponentsInChildren<HouseGameStereo>();
    foreach (var item in others)
    {
      if ( item == this ) continue;
      // TurnOff sets isPlaying false first, so the other stereo's SetPlayIcon does not call back
      // into TurnOffOthers.
      item.TurnOff ();
    }
  }

  public override void Interact ( Vector2 interactPos, bool isIdle = false )
  {
    // The tap arrives in screen coordinates and is turned into a world offset from the stereo's
    // position.
    var pos = ( Vector2 ) Camera.main.ScreenToWorldPoint ( interactPos ) - ( Vector2 ) transform.position;
    if ( pos.y > 0)
    {
      TogglePlay ();
    }
    else
    {
      NextTrack ();
    }
    base.Interact ( interactPos, isIdle );
  }
}
