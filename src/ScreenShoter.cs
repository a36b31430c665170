/*
 * Captures a high-resolution PNG from this GameObject's Camera when K is pressed or TakeHiResShot
 * is called, and writes it under Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;

public class ScreenShoter : MonoBehaviour
{
    public int resWidth = 2550;
    public int resHeight = 3300;

    private bool takeHiResShot;

    public static string ScreenShotName(int width, int height)
    {
        // The format indexes reorder the arguments: path first, then width x height, then a
        // timestamp to the second, giving screen_2550x3300_<timestamp>.png. Two shots in the same
        // second share a name.
        return string.Format("{1}/screen_{0}x{2}_{3}.png", width, Application.persistentDataPath, height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            TakeHiResShot();
        }
    }

    void LateUpdate()
    {
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot)
        {
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            GetComponent<Camera>().targetTexture = rt;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            GetComponent<Camera>().Render();
            // ReadPixels copies from RenderTexture.active, so rt must be active before reading;
            // afterwards the camera is pointed back at the screen.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            GetComponent<Camera>().targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);
            string filename = ScreenShotName(resWidth, resHeight);
            System.IO.File.WriteAllBytes(filename, bytes);
            Debug.Log(string.Format("Took screenshot to: {0}", filename));
            takeHiResShot = false;
        }
    }
}
