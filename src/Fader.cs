using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Covers the screen with fadeColor, loads fadeScene once fully covered, then fades back out and
/// removes itself. fadeDamp is the share of a full fade done per second.
/// </summary>
public class Fader : MonoBehaviour
{
    [HideInInspector]
    public bool start;
    [HideInInspector]
    public float fadeDamp;
    [HideInInspector]
    public string fadeScene;
    [HideInInspector]
    public Color fadeColor;

    float alpha;
    bool sceneLoaded;
    Image screen;

    void Awake()
    {
        // Outlives the load so the fade can finish over the new scene.
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<Canvas>();
        screen = gameObject.AddComponent<Image>();
    }

    void Update()
    {
        if (!start)
        {
            return;
        }

        if (!sceneLoaded)
        {
            alpha = Mathf.Clamp(alpha + fadeDamp * Time.deltaTime, 0, 1);
            if (alpha >= 1)
            {
                sceneLoaded = true;
                SceneManager.LoadScene(fadeScene);
            }
        }
        else
        {
            alpha = Mathf.Clamp(alpha - fadeDamp * Time.deltaTime, 0, 1);
            if (alpha <= 0)
            {
                Destroy(gameObject);
            }
        }

        screen.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
    }
}
