using UnityEngine;

public static class AndroidHelper
{
    // The Java class of the Android store plugin; it holds the static field platformCode.
    private const string IapManagerClass = "IapManager";

    // Android only: the Java bridge exists on the device.
    public static AndroidJavaClass getIapManagerAndroidObject()
    {
        return new AndroidJavaClass(IapManagerClass);
    }
}
