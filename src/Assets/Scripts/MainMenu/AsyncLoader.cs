/*
 * Starts one asynchronous scene load, by build index or by name, and shows its progress on a
 * slider and a label through a coroutine. The isLoading flag is never reset here, so later calls
 * on the same object do nothing. The name overload also disables the current EventSystem's object,
 * so no UI input is taken while loading.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AsyncLoader : MonoBehaviour
{
    public Slider loadingSlider;
    public TextMeshProUGUI loadingText;

    private bool isLoading;

    public void LoadLevelAsync(int index)
    {
        if (isLoading) {
            return;
        }

        isLoading = true;

        AsyncOperation async = SceneManager.LoadSceneAsync(index);
        StartCoroutine(loader(async));
    }

    public void LoadLevelAsync(string name)
    {
        if (isLoading) {
            return;
        }
        isLoading = true;
        EventSystem.current.gameObject.SetActive(false);

        AsyncOperation async = SceneManager.LoadSceneAsync(name);
        StartCoroutine(loader(async));
    }

    private System.Collections.IEnumerator loader(AsyncOperation op)
    {
        // Holding activation makes Unity stop progress at 0.9, so the loop below ends there and
        // the scene switches only once activation is allowed.
        op.allowSceneActivation = false;
        loadingSlider.gameObject.SetActive(true);
        while (op.progress < 0.9f) {
            loadingSlider.value = op.progress;
            loadingText.text = string.Format("LOADING {0:P2}", op.progress);
            yield return null;
        }
        loadingSlider.value = 1.0f;
        loadingText.text = string.Format("LOADING 100%");
        yield return null;
        op.allowSceneActivation = true;
    }
}
