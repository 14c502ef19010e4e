/*
 * Pressing screenShotKey saves one PNG screenshot for each entry in a table of labelled
 * resolutions. The coroutine switches the window to each size in turn, waits for it to render and
 * captures into a screenshots folder under persistentDataPath. At the end it restores the starting
 * resolution and fullscreen mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/* This class is for making screenshots in a set of device resolutions.
 */
public class ScreenshotController : MonoBehaviour {

	public KeyCode screenShotKey = KeyCode.F3;
	private Dictionary<string, Vector2> deviceResolutions = new Dictionary<string, Vector2> ();

	private void Awake () {
		deviceResolutions.Add ("5,8 iPhone", new Vector2 (2436, 1125));
		deviceResolutions.Add ("5,5 iPhone", new Vector2 (2208, 1242));
		deviceResolutions.Add ("12,9 iPad", new Vector2 (2732, 2048));
		deviceResolutions.Add ("10,5 iPad", new Vector2 (2224, 1668));
		deviceResolutions.Add ("7,0 Nexus 7", new Vector2 (1920, 1200));
		deviceResolutions.Add ("Amazon TV", new Vector2 (1920, 1080));
	}

	void Update () {
		if (Input.GetKeyDown (screenShotKey)) {
			StartCoroutine(makeScreenShotsForAllDevices());
		}
	}
	
	IEnumerator makeScreenShotsForAllDevices () {
		// Slashes and colons in the timestamp become dots so it can be used in a file name.
		string date = System.DateTime.Now.ToString ().Replace ("/", ".").Replace (":", ".");
		string folderPath = Application.persistentDataPath + "/screenshots";
		if (!Directory.Exists (folderPath)) {
			Directory.CreateDirectory (folderPath);
		}

		int widthPrevious = Screen.width;
		int heightPrevious = Screen.height;
		bool fullscreenPrevious = Screen.fullScreen;

		foreach (KeyValuePair<string, Vector2> deviceResolution in deviceResolutions) {
			Screen.SetResolution ((int)deviceResolution.Value.x, (int)deviceResolution.Value.y, false);
			// Waits one frame, then for the end of frame rendering, so the capture uses the new
			// resolution.
			yield return 0;
			yield return new WaitForEndOfFrame ();
			// Each file name combines the size, the entry's label and the shared timestamp.
			string fileName = deviceResolution.Value.x + "x" + deviceResolution.Value.y + " " + deviceResolution.Key + " " + date + ".png";
			string saveTo = folderPath + "/" + fileName;
			Application.CaptureScreenshot (saveTo);
			Debug.Log ("Saved screenshot to " + saveTo);
		}

		Screen.SetResolution (widthPrevious, heightPrevious, fullscreenPrevious);
	}

}
