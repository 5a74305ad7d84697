/*
 * Pairs a target GameObject with an integer layer value.
 */
using DG.Tweening;
using UnityEngine;


public struct TutorialShowData
{
    public GameObject target;
    public int layer;
}
