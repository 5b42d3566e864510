/*
 * Shows one child drink object at a time, restacks the sprites under its front garnish by depth,
 * and captures it through a dedicated camera into a 2048x2048 PNG. Setting CurrentDrink toggles
 * which child is visible, and RenderToFile captures whatever is shown, so RenderAll and
 * RenderAndAdvance pair the two to export drinks in order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DrinkMgr : MonoBehaviour {

    public int currentDrink = 0;
    public int CurrentDrink {
        get { return currentDrink; }
        // Assigning shows only the child at that index and hides the rest; an out-of-range value
        // hides every child without throwing.
        set {
            currentDrink = value;
            for(int i = 0; i < children.Count; i++) {
                children[i].SetActive(i == currentDrink);
            }
        }
    }
    public Camera DrinkCamera;
    public RenderTexture rt;
    public Texture2D virtualPhoto;

    [HideInInspector]
    public List<GameObject> children = new List<GameObject>();

    private List<SpriteRenderer> foreRenders = new List<SpriteRenderer>();
    public void resetCurrentDrinkOrder() {
        if(foreRenders != null) {
            foreRenders.Clear();
        }

        GameObject fore = GOUtils.FindChild("Garnish_Fore", children[currentDrink]);
        if(fore != null) {
            foreRenders.AddRange(fore.transform.GetComponentsInChildren<SpriteRenderer>());
        }
        // With local z values 2, 1 and 0, the sprites get sortingOrder 15, 16 and 17, so sprites
        // with lower z draw on top.
        foreRenders.Sort(SortByDepth);
        int index = 15;
        foreach(SpriteRenderer rend in foreRenders) {
            rend.sortingOrder = index;
            index++;
        }
    }

    public static int SortByDepth(SpriteRenderer a, SpriteRenderer b) {
        Vector3 apos = a.transform.localPosition;
        if(apos.z > b.transform.localPosition.z) {
            return -1;
        }
        return apos.z < b.transform.localPosition.z ? 1 : 0;
    }

    public string DestinationFolder = "Drinks/";
    public void RenderToFile() {
        if(rt == null) {
            rt = new RenderTexture(2048, 2048, 24, RenderTextureFormat.ARGB32);
        }
        if(virtualPhoto == null) {
            virtualPhoto = new Texture2D(2048, 2048, TextureFormat.ARGB32, false);
        }
        DrinkCamera.targetTexture = rt;
        rt.DiscardContents(true, true);
        DrinkCamera.Render();
        // ReadPixels copies from the active render texture, so rt must be active here; clearing it
        // and the camera target afterwards sends rendering back to the screen.
        RenderTexture.active = rt;
        virtualPhoto.ReadPixels(new Rect(0, 0, 2048, 2048), 0, 0);
        virtualPhoto.Apply();
        RenderTexture.active = null;
        DrinkCamera.targetTexture = null;
        byte[] bytes = virtualPhoto.EncodeToPNG();
        if(!Directory.Exists(DestinationFolder)) {
            Directory.CreateDirectory(DestinationFolder);
        }
        // The file number is one-based: drink index 0 writes Drink_1.png, replacing any existing
        // file of that name.
        string name = DestinationFolder + "Drink_" + (currentDrink + 1).ToString() + ".png";

        File.WriteAllBytes(name, bytes);
    }

    public void RenderAndAdvance() {
        RenderToFile();
        // Stepping past the last child leaves every child hidden.
        CurrentDrink++;
    }

    public void RenderAll() {
        for(int i = 0; i < children.Count; i++) {
            CurrentDrink = i;
            RenderToFile();
        }
    }
}
