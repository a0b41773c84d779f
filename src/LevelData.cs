using UnityEngine;

// This class represents the highest star earned for a level 
[System.Serializable]
public class LevelData
// Main level data class
{
    /// <summary>
    /// Highest star count reached on the level. As a byte it is limited to 0 to 255.
    /// </summary>
    public byte maxStarsEarned;
}
