/*
 * Static helpers wrap System.IO to create folders and to write, read and delete text files. Each
 * call opens and closes its own stream, so nothing is kept between calls.
 */
using System;
using System.IO;

public class FileTool
{
    public static string CreateFolder(string path, string folderName)
    {
        // Plain concatenation, so path must end with a separator: "a/" + "b" gives "a/b", but "a"
        // + "b" gives "ab".
        string folderPath = path + folderName;
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        return folderPath;
    }

    public static void WriteFile(string path, string info, bool overwrite)
    {
        StreamWriter sw;
        FileInfo t = new FileInfo(path);
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            if (overwrite)
            {
                sw = t.CreateText();
            }
            else
            {
                // Adds info and a line terminator after the existing content.
                sw = t.AppendText();
            }
        }
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }

    public static string ReadFile(string path)
    {
        StreamReader sr = null;
        try
        {
            sr = File.OpenText(path);
        }
        catch (Exception)
        {
            // A failure to open, such as a missing file, returns null instead of throwing.
            return null;
        }
        string info = sr.ReadToEnd();
        sr.Close();
        sr.Dispose();

        return info;
    }

    public static void DeleteFile(string path)
    {
        File.Delete(path);
    }
}
