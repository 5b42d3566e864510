/*
 * Unity component whose inspector fields hold a level folder, a file-name format and an index
 * range, with constant defaults. The format's {0} slot takes a number, so formatting with 3 gives
 * level3.txt.
 */
using System.Collections.Generic;

using UnityEngine;

public class LevelConfigAnalyzer : MonoBehaviour
{
    public const string c_defaultFolderPath = "Assets/BundledResources/abtest/level/a/levels";
    public const string c_defaultFileNameFormat = "level{0}.txt";

    [SerializeField]
    private string levelFileFolderPath;
    [SerializeField]
    private string levelFileNameFormat;
    [SerializeField]
    private int levelStartIndex;
    [SerializeField]
    private int levelEndIndex;

    private HashSet<string> levelConfigKeys;

    [ContextMenu("Export All Keys In Level Config")]
    public void ExportAllKeys()
    {
    }
}
