using UnityEngine;
using System.Collections.Generic;

public class Achievements : MonoBehaviour {

    public static List<int> alreadyUnlockedThisSession = new List<int>();

    public enum ACHIEVEMENT{
        FIRST_GOLD,
        FIRST_SILVER,
        FIRST_BRONZE,
        AN_APPLE_A_DAY,
        DONT_CHECK_IN,
        DONT_GET_THE_CHECK,
        CHECKPOINT_CHARLIE,
        GOING_FOR_GOLD,
        GOLDEN_MILE,
        FRUIT_BASKET,
        FRUIT_SALAD,
        MAX
    }

    public static string[] ios_achievements = {
        "com.ralnozo.leapday.firstgold",
        "com.ralnozo.leapday.firstsilver",
        "com.ralnozo.leapday.firstbronze",
        "com.ralnozo.leapday.appleaday",
        "com.ralnozo.leapday.dontcheckin",
        "com.ralnozo.leapday.dontgetthecheck",
        "com.ralnozo.leapday.checkpointcharlie",
        "com.ralnozo.leapday.goingforgold",
        "com.ralnozo.leapday.goldenmile",
        "com.ralnozo.leapday.fruitbasket",
        "com.ralnozo.leapday.fruitsalad"
    };

    public static string[] android_achievements = {    
        "YOUR_ANDROID_ACHIEVEMENT_ID_01",
        "YOUR_ANDROID_ACHIEVEMENT_ID_02",
        "YOUR_ANDROID_ACHIEVEMENT_ID_03",
        "YOUR_ANDROID_ACHIEVEMENT_ID_04",
        "YOUR_ANDROID_ACHIEVEMENT_ID_05",
        "YOUR_ANDROID_ACHIEVEMENT_ID_06",
        "YOUR_ANDROID_ACHIEVEMENT_ID_07",
        "YOUR_ANDROID_ACHIEVEMENT_ID_08",
        "YOUR_ANDROID_ACHIEVEMENT_ID_09",
        "YOUR_ANDROID_ACHIEVEMENT_ID_10",
        "YOUR_ANDROID_ACHIEVEMENT_ID_11"
    }; 

    public static void unlockAchievement(ACHIEVEMENT ach)
    {
        if ((int)ach >= (int)ACHIEVEMENT.MAX) return;
        if (alreadyUnlockedThisSession.Contains((int)ach))return;
        alreadyUnlockedThisSession.Add((int)ach);
        Debug.Log("unlocking: " + ios_achievements[(int)ach]);

        #if UNITY_ANDROID
            GameServices.ReportAchievement(android_achievements[(int)ach]);
        #endif          

    }
}
