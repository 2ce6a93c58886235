// Stand-in for the Unity engine (not the engine): the scene-management namespace the scripts import.
// The host builds the one scene, so nothing here loads scenes.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
