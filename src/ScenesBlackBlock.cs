/*
 * Plays the in or out clip on this object's Animation component; Awake stores the most recently
 * awakened instance in the static field.
 */
using UnityEngine;

public class ScenesBlackBlock : MonoBehaviour
{
    //方便调用
    public static ScenesBlackBlock Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void BalckIn()
    {
        GetComponent<Animation>().Play("ScenesBlackBlockIn");
    }

    public void BalckOut()
    {
        GetComponent<Animation>().Play("ScenesBlackBlockOut");
    }

}
