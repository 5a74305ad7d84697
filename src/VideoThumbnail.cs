/*
 * Holds the video id a clicked thumbnail opens.
 */
using UnityEngine;

public class VideoThumbnail : MonoBehaviour
{
    public string id;
}
