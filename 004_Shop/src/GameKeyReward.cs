/*
 * Editor-created asset of key reward settings: two chances clamped to 0–1 in the inspector, and
 * three coin values.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu]
public class GameKeyReward : ScriptableObject
{
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old name skinProbability when assets load.
    /// </summary>
    [FormerlySerializedAs("skinProbability")]
    [Range(0f, 1f)]
    public float skinChance;
    [Range(0, 1f)]
    public float humanChance;
    public float beginCoinsValue;
    public float endCoinsValue;
    public float step;
}
