using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// Static so the target survives the switch into the loading scene.
    /// </summary>
    public static string SceneToLoad;
    // Start is called before the first frame update
    void Start()
    {
        // Frees assets left from the previous scene before the target scene loads.
        Resources.UnloadUnusedAssets();
        Loading.instance.LoadLevelExecute(SceneToLoad, false);
    }

    public void OnDisable()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Stores the target first, because the loading scene's Start reads it.
    /// </summary>
    public static void Load(string _scene)
    {
        SceneToLoad = _scene;
        SceneManager.LoadScene("loading");
    }
}
