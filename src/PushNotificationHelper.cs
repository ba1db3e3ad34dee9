using UnityEngine;

/// <summary>
/// Schedules one daily reminder per day for the next 30 days each time the app returns to the
/// foreground, replacing whatever was scheduled before.
/// </summary>
public class PushNotificationHelper : MonoBehaviour
{
    bool inited = false;
    NotificationService notificationService = new NotificationService();

    void Init()
    {
        // Guards against a second service init, since both Awake and every pause event call Init.
        if(!inited)
        {
            inited = true;
            notificationService.Init();
        }
    }

    void OnApplicationPause(bool pause)
    {
        Init();

        if(!pause)
        {
           notificationService.SetActivityClassName("com.unity3d.player.UnityPlayerNativeActivity");

            //stop the foreground service to remove the persistant notification
            notificationService.StopNotificationService(); 
        
            //cancel all previous notifications - that were created when your app was closed in the background or even killed
            notificationService.RemoveAllPreviousNotifications();
            
            // Notification ids run 1 to 30, so each resume overwrites the same set instead of
            // growing it.
            for(int i = 0; i < 30; ++i)
            {
                NotificationParams p = new NotificationParams(i + 1, "Someone beat your score!", "Crawl.io: The Game", "Someone beat your score!", "icon1");
                p.Vibrate = true;
                p.LargeIconPath = "icon1";

                // 86400 seconds is one day, so reminder i fires i+1 days from now, e.g. i=29 fires
                // after 30 days.
                p.DelayInSeconds = 86400 * (i + 1);

                p.Sound = false;
                p.NewIconStyleColor = Color.blue;

                p.LEDParameters = new LedParams(Color.green, 200, 200);

                notificationService.CreateNotificationEvent(p);
            }

           notificationService.StartNotificationService();
        }
    }

    // Use this for initialization
    void Awake() {
        Init();
    }
}
