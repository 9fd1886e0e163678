/*
 * Draws splashImage fitted into splashRect and, after duration seconds or while the left mouse
 * button is held if skipping is allowed, loads nextScene and destroys itself.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
	public float duration = 2f;
	public bool allowClickToSkip = true;
	public string nextScene = "start";

	public Texture2D splashImage;
	public Rect splashRect;
	private float elapsed = 0f;

	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		bool clicked = allowClickToSkip && Input.GetMouseButton(0);
		if (clicked || elapsed >= duration) {
			Application.LoadLevel(nextScene);
			Destroy(gameObject);
		}
	}

	void OnGUI() {
		if (splashImage) {
			GUI.DrawTexture(splashRect, splashImage, ScaleMode.ScaleToFit, false);
		}
	}
}
