/*
 * Waits nextSceneLoadDelay seconds after startup, then loads the scene named by nextScene.
 */
using UnityEngine;
using System.Collections;

public class IntroScene : MonoBehaviour {
    public string nextScene = "start";
    public float nextSceneLoadDelay = 0.25f;

    IEnumerator Start() {
        yield return new WaitForSeconds(nextSceneLoadDelay);
        Application.LoadLevel(nextScene);
    }
}
