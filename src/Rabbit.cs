/*
 * Uses all Monster behaviour as is and declares no members.
 */
using UnityEngine;

public class Rabbit : Monster
{
    
}
