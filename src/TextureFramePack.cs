/*
 * Holds a list of encoded image frames and reads or writes them as one binary file: a frame count,
 * then an offset and a byte count per frame, then all frame bytes in order. Offsets are recomputed
 * every time a frame is added, because the header grows with the frame count and shifts the start
 * of every frame. loadFromResources reads the same layout from a TextAsset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class TextureFramePack
{
    public byte[] data;
    //所有帧的字节数据
    public List<byte[]> allFrameByteData = new List<byte[]>();
    //每帧在data里的偏移量
    public List<int> allFrameByteOffset = new List<int>();
    //每帧的字节数 
    public List<int> allFrameByteCount = new List<int>();

    public int frameCount
    {
        get { return allFrameByteData.Count; }
    }

    public void addFrameByteData(byte[] data)
    {
        allFrameByteData.Add(data);
        allFrameByteCount.Add(data.Length);
        updateFrameByteOffset();
    }

    public byte[] getFrameByteData(int frameIndex)
    {
        return allFrameByteData[frameIndex];
    }

    private void updateFrameByteOffset()
    {
        allFrameByteOffset.Clear();
        for (int i = 0; i < frameCount; ++i)
        {
            allFrameByteOffset.Add(getFrameByteOffset(i));
        }
    }

    int getFrameHeaderByteOffset(int frameIndex)
    {
        // Header entries are 8 bytes each and follow the 4-byte count, so the entry for frame 2
        // starts at byte 20.
        return 4 + 8 * frameIndex;
    }

    int getFrameByteOffset(int frameIndex)
    {
        // With frames of 100 and 50 bytes the header is 4 + 2*8 = 20 bytes, so frame 0 starts at
        // 20 and frame 1 at 120.
        int offset =  4 + allFrameByteData.Count * 4 * 2;
        for (int i = 0; i < frameIndex; ++i)
        {
            offset += allFrameByteCount[i];
        }
        return offset;
    }

    public void saveToFile(string filePath)
    {
        var fs = new FileStream(filePath, FileMode.Create);
        var bw = new BinaryWriter(fs);

        bw.Write(allFrameByteData.Count);
        for (int i = 0; i < allFrameByteData.Count; ++i)
        {
            bw.Write(allFrameByteOffset[i]);
            bw.Write(allFrameByteCount[i]);
        }

        for (int i = 0; i < allFrameByteData.Count; ++i)
        {
            bw.Write(allFrameByteData[i]);
        }

        bw.Flush();
        bw.Close();
        fs.Close();
    }

    public void clearAllFrame()
    {
        allFrameByteData.Clear();
        allFrameByteOffset.Clear();
        allFrameByteCount.Clear();
    }

    public void loadFromResources(string filePath)
    {

        var textFile = Resources.Load<TextAsset>(filePath);
        var stream = new MemoryStream(textFile.bytes);
        var br = new BinaryReader(stream);
        var frameCount = br.ReadInt32();
        for (int i = 0; i < frameCount; ++i)
        {
            var offset = br.ReadInt32();
            var count = br.ReadInt32();

            allFrameByteOffset.Add(offset);
            allFrameByteCount.Add(count);
        }

        // Frame bytes are read in sequence after the header; the stored offsets are kept but not
        // used for seeking.
        for (int i = 0; i < frameCount; ++i)
        {
            var data = new byte[allFrameByteCount[i]];
            br.Read(data, 0, data.Length);
            allFrameByteData.Add(data);
        }

        br.Close();
        stream.Close();
    }
}
