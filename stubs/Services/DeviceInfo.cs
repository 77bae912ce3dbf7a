// Stand-in for the device-info plug-in: tells whether the device is a tablet, from the screen the host set.
using UnityEngine;

public static class DeviceInfo
{
    public static bool IsTablet
    {
        get { return Mathf.Min(Screen.width, Screen.height) >= 768; }
    }
}
