/*
 * Uses LoopingMonster movement, unfreezing and stomp handling unchanged, with no additions.
 */
using UnityEngine;

public class Seahorse : LoopingMonster
{

}
