/*
 * Lists the five kinds of sequence, numbered 0 to 4 in declaration order.
 */
using System.Collections.Generic;
using UnityEngine;
using valvorio.ble;

public enum MakerSequenceType
{
    LED,
    Motor,
    HighLevel,
    Screen,
    Queue
}
