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

                // The first instance survives scene loads. Any later copy is destroyed.
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            // DOTween.Clear affects every tween in the game, not only those started here.
            DOTween.Clear();
        }

        public void Push(GameObject gameObj)
        {
            // The default delay is 3 seconds.
            Push(gameObj, 3.0f);
        }

        public void Push(GameObject gameObj, float time)
        {
            StartCoroutine(PushCoroutine());

            IEnumerator PushCoroutine()
            {
                yield return new WaitForSeconds(time);
            }
        }

        public T Pop<T>(T prefab, Vector3 position, Transform parentTransform = null) where T : Component
        {
            return null;
        }

        public bool HasPools(GameObject obj)
        {
            return false;
        }
    }
}
