/*
 * Serves sprites from an asset's inspector-filled list, looked up by exact, case-sensitive name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI sprites, found by name.
/// </summary>
[CreateAssetMenu(fileName = "UiAtlas", menuName = "Create UiAtlas")]
public class UiAtlas : ScriptableObject
{
    [SerializeField] private List<Sprite> sprites = new List<Sprite>();

    public Sprite GetSprite(string spriteName)
    {
        // Null entries are skipped, the earliest of any same-named sprites wins, and no match
        // returns null.
        return sprites.Find(sprite => sprite != null && sprite.name == spriteName);
    }
}
