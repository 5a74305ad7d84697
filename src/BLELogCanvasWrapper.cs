/*
 * Empty MonoBehaviour with no fields, methods or behavior of its own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class BLELogCanvasWrapper : MonoBehaviour
{
}
