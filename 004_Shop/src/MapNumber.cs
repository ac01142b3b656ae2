/*
 * Draws an integer as a row of 3D digit meshes under meshParentTransform. Each call replaces the
 * earlier digits with one child per character, using the matching NumberInfo mesh and a copy of
 * the given material with alpha 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapNumber : MonoBehaviour
{
    [SerializeField]
    private List<NumberInfo> allNumbers;

    [SerializeField]
    private Transform meshParentTransform;

    [SerializeField]
    private float numberScale;

    [SerializeField]
    private float distanceBetweenNumbers;

    private List<MeshFilter> existedMeshs = new List<MeshFilter>();

    public void SetNumber(int number, Material material)
    {
        // Iterates a copy. Destroy takes effect at the end of the frame, while the list is emptied
        // at once.
        foreach (MeshFilter mesh in existedMeshs.ToList())
        {
            Destroy(mesh.gameObject);
        }
        existedMeshs.Clear();

        char[] charNumbers = number.ToString().ToCharArray();

        for (int i = 0; i < charNumbers.Length; i++)
        {
            var numberInfo = allNumbers.Find(value => value.number == charNumbers[i]);

            // Characters with no NumberInfo are skipped, but i still advances, so they leave a gap
            // in the spacing.
            if (numberInfo == null) continue;

            var go = new GameObject();
            go.transform.SetParent(meshParentTransform, false);
            go.transform.name = numberInfo.number.ToString();
            var meshRenderer = go.AddComponent<MeshRenderer>();
            var meshFilter = go.AddComponent<MeshFilter>();
            var position = go.transform.localPosition;
            // Under the label. For example, a spacing of 2 puts "123" at local x 0, 2 and 4.
            position.x = i * distanceBetweenNumbers;
            go.transform.localPosition = position;
            // A new GameObject has scale one, so each axis becomes numberScale.
            var scale = go.transform.localScale * numberScale;
            go.transform.localScale = scale;


            // Copied per digit, so forcing alpha to 1 leaves the passed material unchanged.
            var digitMaterial = new Material(material);
            var digitColor = digitMaterial.color;
            digitColor.a = 1;
            digitMaterial.color = digitColor;
            meshRenderer.material = digitMaterial;
            meshFilter.mesh = numberInfo.meshFilterPrefab.sharedMesh;
            existedMeshs.Add(meshFilter);
        }
    }
}
