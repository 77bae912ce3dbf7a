// Stand-in for the Flurry analytics SDK's FlurryAgent: a session and its events, printed instead of sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A lazily created singleton; events logged before onStartSession or after onEndSession only print
/// a warning.
/// </summary>
public class FlurryAgent
{
    private static FlurryAgent _instance;
    private string _apiKey;

    public static FlurryAgent Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FlurryAgent();
            }
            return _instance;
        }
    }

    public void onStartSession(string apiKey)
    {
        _apiKey = apiKey;
        Debug.Log("Flurry: session started (" + apiKey + ")");
    }

    public void logEvent(string eventName)
    {
        logEvent(eventName, new Dictionary<string, string>());
    }

    public void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        if (_apiKey == null)
        {
            Debug.LogWarning("Flurry: event outside a session: " + eventName);
            return;
        }
        var text = string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray());
        Debug.Log("Flurry: " + eventName + (text.Length > 0 ? " {" + text + "}" : string.Empty));
    }

    public void onEndSession()
    {
        Debug.Log("Flurry: session ended");
        _apiKey = null;
    }
}
