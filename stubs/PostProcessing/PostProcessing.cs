// Stand-in for Unity's Post Processing Stack v1 (UnityEngine.PostProcessing), not available here: keeps state only, renders nothing.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.Destroy(obj);
        }
    }
}
