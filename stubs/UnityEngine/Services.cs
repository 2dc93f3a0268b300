// Stand-in for the Unity engine: services that are not rebuilt (Analytics, WWW, WWWForm, SocialPlatforms); they record what they are asked and never touch the network.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();
        public static readonly List<(string productId, decimal amount, string currency)> transactions = new List<(string, decimal, string)>();
        static Analytics() => Host.Resetting += () => { events.Clear(); transactions.Clear(); };

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            transactions.Add((productId, amount, currency));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
    }

    /// <summary>A request recorded in <see cref="requests"/>; it completes on the next frame.</summary>
    public class WWW : CustomYieldInstruction
    {
        public static readonly List<WWW> requests = new List<WWW>();
        static WWW() => Host.Resetting += requests.Clear;

        readonly int frame = Time.frameCount;
        public string url { get; }
        public WWWForm form { get; }
        public WWW(string url, WWWForm form = null) { this.url = url; this.form = form; requests.Add(this); }

        /// <summary>
        /// This is true once any later frame has begun, whatever the URL, whereas Unity's WWW
        /// finishes only when its download does.
        /// </summary>
        public bool isDone => Time.frameCount > frame;
        public override bool keepWaiting => !isDone;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserScope { Global, FriendsOnly }
}
