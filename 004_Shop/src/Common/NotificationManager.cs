namespace Common
{
    using System.Collections.Generic;
    using Common;
    using UnityEngine;

    public class NotificationManager : MonoBehaviour
    {
        private const string SEND_PUSH = "coolgoal_AGP-1059_A_ret1_push-sent_";
        private const string NOT_SEND_PUSH = "coolgoal_AGP-1059_B_ret1_push-not-sent_";

        private NotificationMessage[] notificationMessages;

        private string startTitle;
        private string startSubtitle;

        [SerializeField]
        private Color32 notificationColor;
        [SerializeField]
        private Vector2 time;

        private float minNotificationTime;
        private float maxNotificationTime;

        private int notificationNumber;
        private double delay;

        private double delayTime;
        private int id;

        private void Start()
        {
            time = new Vector2(minNotificationTime, maxNotificationTime);
            InitMessages();
        }
        private void Awake()
        {
    #if !PLATFORM_STANDALONE_WIN
            OneSignal.promptForPushNotificationsWithUserResponse(OneSignal_promptForPushNotificationsReponse);
        #endif
        }

        private void InitMessages()
        {
            
        }

        string PffOnlyLevelX
        {
            get
            {
                return "";
            }
        }
        string YouCanEasily
        {
            get
            {
                return "";
            }
        }
        string YourLastLevelX
        {
            get
            {
                return "";
            }
        }
        string TapHereToBeat
        {
            get
            {
                return "";
            }
        }
        string QuittingAfterLevelX
        {
            get
            {
                return "";
            }
        }
        string DontDropЕheBall
        {
            get
            {
                return "";
            }
        }
        string LetsPlay
        {
            get
            {
                return "";
            }
        }
        string YoureAtLevelX
        {
            get
            {
                return "";
            }
        }
        string TheNextGoalIs
        {
            get
            {
                return "";
            }
        }
        string StoppingAfterLevelX
        {
            get
            {
                return "";
            }
        }
        string ThatsRedRard
        {
            get
            {
                return "";
            }
        }
        string YouGotHall
        {
            get
            {
                return "";
            }
        }
        string BeatLevelX
        {
            get
            {
                return "";
            }
        }
        string LevelXAlready
        {
            get
            {
                return "";
            }
        }
        string ScoreAnotherGoal
        {
            get
            {
                return "";
            }
        }

        private static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            OSNotification notification = result.notification;
            Debug.LogError(notification.notificationId);
            Debug.LogError(notification.title);
            Debug.LogError(notification.body);
            Debug.LogError(notification.launchURL);
            Debug.LogError(notification.rawPayload);
            Debug.LogError(notification.smallIcon);
            Debug.LogError(notification.largeIcon);
        }

        private void OnDestroy()
        {
            if (StateController.Instance != null)
            {
                StateController.OnComplete -= SendNotificationOnComplete;
            }
        }

        private void SendNotificationOnComplete(LevelType obj)
        {
            StartSendNotification(StateController.AllPassedLevels);
        }

        private void OneSignal_promptForPushNotificationsReponse(bool accepted)
        {
        }

        public void OnAction(string identifier)
        {
        }

        private void StartSendNotification(List<Stage> stages)
        {
        }
    }
}
