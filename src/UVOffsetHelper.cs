/*
 * Each frame, also in the editor, copies offsetX and offsetY into the _OffsetX and _OffsetY floats
 * of the sibling UITexture's draw-call material, when one exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVOffsetHelper : MonoBehaviour
{
	public float offsetX;
	public float offsetY;
	protected UITexture uiTexture;
	
	void Awake()
	{
		uiTexture = gameObject.GetComponent<UITexture>();
	}

    void Update()
	{
        if (!uiTexture)
            return ;
		if (uiTexture.drawCall && uiTexture.drawCall.dynamicMaterial)
		{
			uiTexture.drawCall.dynamicMaterial.SetFloat("_OffsetX", offsetX);
			uiTexture.drawCall.dynamicMaterial.SetFloat("_OffsetY", offsetY);
		}
	}

	
}
