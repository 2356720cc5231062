// Stand-in for the Umeng analytics SDK: an event is logged to the console.
namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId) => UnityEngine.Debug.Log("analytics event: " + eventId);
    }
}
