/*
 * Shows a popsicle ice bucket made of three clipped sprite layers whose names come from serialized
 * prefixes, the popsicle color number and a stage suffix. SetSprite toggles the main sprite and
 * renames all three layers, and SwitchIceContent later renames only the content layer to a new
 * stage.
 */
using UnityEngine;

public class GameObjAdapterIceBucket : GameObjAdapter
{
	// Data related public members
    public int popsicleColor = 1;
		
	// Public components to set in editor
	// Prefabs
	[SerializeField]
	public GameObject missilePrefab;

    // Private components to access
    [SerializeField]
    private SpriteNamePrefix m_nameGroup;
    
    [SerializeField]
    private tk2dClippedSprite m_spriteForeSurface;
    [SerializeField]
    private tk2dClippedSprite m_spriteIceContent;
    [SerializeField]
    private tk2dClippedSprite m_spriteBackSurface;

    [System.Serializable]
    private struct SpriteNamePrefix
    {
        public string foreSurface;
        public string iceContent;
        public string backSurface;
    }

	public override void SetSprite(bool objActive, string stageSuffix)
	{
        mainSprite.SetActive(objActive);
        ChangeViewTogether(stageSuffix);
	}
    
    private void ChangeViewTogether(string stageSuffix)
    {
        // The fore surface varies by color only, the back surface never varies, and the content
        // layer adds the stage.
        m_spriteForeSurface.SetSprite(m_nameGroup.foreSurface + popsicleColor);
        m_spriteIceContent.SetSprite(m_nameGroup.iceContent + popsicleColor + "_" + stageSuffix);
        m_spriteBackSurface.SetSprite(m_nameGroup.backSurface);
    }

    public void SwitchIceContent(int stage)
    {
        // This builds the same name format as ChangeViewTogether: color 1 and stage 2 give the
        // content prefix plus "1_2".
        string stageSuffix = popsicleColor + "_" + stage;
        m_spriteIceContent.SetSprite(m_nameGroup.iceContent + stageSuffix);
    }
}
