/*
 * Places emoji bubbles in the world: both public methods clone the level content's emoji prefab
 * under this object at the given point, queue its destruction after lifeTime seconds and start the
 * matching animation on the Emoji in the clone's children.
 */
using UnityEngine;

/// <summary>
/// Shows a free-standing emoji bubble (Conten.EmojiPrefab) at a point and removes it after
/// lifeTime. The scene's instance is found, or made, on first use.
/// </summary>
public class EmojiManager : MonoBehaviour
{
    [SerializeField] private float lifeTime = 3f;

    private static EmojiManager cachedInstance;

    public static EmojiManager instance
    {
        get
        {
            if (cachedInstance == null)
                cachedInstance = FindObjectOfType<EmojiManager>();
            if (cachedInstance == null)
                cachedInstance = new GameObject("EmojiManager").AddComponent<EmojiManager>();
            return cachedInstance;
        }
    }

    public void ShowEmojiOnGoal(Vector3 position)
    {
        var emoji = CreateEmoji(position);
        if (emoji != null)
            emoji.ShowOnGoal();
    }

    public void ShowEmoji(Vector3 position)
    {
        var emoji = CreateEmoji(position);
        if (emoji != null)
            emoji.ShowOnNewStage();
    }

    private Emoji CreateEmoji(Vector3 position)
    {
        var content = LevelManager.Instance != null ? LevelManager.Instance.Content : null;
        // With no level manager, content or prefab, nothing is made and both callers do nothing.
        if (content == null || content.EmojiPrefab == null)
            return null;

        var emojiObject = Instantiate(content.EmojiPrefab, position, Quaternion.identity, transform);
        // Destruction is queued before the Emoji lookup, so the clone still goes after lifeTime
        // when it holds no Emoji.
        Destroy(emojiObject, lifeTime);
        return emojiObject.GetComponentInChildren<Emoji>();
    }
}
