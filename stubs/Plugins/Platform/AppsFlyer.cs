// Stand-in for the AppsFlyer SDK's Unity plugin (AppsFlyer): there is no tracking service here;
// each call is accepted and sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppID(string appId) { }
    public static void init(string devKey) { }
    public static void setCustomerUserID(string id) { }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
