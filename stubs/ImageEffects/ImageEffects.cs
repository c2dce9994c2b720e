// Stand-in for the engine's standard image effects (bloom, blur): plain Behaviours that draw nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour
    {
    }

    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
    }
}
