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
            // An event system that is off is no longer EventSystem.current.
            FindObjectOfType<EventSystem>(true).gameObject.SetActive(true);
        }
    }

    public static void DisableInput(object who) {
        if(disableObjects.Contains(who)) {
            Debug.LogError("Try disable twice");
        }
        else {
            disableObjects.Add(who);
            FindObjectOfType<EventSystem>(true).gameObject.SetActive(false);
        }
    }

    private void Update() {
    }
}
