// Stand-in for the ad network's AdsManager: a banner that is shown and hidden; its state is printed, no ad is fetched.
using UnityEngine;

/// <summary>
/// One instance survives scene loads, later copies destroy themselves; Awake sets the ids
/// immediately, so Show then succeeds.
/// </summary>
public class AdsManager : MonoBehaviour
{
    private static AdsManager _instance;
    private bool _hasIds;

    public static AdsManager Instance
    {
        get { return _instance; }
    }

    public bool IsAvailable
    {
        get { return _hasIds; }
    }

    public bool IsShown { get; private set; }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        RunGetIdsFromService();
    }

    public void RunGetIdsFromService()
    {
        _hasIds = true;
    }

    public void Show()
    {
        if (!_hasIds)
        {
            return;
        }
        IsShown = true;
        Debug.Log("Ads: banner shown");
    }

    public void Hide()
    {
        if (IsShown)
        {
            Debug.Log("Ads: banner hidden");
        }
        IsShown = false;
    }

    public void Destroy()
    {
        Hide();
        Debug.Log("Ads: removed");
        Destroy(gameObject);
    }
}
