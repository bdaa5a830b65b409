// Stand-in for the OneSignal push SDK: prints the init it is asked for.
using System;

public class OneSignal {
    public static UnityBuilder StartInit(string appId, string googleProjectNumber = null) {
        Console.WriteLine("[OneSignal] start init " + appId + (googleProjectNumber != null ? " " + googleProjectNumber : ""));
        return new UnityBuilder();
    }

    public class UnityBuilder {
        public void EndInit() {
            Console.WriteLine("[OneSignal] end init");
        }
    }
}
