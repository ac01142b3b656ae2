namespace Common
{
    using System;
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
            minNotificationTime = time.x;
            maxNotificationTime = time.y;
            InitMessages();
            StateController.OnComplete += SendNotificationOnComplete;
        }
        private void Awake()
        {
    #if !PLATFORM_STANDALONE_WIN
            OneSignal.promptForPushNotificationsWithUserResponse(OneSignal_promptForPushNotificationsReponse);
        #endif
        }

        /// <summary>
        /// One message per text; an X in a text stands for the level number.
        /// </summary>
        private void InitMessages()
        {
            var titles = new[]
            {
                PffOnlyLevelX, YouCanEasily, YourLastLevelX, TapHereToBeat, QuittingAfterLevelX,
                DontDropЕheBall, LetsPlay, YoureAtLevelX, TheNextGoalIs, StoppingAfterLevelX,
                ThatsRedRard, YouGotHall, BeatLevelX, LevelXAlready, ScoreAnotherGoal
            };

            notificationMessages = Array.ConvertAll(titles, title => new NotificationMessage { title = title, subtitle = string.Empty });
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

        private void SendNotificationOnComplete(LevelType levelType)
        {
            StartSendNotification(StateController.AllPassedLevels);
        }

        private void OneSignal_promptForPushNotificationsReponse(bool accepted)
        {
        }

        public void OnAction(string identifier)
        {
        }

        /// <summary>
        /// Schedules the next message, in turn, after a random delay in seconds between time.x and
        /// time.y; a pending one is replaced.
        /// </summary>
        private void StartSendNotification(int passedLevels)
        {
            if (notificationMessages == null || notificationMessages.Length == 0)
            {
                return;
            }

            OneSignal.ClearOneSignalNotifications();

            var message = notificationMessages[notificationNumber % notificationMessages.Length];
            notificationNumber++;
            delay = UnityEngine.Random.Range(minNotificationTime, maxNotificationTime);
            id = notificationNumber;

            var level = (passedLevels + 1).ToString();
            OneSignal.PostNotification(new Dictionary<string, object>
            {
                { "headings", new Dictionary<string, string> { { "en", message.title.Replace("X", level) } } },
                { "contents", new Dictionary<string, string> { { "en", message.subtitle.Replace("X", level) } } },
                { "send_after", DateTime.UtcNow.AddSeconds(delay).ToString("u") },
                { "data", new Dictionary<string, object> { { "id", id } } }
            });
        }
    }
}
