// Stand-in for UnityEngine.Playables: imported by a script, nothing in it used.
namespace UnityEngine.Playables
{
    internal class StandInPlayables
    {
    }
}
