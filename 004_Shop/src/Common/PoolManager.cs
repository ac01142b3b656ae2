/*
 * Reuses GameObjects instead of creating new ones. Push hides an object after a delay and files it
 * under its name, and Pop hands back the most recently filed copy for a prefab's name or
 * instantiates a new one. A single instance survives scene loads and holds the pools; duplicates
 * are destroyed.
 */
namespace Common
{
    using System.Collections.Generic;
    using System.Collections;
    using DG.Tweening;
    using UnityEngine;

    public class PoolManager : MonoBehaviour
    {
        public static PoolManager Instance { get; private set; }

        private Dictionary<string, List<GameObject>> gameObjectsByPrefab;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;

                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            // DOTween.Clear affects every tween in the game, not only those started here; a
            // duplicate destroyed in Awake leaves them.
            if (Instance == this)
                DOTween.Clear();
        }

        public void Push(GameObject gameObj)
        {
            // Default delay of 3 seconds.
            Push(gameObj, 3.0f);
        }

        /// <summary>
        /// After time seconds the object is hidden and kept for reuse under its name.
        /// </summary>
        public void Push(GameObject gameObj, float time)
        {
            StartCoroutine(PushCoroutine());

            IEnumerator PushCoroutine()
            {
                yield return new WaitForSeconds(time);
                // The object may be destroyed during the wait; Unity's null check is then true and
                // the object is not pooled.
                if (gameObj == null)
                    yield break;
                gameObj.SetActive(false);
                // Passing false keeps the local position, rotation and scale unchanged under the
                // pool.
                gameObj.transform.SetParent(transform, false);
                // Filed by current name, which Pop sets to the prefab's name on creation; without
                // that, the Clone suffix Instantiate adds would file it under another key.
                GetPool(gameObj.name).Add(gameObj);
            }
        }

        /// <summary>
        /// A kept copy of prefab if there is one, else a new one, placed and shown.
        /// </summary>
        public T Pop<T>(T prefab, Vector3 position, Transform parentTransform = null) where T : Component
        {
            var pool = GetPool(prefab.name);
            GameObject gameObj = null;
            // Takes from the end, so the last pushed is reused first, and drops entries destroyed
            // while pooled.
            while (pool.Count > 0 && gameObj == null)
            {
                gameObj = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }

            if (gameObj == null)
            {
                var created = Instantiate(prefab, position, Quaternion.identity, parentTransform);
                created.name = prefab.name;
                return created;
            }

            // Parented first, then placed by world position.
            gameObj.transform.SetParent(parentTransform, false);
            gameObj.transform.position = position;
            gameObj.SetActive(true);
            return gameObj.GetComponent<T>();
        }

        public bool HasPools(GameObject obj)
        {
            // False before any Push or Pop has created the dictionary.
            return gameObjectsByPrefab != null && gameObjectsByPrefab.TryGetValue(obj.name, out var pool) && pool.Count > 0;
        }

        private List<GameObject> GetPool(string prefabName)
        {
            if (gameObjectsByPrefab == null)
                gameObjectsByPrefab = new Dictionary<string, List<GameObject>>();
            if (!gameObjectsByPrefab.TryGetValue(prefabName, out var pool))
            {
                pool = new List<GameObject>();
                gameObjectsByPrefab[prefabName] = pool;
            }
            return pool;
        }
    }
}
