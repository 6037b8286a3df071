/*
 * Loads a scene by build index in the background and updates a loading screen's slider and percent
 * text each frame until done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
    public GameObject loadingScreen;
    public Slider slider;
    public Text progressText;

    public void LoadLevel(int sceneIndex)
    {
        StartCoroutine(LoadAsynchronously(sceneIndex));
    }

    IEnumerator LoadAsynchronously(int sceneIndex)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

        float progress = operation.progress;
        loadingScreen.SetActive(true);

        while (!operation.isDone)
        {
            // Async progress stops at 0.9 until the scene activates, so dividing by 0.9 maps it to
            // 0–1; for example, 0.45 shows as 50%.
            progress = Mathf.Clamp01(operation.progress / 0.9f);
            slider.value = progress;
            progressText.text = progress * 100f + "%";
            yield return null;
        }

    }
}
