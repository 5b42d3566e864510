/*
 * Builds a TextureFramePack file from numbered image files on disk when the on flag is set, in the
 * editor as well as in play mode. Each source file is loaded into a scratch texture and its raw
 * bytes are added to the pack. The pack is saved to outputPath after its directory is created.
 */
using UnityEngine;
using System.IO;

[ExecuteInEditMode]
public class TextureFramePackGenerator : MonoBehaviour
{
    public bool on = false;
    public int frameCount;
    [TooltipAttribute("./capture/test.tfp")]
    public string outputPath = "./capture/test.tfp";
    //FORMAT:e.g. ./capture/capture{0}.jpg
    public string filePathFormat = string.Empty ;
    public int frameStep = 1;

    private void Update()
    {
        if (on)
        {
            // Clearing the flag first means each time it is set produces exactly one pack.
            on = false;
            doGenerateFramePack(outputPath, filePathFormat, frameCount);
        }
    }

    void doGenerateFramePack(string outputPath, string filePathFormat, int frameCount)
    {
        var texture = new Texture2D(10, 10, TextureFormat.RGB24, false);
        var pack = new TextureFramePack();
        try
        {
            for (int i = 0; i < frameCount; i++) 
            {
                // Takes every frameStep-th index; because files are numbered i+1, frameCount 10
                // and frameStep 3 read files 1, 4, 7 and 10. A frameStep of 0 makes the modulo
                // throw.
                if (i % frameStep != 0)
                {
                    continue;
                }
                var filePath = string.Format(filePathFormat, i+1);
                var data = File.ReadAllBytes(filePath);
                texture.LoadImage(data);
                pack.addFrameByteData(data);
            }
        }
        finally
        {
            // A missing source file throws above; the texture goes either way.
            DestroyImmediate(texture);
        }

        var outputFileInfo = new FileInfo(outputPath);
        if (!Directory.Exists(outputFileInfo.DirectoryName))
        {
            Directory.CreateDirectory(outputFileInfo.DirectoryName);
        }
        pack.saveToFile(outputPath);
    }
}
