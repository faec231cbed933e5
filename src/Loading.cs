using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen (Resources prefab "Loading"): it survives the scene load, and the new
/// page takes it down.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    // Faded out when the screen is taken down.
    public Graphic background;

    public static Loading Create(string scene, float delay = 0.5f)
    {
        // One loading screen at a time.
        if (current != null)
        {
            return current;
        }
        current = Instantiate(Resources.Load<Loading>("Loading"));
        DontDestroyOnLoad(current.gameObject);
        current.StartCoroutine(current.LoadScene(scene, delay));
        return current;
    }

    private IEnumerator LoadScene(string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        yield return SceneManager.LoadSceneAsync(scene);
    }

    /// <summary>
    /// Fades the screen out, destroys it, then calls removed.
    /// </summary>
    public void Remove(Action removed)
    {
        StartCoroutine(FadeOut(removed));
    }

    private IEnumerator FadeOut(Action removed)
    {
        if (background)
        {
            yield return background.DOFade(0, 0.3f).WaitForCompletion();
        }
        current = null;
        Destroy(gameObject);
        removed();
    }
}
