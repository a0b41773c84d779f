/*
 * Uses every Monster behaviour unchanged and adds no members of its own.
 */
using UnityEngine;

public class Penguin : Monster
{
  
}
