/*
 * Briefly shows a panel and fades it out. StartFade makes every child Image and Text fully opaque
 * and resets the timer. FixedUpdate then lowers their alpha linearly and deactivates the panel
 * once fadeTime has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemsPanel : MonoBehaviour {


    public float fadeTime;
    private float elapsedTime;
    private Image[] img;
    private Text txt;

    public void StartFade() {
        // Child components are cached only when the panel is activated here. Calling again while
        // visible just restarts the fade.
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
            img = GetComponentsInChildren<Image>();
            txt = GetComponentInChildren<Text>();
            foreach (Image i in img) {
                i.color = new Color(i.color.r, i.color.g, i.color.b, 255);
            }
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 255);
            elapsedTime = 0;
        } else {
            foreach (Image i in img) {
                i.color = new Color(i.color.r, i.color.g, i.color.b, 255);
            }
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 255);
            elapsedTime = 0;
        }

    }

    void FixedUpdate() {
        foreach (Image i in img) {
            // Alpha is (fadeTime - elapsedTime) / fadeTime; with fadeTime 2, after 0.5 seconds it
            // is 0.75.
            i.color = new Color(i.color.r, i.color.g, i.color.b, (fadeTime - elapsedTime) / fadeTime);
        }
        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, (fadeTime - elapsedTime) / fadeTime);
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= fadeTime) {
            gameObject.SetActive(false);
        }
    }
}
