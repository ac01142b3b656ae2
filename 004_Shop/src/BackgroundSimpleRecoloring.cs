using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a model as a black silhouette: InitBlackCopy gives each renderer a black copy of its
/// material, CleanMaterialLink destroys those copies.
/// </summary>
public class BackgroundSimpleRecoloring : MonoBehaviour
{
    private readonly List<Material> blackCopies = new List<Material>();

    public void InitBlackCopy()
    {
        foreach (Renderer targetRenderer in GetComponentsInChildren<Renderer>())
        {
            Material copy = targetRenderer.material;
            copy.color = Color.black;
            blackCopies.Add(copy);
        }
    }

    public void CleanMaterialLink()
    {
        foreach (Material copy in blackCopies)
        {
            Destroy(copy);
        }
        blackCopies.Clear();
    }
}
