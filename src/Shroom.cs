/*
 * Relies entirely on Monster behaviour and declares no members of its own.
 */
using UnityEngine;

public class Shroom : Monster
{
    
}
