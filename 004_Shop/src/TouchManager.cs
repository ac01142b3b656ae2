using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class TouchManager : MonoBehaviour
{
    public static TouchManager Instance
    {
        get { return instance; }
    }

    public static event System.Action OnDebug;
    public static event System.Action OnShopWindow;

    private static TouchManager instance;
    [SerializeField]
    private EventSystem mainEventSystem;
    private static List<object> disableObjects = new List<object>();

    private void Awake() {
        instance = this;
        mainEventSystem = FindObjectOfType<EventSystem>();

        #if !UNITY_EDITOR
        mainEventSystem.gameObject.SetActive(false);
        #endif
        DebugController.OnDebug += () => { if(OnDebug != null) OnDebug(); };
    }

    public static void EnableInput(object who) {
        if(disableObjects.Contains(who)) {
            disableObjects.Remove(who);
        }
        else {
           Debug.LogError("Someone try enable, but not disabled");
        }

        if(disableObjects.Count == 0) {
            EventSystem.current.gameObject.SetActive(true);
        }
    }

    public static void DisableInput(object who) {
        if(disableObjects.Contains(who)) {
            Debug.LogError("Try disable twice");
        }
        else {
            disableObjects.Add(who);
            EventSystem.current.gameObject.SetActive(false);
        }
    }

    private void Update() {
    }
}
