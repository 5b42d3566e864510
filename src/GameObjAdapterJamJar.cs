/*
 * Shows a jam jar in one of six colors. SetSprite parses a color suffix into the enum, looks up
 * that color's serialized entry, and applies it to five tk2d sprites. The enum's integer value
 * picks the sprite names for the body, label and liquid surface. The entry's two tints color the
 * liquid and highlight sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjAdapterJamJar : GameObjAdapter
{
    private enum ColorType
    {
        RED = 1, YELLOW = 2, BLUE = 3, GREEN = 4, PURPLE = 5, ORANGE = 6
    }

    [System.Serializable]
    private struct PerJamJarData
    {
        public ColorType type;
        public Color liquidColor;
        public Color highlightColor;
    }

    [SerializeField]
    private List<PerJamJarData> m_perJarData;

    [SerializeField]
    private SpriteNamePrefix m_nameGroup;
    
    [SerializeField]
    private tk2dBaseSprite m_spriteJarBody;
    [SerializeField]
    private tk2dBaseSprite m_spriteJarLabel;
    [SerializeField]
    private tk2dBaseSprite m_spriteLiquidSurface;
    [SerializeField]
    private tk2dBaseSprite m_spriteLiquid;
    [SerializeField]
    private tk2dBaseSprite m_spriteLiquidHighlight;

    [SerializeField]
    public RelatedPrefabPackage m_prefPack;

    [System.Serializable]
    private struct SpriteNamePrefix
    {
        public string jarBody;
        public string jarLabel;
        public string liquidSurface;
    }

    [System.Serializable]
    public struct RelatedPrefabPackage
    {
        public GameObject molePrefab;
        public GameObject[] particlePrefabs;
    }

    public override void SetSprite(bool objActive, string colorSuffix)
    {
        mainSprite.SetActive(objActive);

        // Enum.Parse accepts a member name such as "RED" or a numeric string such as "1", and it
        // throws on any other text.
        ColorType convertedColor = (ColorType)System.Enum.Parse(typeof(ColorType), colorSuffix);
        PerJamJarData data = GetPerJamJarData(convertedColor);
        ChangeViewTogether(data);
    }

    private PerJamJarData GetPerJamJarData(ColorType type)
    {
        foreach(var data in m_perJarData)
        {
            if(data.type == type)
                return data;
        }

        // If no entry matches, a default struct is returned with type 0 and all-zero colors. The
        // sprite names then end in "0", and both tints become fully transparent black.
        return new PerJamJarData();
    }

    private void ChangeViewTogether(PerJamJarData data)
    {
        // The enum values start at 1, so RED produces the suffix "1", not "RED".
        string colorSuffix = ((int)data.type).ToString();
        m_spriteJarBody.SetSprite(m_nameGroup.jarBody + colorSuffix);
        m_spriteJarLabel.SetSprite(m_nameGroup.jarLabel + colorSuffix);
        m_spriteLiquidSurface.SetSprite(m_nameGroup.liquidSurface + colorSuffix);
        m_spriteLiquid.color = data.liquidColor;
        m_spriteLiquidHighlight.color = data.highlightColor;
    }

    // ==================== Below is test!!! =====================

        private static int tmpCounter = 1;
        [ContextMenu("Switch To Next Color")]
	private void SwitchToNextView()
	{
        // This cycles from 1 to 6 and wraps: 6 % 6 + 1 = 1. Because the counter starts at 1, the
        // first call shows YELLOW.
        tmpCounter = (tmpCounter % 6) + 1;
        PerJamJarData data = GetPerJamJarData((ColorType)tmpCounter);
        ChangeViewTogether(data);
	}
}
