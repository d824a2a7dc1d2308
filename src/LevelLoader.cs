using UnityEngine;

/// <summary>
/// Loads scenes by name, such as "Book" or a LocationNames value.
/// </summary>
public static class LevelLoader
{
    public static void LoadLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }
}
