/*
 * Builds the map from a list of stage types. Each non-None type is instantiated from the matching
 * prefab and spaced along z by its index. Stages from the main index on go to existedStages and
 * earlier ones to notGeneratedMapStages; only the former get MapNumber labels. Every placed stage
 * mesh is queued for combining, and CreateGround bakes the queue into one ground mesh with a
 * material per submesh. ourLevelNumber carries across numbering calls, while Clear destroys the
 * instances and resets the lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapGenerator : MonoBehaviour
{
    private const float MAP_X_POSITION = 3000;

    [SerializeField]
    private Camera mapCamera;

    [SerializeField]
    private Material numberDefaultMaterial;

    [SerializeField]
    private Material nextLevelNumberMaterial;

    [SerializeField]
    private float intermediateYPosition;

    [SerializeField]
    private MeshFilter groundMeshFilter;

    [SerializeField]
    private List<IntermediateStageInfo> intermediateStageInfos;

    [SerializeField]
    private List<MapStage> stages;

    [SerializeField]
    private EffectHandler numberEffectPrefab;

    [SerializeField]
    private Vector3 numberOffset;

    [SerializeField]
    private float leftXOffset;

    [SerializeField]
    private float rightXOffset;

    [SerializeField]
    private MapNumber numberPrefab;

    private List<MapStage> existedStages;
    private List<CombineInstance> combineInstances;
    private List<Material> materials;
    List<MapStage> notGeneratedMapStages;

    /// <summary>
    /// Keyed by level number. Dictionary.Add throws on a repeated key, so a level can be labelled
    /// only once until the dictionary is replaced.
    /// </summary>
    private Dictionary<int, Transform> numberTransforms;

    private int ourLevelNumber;
    /// <summary>
    /// Step between labelled stages and between their numbers; GenerateMap sets it to 1.
    /// </summary>
    public int ScrolledLevels { get; private set; }

    public List<MapStage> GenerateMap(List<StageType> stageTypes, int mainStageIndex, int startLevelNumber)
    {
        // startLevelNumber is the level of stageTypes[0]. With ScrolledLevels at 1, every stage is
        // numbered and the modulo is 0, so ourLevelNumber starts at the main stage's level.
        ScrolledLevels = 1;
        notGeneratedMapStages = new List<MapStage>();
        combineInstances = new List<CombineInstance>();
        materials = new List<Material>();
        numberTransforms = new Dictionary<int, Transform>();
        existedStages = new List<MapStage>();
        var allStages = new List<MapStage>();

        // For example, a startLevelNumber of 10 and a mainStageIndex of 3 give 13.
        ourLevelNumber = startLevelNumber + mainStageIndex - (mainStageIndex % ScrolledLevels);
        for (var i = 0; i < stageTypes.Count; i++)
        {
            var stageType = stageTypes[i];
            // A None stage creates nothing, but i still advances, so later stages keep their
            // index-based z spacing.
            if (stageType == StageType.None)
            {
                allStages.Add(null);
                continue;
            }

            // GetStageByType returns null when no prefab has this type, and Instantiate then
            // fails, so every type used here needs a prefab in stages.
            var mapStage = Instantiate(GetStageByType(stageType), transform);
            mapStage.USECurrentTexture(UnityEngine.Random.value > .5f);
            // All stages start locked. Only the one at mainStageIndex + ScrolledLevels - 1 is
            // unlocked, which is the main stage while ScrolledLevels is 1.
            mapStage.Lock();
            allStages.Add(mapStage);

            mapStage.name = i.ToString();
            var position = mapStage.transform.position;
            position.x = -PlayerAnimation.X_POS;
            // The prefab's own z is the spacing: with z 8, index 3 lands at 24 and index 0 at 0.
            position.z *= i;
            mapStage.transform.position = position;

            // Queued after positioning, so localToWorldMatrix captures the placed stage.
            AddToCombine(mapStage.MeshFilter.mesh, mapStage.MeshFilter.transform, mapStage.MeshRenderer.materials);
            if (i == mainStageIndex + ScrolledLevels - 1)
            {
                mapStage.UnLock();
            }
            if (i >= mainStageIndex)
            {
                existedStages.Add(mapStage);
            }
            else
            {
                notGeneratedMapStages.Add(mapStage);
            }
        }

        // existedStages starts at the main stage.
        var numberPositions = GenerateMapNumbers(existedStages, 0, startLevelNumber);
        CreateGround();

        // Returns the instances created above, null where no stage was made.
        return allStages;
    }

    /// <summary>
    /// Swaps each stage from the main one on for a Regular stage at the same spot and labels them
    /// again. GenerateMapNumbers numbers from the ourLevelNumber field, so the labels continue
    /// after the last ones made.
    /// </summary>
    public void FILL_ALL_STAGE_DEBUG()
    {
        foreach (var numberTransform in numberTransforms.Values)
        {
            Destroy(numberTransform.gameObject);
        }
        var newStages = new List<MapStage>();
        for (int i = 0; i < existedStages.Count; i++)
        {
            var newStage = Instantiate(GetStageByType(StageType.Regular), transform);
            newStages.Add(newStage);
            newStage.name = i.ToString();
            newStage.transform.position = existedStages[i].transform.position;
            AddToCombine(newStage.MeshFilter.mesh, newStage.MeshFilter.transform, newStage.MeshRenderer.materials);
            Destroy(existedStages[i].gameObject);
        }
        existedStages = newStages;
        GenerateMapNumbers(existedStages, 0, ourLevelNumber + 2);
        CreateGround();
    }

    /// <summary>
    /// Removes the generated map: its stages, numbers and ground.
    /// </summary>
    public void Clear()
    {
        if (existedStages != null)
            existedStages.ForEach(stage => Destroy(stage.gameObject));
        if (notGeneratedMapStages != null)
            notGeneratedMapStages.ForEach(stage => Destroy(stage.gameObject));
        if (numberTransforms != null)
            foreach (var numberTransform in numberTransforms.Values)
                Destroy(numberTransform.gameObject);
        existedStages = new List<MapStage>();
        notGeneratedMapStages = new List<MapStage>();
        numberTransforms = new Dictionary<int, Transform>();
        combineInstances = new List<CombineInstance>();
        materials = new List<Material>();
        // Only the mesh reference is dropped; ourLevelNumber and ScrolledLevels keep their values.
        groundMeshFilter.mesh = null;
    }

    private MapStage GetStageByType(StageType stageType) => stages.Find(value => value.StageType == stageType);

    private List<Vector3> GenerateMapNumbers(List<MapStage> stages, int mainStageIndex, int startLevelNumber)
    {
        var result = new List<Vector3>();
        for (int i = 0; i < stages.Count; i++)
        {
            // Labels each stage whose index is a multiple of ScrolledLevels from mainStageIndex
            // on. With ourLevelNumber 13 and three stages, the labels read 13, 14 and 15, and the
            // field is left at 16.
            if (i % ScrolledLevels == 0 && i >= mainStageIndex)
            {
                var mapNumber = Instantiate(numberPrefab, transform);
                mapNumber.name = ourLevelNumber.ToString();

                var mapNumberPosition = numberOffset;
                mapNumberPosition.x = 0;

                // A coin flip adds rightXOffset or leftXOffset to the label's z.
                mapNumberPosition.z += Random.value >= 0.5f ? rightXOffset : leftXOffset;
                mapNumber.transform.position = new Vector3(-PlayerAnimation.X_POS,
                    0, stages[i].transform.position.z) + mapNumberPosition;

                mapNumber.SetNumber(ourLevelNumber, numberDefaultMaterial);
                numberTransforms.Add(ourLevelNumber, mapNumber.transform);

                ourLevelNumber += ScrolledLevels;

                var pos = mapNumber.transform.position;
                // Fixed height, so any y in numberOffset is replaced.
                pos.y = -17.5f;
                mapNumber.transform.position = pos;

                result.Add(mapNumber.transform.position);
            }
        }

        return result;
    }

    #region PRIVATE

    /// <summary>
    /// Adds one CombineInstance per material slot, with subMeshIndex matching the slot, and the
    /// material at the same position. This keeps materials and combineInstances index-aligned,
    /// which CreateGround relies on to pair submesh k with material k.
    /// </summary>
    private void AddToCombine(Mesh mesh, Transform meshTransform, Material[] meshMaterials)
    {
        for (int i = 0; i < meshMaterials.Length; i++)
        {
            var material = meshMaterials[i];
            materials.Add(material);
            combineInstances.Add(new CombineInstance
            {
                mesh     = mesh,
                transform = meshTransform.localToWorldMatrix,
                subMeshIndex = i
            });
        }
    }

    private void CreateGround()
    {
        var groundMesh = new Mesh();
        // The combine lists only grow between GenerateMap calls, so a rebuild includes every mesh
        // added since.
        // One submesh per instance, so each keeps its own material.
        groundMesh.CombineMeshes(combineInstances.ToArray(), false);
        groundMeshFilter.mesh = groundMesh;
        var renderer = groundMeshFilter.GetComponent<MeshRenderer>();
        // Material k draws submesh k of the combined mesh, as queued by AddToCombine.
        renderer.materials = materials.ToArray();
    }

    #endregion

    private void Update()
    {
    }
}
