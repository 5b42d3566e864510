/*
 * Checks screen-dependent layout by faking the screen size and stepping frames by hand. Each test
 * sets Screen.width and Screen.height, resets the engine host, builds objects, runs
 * EngineHost.Frame and asserts what the components applied. A screen turn is only a size change
 * followed by one frame, so anything that follows orientation has to react inside a frame. Screen
 * size and working directory are process-wide, so Dispose puts both back for later tests. The last
 * tests cover a scrolling-texture material, frame packs built from numbered images or screen
 * captures, and a drink renderer that writes pictures to disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LayoutTests : GameTest
{
    /// <summary>
    /// Read when the test object is built, before any test calls SetCurrentDirectory, so Dispose
    /// can return to the folder the run started in.
    /// </summary>
    readonly string m_savedDir = Directory.GetCurrentDirectory();

    /// <summary>
    /// Without this reset, a test that ended on 1920x1080 or inside its temp folder would change
    /// what the next test's start-up and relative paths see.
    /// </summary>
    public override void Dispose()
    {
        Screen.width = 720;
        Screen.height = 1280;
        Directory.SetCurrentDirectory(m_savedDir);
        base.Dispose();
    }

    /// <summary>
    /// The size is set before AppManager is created, so its start-up and first frame already see
    /// the orientation under test.
    /// </summary>
    static void startApp(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
        EngineHost.Frame(0.02f);
    }

    /// <summary>
    /// The single frame is what lets layout components see the new size; asserts made before it
    /// would still find the old layout.
    /// </summary>
    static void turnScreen(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        EngineHost.Frame(0.02f);
    }

    /// <summary>A prefab as the editor records it: inactive, so nothing is applied while it is set up.</summary>
    static GameObject inactive(string name, Transform parent)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // Because the object is inactive, the components added next do not wake until spawn
        // activates a copy. The recorded layouts, not the values set during setup, are then what
        // gets applied.
        go.SetActive(false);
        return go;
    }

    static GameObject spawn(GameObject prefab)
    {
        // The instance copies the prefab's inactive state, so activating it is the point where its
        // components wake and apply a recorded layout.
        GameObject go = UnityEngine.Object.Instantiate(prefab, GOUtils.UI_ROOT_CONTAIN.transform);
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void AlignedWidgetTreeTakesTheWideSetOnAWideScreenAndTheTallSetWhenTurned()
    {
        startApp(1920, 1080);
        GameObject prefab = inactive("Panel", null);
        UIWidget panel = prefab.AddComponent<UIWidget>();
        UIAutoAlign panelAlign = prefab.AddComponent<UIAutoAlign>();
        UILabel title = new GameObject("Title").AddComponent<UILabel>();
        title.transform.SetParent(prefab.transform, false);
        UIAutoAlign titleAlign = title.gameObject.AddComponent<UIAutoAlign>();

        // The Tall set is position (0,300), panel width 600, title width 400, centred. Each
        // RecordAlignData call stores the values as they stand at that moment.
        prefab.transform.localPosition = new Vector3(0f, 300f, 0f);
        panel.width = 600;
        title.width = 400;
        title.alignment = NGUIText.Alignment.Center;
        panelAlign.RecordAlignData(UIAutoAlign.AlignResolution.Tall);
        titleAlign.RecordAlignData(UIAutoAlign.AlignResolution.Tall);
        // The Wide set is position (500,0), panel 900, title 700, left-aligned.
        prefab.transform.localPosition = new Vector3(500f, 0f, 0f);
        panel.width = 900;
        title.width = 700;
        title.alignment = NGUIText.Alignment.Left;
        panelAlign.RecordAlignData(UIAutoAlign.AlignResolution.Wide);
        titleAlign.RecordAlignData(UIAutoAlign.AlignResolution.Wide);
        // These values belong to neither set, so any 500, 900 or 700 seen after spawning can only
        // come from the recorded Wide set.
        prefab.transform.localPosition = Vector3.zero;
        panel.width = 10;
        title.width = 10;

        GameObject shown = spawn(prefab);
        UILabel shownTitle = shown.GetComponentInChildren<UILabel>();
        Assert.Equal(UIAutoAlign.AlignResolution.Wide, UIAutoAlignRoot.m_AlignMode);
        Assert.Equal(new Vector3(500f, 0f, 0f), shown.transform.localPosition);
        Assert.Equal(900, shown.GetComponent<UIWidget>().width);
        // The width recorded for the title is checked as the label's lineWidth.
        Assert.Equal(700, shownTitle.lineWidth);
        Assert.Equal(NGUIText.Alignment.Left, shownTitle.alignment);

        // The live copy switches to the Tall values after one frame, without being spawned again.
        turnScreen(720, 1280);
        Assert.Equal((int)UIAutoAlign.AlignResolution.Tall, UIAutoAlignRoot.GetMatchAlignIndex());
        Assert.Equal(new Vector3(0f, 300f, 0f), shown.transform.localPosition);
        Assert.Equal(600, shown.GetComponent<UIWidget>().width);
        Assert.Equal(400, shownTitle.lineWidth);
        Assert.Equal(NGUIText.Alignment.Center, shownTitle.alignment);
    }

    [Fact]
    public void AnUnrecordedWideSetFallsBackToTallOnAwakeAndIsIgnoredWhenTurned()
    {
        startApp(720, 1280);
        GameObject prefab = inactive("Hint", null);
        UILabel label = prefab.AddComponent<UILabel>();
        UIAutoAlign align = prefab.AddComponent<UIAutoAlign>();
        label.width = 300;
        label.height = 80;
        // Only the Tall set is recorded, as 300x80. The later 500x120 and ResizeHeight are what
        // the prefab carries into the copy.
        align.RecordAlignData(UIAutoAlign.AlignResolution.Tall);
        label.width = 500;
        label.height = 120;
        label.overflowMethod = UILabel.Overflow.ResizeHeight;

        // The screen is turned wide before spawning, so the copy wakes on a wide screen that has
        // no Wide set.
        turnScreen(1920, 1080);
        UILabel shown = spawn(prefab).GetComponent<UILabel>();
        // Tall set on a wide screen; a label that sizes its height keeps it.
        Assert.Equal(300, shown.width);
        Assert.Equal(120, shown.height);

        // The width is set by hand while the screen is tall. Turning wide again leaves 640 in
        // place, because there is no Wide set to apply.
        turnScreen(720, 1280);
        shown.width = 640;
        turnScreen(1920, 1080);
        Assert.Equal(640, shown.width);
    }

    [Fact]
    public void FixedBackgroundFitsByHeightOnWideScreensAndByWidthWithItsOffsetOtherwise()
    {
        startApp(1920, 1080);
        // The object starts inactive under the UI container, so verticleOffset is already -40 when
        // the component first runs on SetActive(true).
        GameObject bg = inactive("BG", GOUtils.UI_ROOT_CONTAIN.transform);
        UITexture texture = bg.AddComponent<UITexture>();
        bg.AddComponent<AutoAlignFixedBG>().verticleOffset = -40;
        bg.SetActive(true);
        Transform container = GOUtils.FindChild("Contain/DialogContainer", GOUtils.UI_ROOT).transform;
        // On a wide screen the texture keeps its aspect by height, its top anchor sits on the
        // dialog container with no offset, and its right anchor is at relative 1.
        Assert.Equal(UIWidget.AspectRatioSource.BasedOnHeight, texture.keepAspectRatio);
        Assert.Same(container, texture.topAnchor.target);
        Assert.Equal(0, texture.topAnchor.absolute);
        Assert.Equal(1f, texture.rightAnchor.relative);

        // After the turn it keeps its aspect by width, the -40 offset lands on the top anchor, and
        // the bottom anchor also targets the container.
        turnScreen(720, 1280);
        Assert.Equal(UIWidget.AspectRatioSource.BasedOnWidth, texture.keepAspectRatio);
        Assert.Equal(-40, texture.topAnchor.absolute);
        Assert.Same(container, texture.bottomAnchor.target);
    }

    [Fact]
    public void AShownDialogsAnchoredFrameFollowsItsOwnCopyOfTheTarget()
    {
        startApp(720, 1280);
        // The loaded prefab asset itself is edited here, so the instance created by showDialog
        // carries the added Frame widget and its alignment.
        Transform prefab = Resources.Load<GameObject>("dialog/SoundDialog").transform;
        Transform box = prefab.Find("Box");
        UIWidget frame = prefab.Find("Frame").gameObject.AddComponent<UIWidget>();
        UIAutoAlign align = frame.gameObject.AddComponent<UIAutoAlign>();
        // Both anchors are Set on the prefab's Box. The asserts then expect each to point at the
        // shown instance's own Box.
        frame.leftAnchor.Set(box, 0f, 10f);
        align.RecordAlignData(UIAutoAlign.AlignResolution.Tall);
        frame.rightAnchor.Set(box, 1f, -10f);

        Transform shown = DialogManager.inst.showDialog("SoundDialog").transform;
        UIWidget shownFrame = shown.Find("Frame").GetComponent<UIWidget>();
        // The left anchor comes from the stored layout, the right one from the widget's own.
        Assert.Same(shown.Find("Box"), shownFrame.leftAnchor.target);
        Assert.Equal(10, shownFrame.leftAnchor.absolute);
        Assert.Same(shown.Find("Box"), shownFrame.rightAnchor.target);
    }

    [Fact]
    public void Tk2dTextureSpriteRescalesWhenTheLevelCameraChanges()
    {
        startApp(1920, 1080);
        // Art uses the default scale type. Shrunk tweens to scale 0.5 with ScaleType.To, and the
        // asserts expect its pixels per meter to be half of Art's: 133.33 against 266.67, then 100
        // against 200.
        tk2dSpriteFromTexture art = new GameObject("Art").AddComponent<tk2dSpriteFromTexture>();
        art.texture = new Texture2D(720, 1440, TextureFormat.RGB24, false);
        art.gameObject.AddComponent<AutoAlignFixedTk2dTex>();
        tk2dSpriteFromTexture shrunk = new GameObject("Shrunk").AddComponent<tk2dSpriteFromTexture>();
        shrunk.texture = art.texture;
        shrunk.gameObject.AddComponent<DialogTweenScale>().to = new Vector3(0.5f, 0.5f, 1f);
        shrunk.gameObject.AddComponent<AutoAlignFixedTk2dTex>().m_scaleType = AutoAlignFixedTk2dTex.ScaleType.To;

        // No frame runs between startLevel and the first asserts, so the wide-screen values are
        // expected as soon as the level starts.
        Logic.startLevel(1);
        // Native 960 wide at 100 pixels per meter shows 960 * 1080 / 1920 = 540 pixels, 5.4 m:
        // the texture's 1440 pixels of height span them at 266.67 per meter.
        Assert.Equal(266.667f, art.spriteCollectionSize.pixelsPerMeter, 2);
        Assert.Equal(133.333f, shrunk.spriteCollectionSize.pixelsPerMeter, 2);

        // Tall: native 640 high shows 640 * 720 / 1280 = 360 pixels, 3.6 m across the width.
        turnScreen(720, 1280);
        Assert.Equal(200f, art.spriteCollectionSize.pixelsPerMeter, 3);
        Assert.Equal(100f, shrunk.spriteCollectionSize.pixelsPerMeter, 3);
    }

    [Fact]
    public void CameraFitKeepsTheHorizontalExtent()
    {
        Screen.width = 1920;
        Screen.height = 1080;
        // Only the engine is reset, with no AppManager, so this camera and its fit component are
        // the only objects involved.
        EngineHost.Reset();
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        CameraFitHorizonalSize fit = camera.gameObject.AddComponent<CameraFitHorizonalSize>();
        // 5.625 × 1920 / 1080 = 10, so the camera starts with a horizontal half-extent of 10.
        Assert.Equal(5.625f, camera.orthographicSize, 4);

        fit.m_verticalSize = 7.2f;
        turnScreen(720, 1280);
        // 12.8 × 720 / 1280 = 7.2. After the turn, the half-extent matches the value put in
        // m_verticalSize.
        Assert.Equal(12.8f, camera.orthographicSize, 4);
    }

    [Fact]
    public void ScrollingTextureMaterialGetsItsOffsetsEachFrame()
    {
        EngineHost.Reset();
        UITexture texture = new GameObject("Water").AddComponent<UITexture>();
        texture.mainTexture = new Texture2D(4, 4, TextureFormat.RGB24, false);
        UVOffsetHelper helper = texture.gameObject.AddComponent<UVOffsetHelper>();
        helper.offsetX = 0.25f;
        EngineHost.Frame(0.02f);
        EngineHost.Frame(0.02f);
        // The offsets are read from the draw call's dynamic material, so the helper is expected to
        // write them as the shader floats _OffsetX and _OffsetY.
        Material material = texture.drawCall.dynamicMaterial;
        Assert.Equal(0.25f, material.floats["_OffsetX"]);
        Assert.Equal(0f, material.floats["_OffsetY"]);

        // Only offsetY changes here. One more frame must push it to the same material object that
        // was read earlier.
        helper.offsetY = 0.5f;
        EngineHost.Frame(0.02f);
        Assert.Equal(0.5f, material.floats["_OffsetY"]);
    }

    /// <summary>
    /// The JPG bytes returned are compared byte for byte with what the pack stores, so each frame
    /// must be kept exactly as read.
    /// </summary>
    static byte[] image(int width, int height, Color color)
    {
        var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                texture.SetPixel(x, y, color);
        return texture.EncodeToJPG();
    }

    static TextureFramePack loadPack(string root, string path)
    {
        // Resources.root is static. Pointing it at the temp folder makes loadFromResources find
        // the pack just written there, from a path with no extension.
        Resources.root = root;
        var pack = new TextureFramePack();
        pack.loadFromResources(path);
        return pack;
    }

    [Fact]
    public void FramePackGeneratorPacksEveryStepthNumberedFile()
    {
        EngineHost.Reset();
        // Files are named from 1, capture1.jpg to capture4.jpg.
        byte[][] files = { image(2, 2, Color.red), image(2, 2, Color.green), image(3, 1, Color.blue), image(1, 1, Color.white) };
        for (int i = 0; i < files.Length; i++)
            File.WriteAllBytes(Path.Combine(m_dir, "capture" + (i + 1) + ".jpg"), files[i]);
        TextureFramePackGenerator generator = new GameObject("Generator").AddComponent<TextureFramePackGenerator>();
        generator.filePathFormat = Path.Combine(m_dir, "capture{0}.jpg");
        generator.outputPath = Path.Combine(m_dir, "packs", "test.tfp");
        // A frameCount of 4 with a frameStep of 2 packs files 1 and 3, which are files[0] and
        // files[2], so the pack holds 2 frames.
        generator.frameCount = 4;
        generator.frameStep = 2;
        generator.on = true;
        // One frame is enough for the whole run, and the generator switches on back to false when
        // it is done.
        EngineHost.Frame(0.02f);

        Assert.False(generator.on);
        TextureFramePack pack = loadPack(m_dir, "packs/test");
        Assert.Equal(2, pack.frameCount);
        Assert.Equal(files[0], pack.getFrameByteData(0));
        Assert.Equal(files[2], pack.getFrameByteData(1));
    }

    [Fact]
    public void ScreenCaptureOnThenOffPacksTheFramesCutToTheTexture()
    {
        startApp(720, 1280);
        // Capture output uses relative paths, so moving the working directory to the temp folder
        // keeps capture/... inside it.
        Directory.SetCurrentDirectory(m_dir);
        // The UI camera shows one world unit per pixel.
        GOUtils.FindComponent<Camera>("Camera", GOUtils.UI_ROOT).orthographicSize = 640f;
        UITexture texture = new GameObject("Preview").AddComponent<UITexture>();
        // Each captured frame is cut to this 200x100 area.
        texture.width = 200;
        texture.height = 100;
        ScreenShoot shoot = texture.gameObject.AddComponent<ScreenShoot>();
        EngineHost.Frame(0.02f);

        // Three frames while on, then one frame after switching off to write the pack. Frames are
        // numbered from 0, so the third is capture2.jpg and matches pack frame 2.
        shoot.on = true;
        for (int i = 0; i < 3; i++) EngineHost.Frame(0.04f);
        shoot.on = false;
        EngineHost.Frame(0.04f);

        TextureFramePack pack = loadPack(m_dir, "capture/test");
        Assert.Equal(3, pack.frameCount);
        var frame = new Texture2D(1, 1, TextureFormat.RGB24, false);
        Assert.True(frame.LoadImage(pack.getFrameByteData(2)));
        Assert.Equal(200, frame.width);
        Assert.Equal(100, frame.height);
        Assert.Equal(pack.getFrameByteData(2), File.ReadAllBytes("capture/capture2.jpg"));

        // Turning it on again starts a fresh capture numbered from 0.
        shoot.on = true;
        EngineHost.Frame(0.04f);
        shoot.on = false;
        EngineHost.Frame(0.04f);
        Assert.Equal(1, loadPack(m_dir, "capture/test").frameCount);
        // The second run keeps only its one frame; capture2.jpg from the first run is deleted.
        Assert.False(File.Exists("capture/capture2.jpg"));
    }

    [Fact]
    public void DrinkRendererShowsTheChosenDrinkOrdersItsGarnishAndWritesItsPicture()
    {
        EngineHost.Reset();
        // Rendered pictures go to a relative Drinks folder, so the working directory is moved to
        // the temp folder first.
        Directory.SetCurrentDirectory(m_dir);
        DrinkMgr drinks = new GameObject("Drinks").AddComponent<DrinkMgr>();
        drinks.DrinkCamera = new GameObject("DrinkCamera").AddComponent<Camera>();
        for (int i = 0; i < 3; i++)
        {
            var drink = new GameObject("Drink" + i);
            drink.transform.SetParent(drinks.transform, false);
            drinks.children.Add(drink);
        }
        var fore = new GameObject("Garnish_Fore");
        fore.transform.SetParent(drinks.children[1].transform, false);
        // Garnish depths are 0.1, 0.3 and 0.2, so ordering by depth gives a different order from
        // creation.
        SpriteRenderer[] garnish = new float[] { 0.1f, 0.3f, 0.2f }.Select(z =>
        {
            SpriteRenderer r = new GameObject("Garnish").AddComponent<SpriteRenderer>();
            r.transform.SetParent(fore.transform, false);
            r.transform.localPosition = new Vector3(0f, 0f, z);
            return r;
        }).ToArray();

        // Setting CurrentDrink activates only that child and deactivates the others.
        drinks.CurrentDrink = 1;
        Assert.Equal(new[] { false, true, false }, drinks.children.Select(d => d.activeSelf).ToArray());
        drinks.resetCurrentDrinkOrder();
        // Sorting orders run from 15 for the deepest garnish: z 0.3 gets 15, 0.2 gets 16 and 0.1
        // gets 17.
        Assert.Equal(new[] { 17, 15, 16 }, garnish.Select(r => r.sortingOrder).ToArray());

        // After one call the index has moved to 2, the camera's target texture is back to null,
        // and Drinks/Drink_2.png holds a picture 2048 pixels wide.
        drinks.RenderAndAdvance();
        Assert.Equal(2, drinks.CurrentDrink);
        Assert.Null(drinks.DrinkCamera.targetTexture);
        var picture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        Assert.True(picture.LoadImage(File.ReadAllBytes("Drinks/Drink_2.png")));
        Assert.Equal(2048, picture.width);
    }
}
