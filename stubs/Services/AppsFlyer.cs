// Stand-in for the AppsFlyer tracking SDK: prints each call.
using System;

public class AppsFlyer {
    public static void setAppsFlyerKey(string key) {
        Console.WriteLine("[AppsFlyer] setAppsFlyerKey " + key);
    }

    public static void setIsDebug(bool isDebug) {
        Console.WriteLine("[AppsFlyer] setIsDebug " + isDebug);
    }

    public static void setAppID(string appId) {
        Console.WriteLine("[AppsFlyer] setAppID " + appId);
    }

    public static void init(string key) {
        Console.WriteLine("[AppsFlyer] init " + key);
    }

    public static void setGCMProjectNumber(string projectNumber) {
        Console.WriteLine("[AppsFlyer] setGCMProjectNumber " + projectNumber);
    }

    public static void loadConversionData(string callbackObject) {
        Console.WriteLine("[AppsFlyer] loadConversionData " + callbackObject);
    }

    public static void trackAppLaunch() {
        Console.WriteLine("[AppsFlyer] trackAppLaunch");
    }
}
