/*
 * Records the screen as numbered JPG files while on is true and, when it turns off, crops every
 * capture to the area of the attached UITexture and packs the crops into a TextureFramePack file.
 * Update watches on for edges: turning it on wipes ./capture and the capture list, and turning it
 * off runs processAll. Start picks the first camera whose culling mask contains the "ui" layer,
 * and processAll uses that camera to turn the texture's world corners into screen pixels.
 */
using UnityEngine;

using System.IO;
using System.Collections.Generic;

public class ScreenShoot : MonoBehaviour
{
    public UITexture uiTexture;
    public Camera uiCamera;
    public bool on;
    private int currentIndex;
    private float delta;
    public float frameDelta = 0.033f;
    private bool previousOn;
    List<string> allCaptures = new List<string>();

    // Use this for initialization
    private void Start()
    {
        uiTexture = GetComponent<UITexture>();
        var allCameras = Camera.allCameras;
        foreach (var camera in allCameras)
        {
            var UILayerMask = 1 << LayerMask.NameToLayer("ui");
            if (camera && ((camera.cullingMask & UILayerMask) != 0))
            {
                uiCamera = camera;
                return;
            }
        }
        currentIndex = 0;
        delta = 0f;
        return;
    }

    private void saveFrame(int frameIndex)
    {

        if (!Directory.Exists("./capture"))
        {
            Directory.CreateDirectory("./capture");
        }

        var fileName = string.Format("./capture/capture{0}.jpg", frameIndex);
        Application.CaptureScreenshot(fileName);
        allCaptures.Add(fileName);
        return;
    }

    private void processAll()
    {
        var tfp = new TextureFramePack();
        var worldCorners = uiTexture.worldCorners;
        var screenCorners = new Vector3[worldCorners.Length];
        for (int i = 0; i < worldCorners.Length; ++i)
        {
            screenCorners[i] = uiCamera.WorldToScreenPoint(worldCorners[i]);
        }

        foreach (var file in allCaptures)
        {
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            var data = File.ReadAllBytes(file);
            texture.LoadImage(data);
            // Corner 0 gives the origin, corner 1 minus corner 0 gives the height, and corner 2
            // minus corner 1 gives the width. Corners at x 100 to 300 and y 50 to 150 copy source
            // pixels 100-299 by 50-149 into a 200 by 100 crop.
            var width = Mathf.RoundToInt(screenCorners[2].x - screenCorners[1].x);
            var height = Mathf.RoundToInt(screenCorners[1].y - screenCorners[0].y);
            var x = Mathf.RoundToInt(screenCorners[0].x);
            var y = Mathf.RoundToInt(screenCorners[0].y);
            var cutTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
            for (int i = x; i < x + width; ++i)
            {
                for (int j = y; j < y + height; ++j)
                {
                    var color = texture.GetPixel(i, j);
                    cutTexture.SetPixel(i - x, j - y, color);
                }
            }
            // The crop replaces the full capture in its file as well as going into the pack.
            data = cutTexture.EncodeToJPG();
            tfp.addFrameByteData(data);
            //write to file 
            File.WriteAllBytes(file, data);
            GameObject.DestroyImmediate(texture);
            GameObject.DestroyImmediate(cutTexture);
            tfp.saveToFile("./capture/test.tfp");
        }
    }

    private void Update()
    {
        if (!previousOn && on)
        {
            if (Directory.Exists("./capture"))
            {
                Directory.Delete("./capture", true);
            }
            allCaptures.Clear();
            currentIndex = 0;
        }

        if (previousOn && !on)
        {
            processAll();
        }

        previousOn = on;
        if (on)
        {
            delta += Time.deltaTime;
            // The leftover time is kept rather than reset: with frameDelta 0.033 and delta 0.05,
            // one frame is saved and 0.017 carries over. At most one frame is saved per Update,
            // however large delta grows.
            if (delta >= frameDelta)
            {
                delta -= frameDelta;
                saveFrame(currentIndex++);
            }
        }
    }
}
