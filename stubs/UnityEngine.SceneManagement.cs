// Stand-in for Unity's scene manager (namespace UnityEngine.SceneManagement): a load takes effect on the next frame; no scene content exists.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static int buildIndex;

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            Engine.Later(() =>
            {
                Engine.LoadScene(sceneBuildIndex);
                operation.isDone = true;
            });
            return operation;
        }

        public static Scene GetActiveScene()
        {
            return new Scene();
        }
    }

    public struct Scene
    {
        public int buildIndex => SceneManager.buildIndex;

        public GameObject[] GetRootGameObjects()
        {
            // Roots passed to DontDestroyOnLoad are still listed here, unlike Unity, which moves
            // them to a separate scene.
            return Engine.objects.Where(o => o.transform.parent == null).ToArray();
        }
    }
}
