/*
 * Keeps two layout snapshots of one GameObject, Tall and Wide, and writes either of them back onto
 * the GameObject. Each snapshot holds the transform, box collider, panel clipping, label, particle
 * start size, widget size, depth and anchors, sprite name, position and scale tweens, UIAnchor,
 * grid and scroll view settings. RecordAlignData copies the live component values into a snapshot
 * and marks it valid. UpdateAlignByMode applies the snapshot for a given mode. UpdateAlignValue
 * applies the snapshot picked by UIAutoAlignRoot.GetMatchAlignIndex. Awake subscribes
 * UpdateAlignByMode to the "Update Align By Mode" message, so one broadcast realigns every
 * subscribed instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets Awake and OnDestroy run in the editor as well, which is what makes the
/// edit-mode branch in Awake reachable.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("UIExpand/UIAuto Align")]
public class UIAutoAlign : MonoBehaviour
{
    /// <summary>
    /// Tall and Wide select one of the two snapshot fields. RES_MAX selects neither:
    /// RecordAlignData and UpdateAlignByMode return without doing anything for it, and
    /// FindValidAlign falls back to Tall for it.
    /// </summary>
    public enum AlignResolution
    {
        Tall,
        Wide,
        RES_MAX
    }

    /// <summary>
    /// Local position, scale and rotation, which every apply writes back unconditionally.
    /// </summary>
    [Serializable]
    public class AlignTransform
    {
        public Vector3 Pos;
        public Vector3 Scale;
        public Quaternion Rot;
    }

    [Serializable]
    public class AlignBoxCol
    {
        public Vector3 Center;
        public Vector3 Size;
    }

    /// <summary>
    /// Panel clip settings. Both apply methods write them only when Clipping is not None, so a
    /// snapshot with no clipping leaves the panel's current clip settings alone.
    /// </summary>
    [Serializable]
    public class AlignClipPanel
    {
        public UIDrawCall.Clipping Clipping;
        public Vector4 ClipRange;
        public Vector2 Softness;
        public UIPanel.PanelAlignment panelAlignment;
    }

    /// <summary>
    /// bIsValid becomes true only when RecordAlignData finds a UILabel. While it is false, the
    /// stored line settings are never written to a label.
    /// </summary>
    [Serializable]
    public class AlignLabel
    {
        public bool bIsValid;
        public int nLineWidth;
        public int nLineCount;
        public NGUIText.Alignment AlignMent;
    }

    /// <summary>
    /// Same gate as AlignLabel: StartSize is applied only after a record that found a
    /// ParticleSystem.
    /// </summary>
    [Serializable]
    public class AlignEffect
    {
        public bool bIsValid;
        public float StartSize;
    }

    /// <summary>
    /// The four anchor points are created up front, so RecordAlignData can call Set on them without
    /// a null check.
    /// </summary>
    [Serializable]
    public class AlignWidget
    {
        public int Height;
        public int Width;
        public int Depth;
        public UIRect.AnchorPoint LeftAnchor = new UIRect.AnchorPoint();
        public UIRect.AnchorPoint RightAnchor = new UIRect.AnchorPoint();
        public UIRect.AnchorPoint TopAnchor = new UIRect.AnchorPoint();
        public UIRect.AnchorPoint BottomAnchor = new UIRect.AnchorPoint();
    }

    [Serializable]
    public class AlignSprite
    {
        public string SpriteName;
    }

    /// <summary>
    /// One entry per TweenPosition component, in GetComponents order. The apply loops pair entries
    /// with components by that index.
    /// </summary>
    [Serializable]
    public class AlignTweenPosition
    {
        public float Duration;
        public float Delay;
        public Vector3 From;
        public Vector3 To;
        public AnimationCurve Curve;
    }

    [Serializable]
    public class AlignTweenScale
    {
        public float Duration;
        public float Delay;
        public Vector3 From;
        public Vector3 To;
        public AnimationCurve Curve;
    }

    [Serializable]
    public class AlignAnchor
    {
        public UIAnchor.Side Side;
        public Vector2 RelativeOffset;
        public Vector2 PixelOffset;
        public GameObject Container;
    }

    /// <summary>
    /// isPivotSet stays false until a record captures a UIGrid. While it is false, apply writes
    /// arrangement and cell size but leaves the grid's pivot unchanged.
    /// </summary>
    [Serializable]
    public class AlignUIGrid
    {
        public UIGrid.Arrangement Arrangement;
        public float CellWidth;
        public float CellHeight;
        public bool isPivotSet = false;
        public UIWidget.Pivot Pivot;
    }

    [Serializable]
    public class AlignScrollView
    {
        public UIScrollView.Movement MoveMent;
    }

    /// <summary>
    /// One resolution's snapshot. The inner records are classes, so the properties below hand out
    /// the stored instances themselves, and writes such as LabelAlign.bIsValid = true change the
    /// snapshot directly.
    /// </summary>
    [Serializable]
    public class AutoAlign
    {
        public bool Record;
        public bool View;
        /// <summary>
        /// RecordAlignData sets this to 1. UpdateAlignByMode skips the snapshot only when it is 0,
        /// and FindValidAlign uses the snapshot only when it is exactly 1.
        /// </summary>
        public int IsValid;

        [SerializeField]
        public AlignResolution AlignMode;
        [SerializeField]
        private AlignTransform ObjTransform;
        [SerializeField]
        private AlignBoxCol ObjBoxCollider;
        [SerializeField]
        private AlignClipPanel ObjClipPanel;
        [SerializeField]
        private AlignLabel ObjAlignLabel;
        [SerializeField]
        private AlignEffect ObjAlignEffect;
        [SerializeField]
        private AlignWidget ObjAlignWidget;
        [SerializeField]
        private AlignSprite ObjAlignSprite;
        [SerializeField]
        private List<AlignTweenPosition> ObjAlignTweenPos;
        [SerializeField]
        private List<AlignTweenScale> ObjAlignTweenScale;
        [SerializeField]
        private AlignAnchor ObjAnchor;
        [SerializeField]
        private AlignUIGrid objGrid;
        [SerializeField]
        private AlignScrollView objScrollView;

        /// <summary>
        /// Creates every sub-record and both tween lists, so a new snapshot never returns null from
        /// its properties. The mode defaults to Tall.
        /// </summary>
        public AutoAlign()
        {
            ObjTransform = new AlignTransform();
            ObjBoxCollider = new AlignBoxCol();
            ObjClipPanel = new AlignClipPanel();
            ObjAlignLabel = new AlignLabel();
            ObjAlignEffect = new AlignEffect();
            ObjAlignWidget = new AlignWidget();
            ObjAlignSprite = new AlignSprite();
            ObjAlignTweenPos = new List<AlignTweenPosition>();
            ObjAlignTweenScale = new List<AlignTweenScale>();
            ObjAnchor = new AlignAnchor();
            objGrid = new AlignUIGrid();
            objScrollView = new AlignScrollView();
            AlignMode = AlignResolution.Tall;
        }

        /// <summary>
        /// Same setup as the parameterless constructor, but with a caller-chosen mode. The two
        /// snapshot fields of UIAutoAlign are built this way.
        /// </summary>
        public AutoAlign(AlignResolution ResMode)
        {
            ObjTransform = new AlignTransform();
            ObjBoxCollider = new AlignBoxCol();
            ObjClipPanel = new AlignClipPanel();
            ObjAlignLabel = new AlignLabel();
            ObjAlignEffect = new AlignEffect();
            ObjAlignWidget = new AlignWidget();
            ObjAlignSprite = new AlignSprite();
            ObjAlignTweenPos = new List<AlignTweenPosition>();
            ObjAlignTweenScale = new List<AlignTweenScale>();
            ObjAnchor = new AlignAnchor();
            objGrid = new AlignUIGrid();
            objScrollView = new AlignScrollView();
            AlignMode = ResMode;
        }

        public Vector3 TranPos
        {
            set { ObjTransform.Pos = value; }
            get { return ObjTransform.Pos; }
        }

        public Vector3 TranScale
        {
            set { ObjTransform.Scale = value; }
            get { return ObjTransform.Scale; }
        }

        public Quaternion TranRot
        {
            set { ObjTransform.Rot = value; }
            get { return ObjTransform.Rot; }
        }

        public Vector3 ColCenter
        {
            set { ObjBoxCollider.Center = value; }
            get { return ObjBoxCollider.Center; }
        }

        public Vector3 ColSize
        {
            set { ObjBoxCollider.Size = value; }
            get { return ObjBoxCollider.Size; }
        }

        public UIDrawCall.Clipping Clipping
        {
            set { ObjClipPanel.Clipping = value; }
            get { return ObjClipPanel.Clipping; }
        }

        public Vector4 ClipRange
        {
            set { ObjClipPanel.ClipRange = value; }
            get { return ObjClipPanel.ClipRange; }
        }

        public Vector2 ClipSoftness
        {
            set { ObjClipPanel.Softness = value; }
            get { return ObjClipPanel.Softness; }
        }

        public UIPanel.PanelAlignment PanelAlignment
        {
            set { ObjClipPanel.panelAlignment = value; }
            get { return ObjClipPanel.panelAlignment; }
        }

        /// <summary>
        /// Returns the stored AlignLabel rather than a copy, which is how RecordAlignData fills in
        /// its fields one by one.
        /// </summary>
        public AlignLabel LabelAlign
        {
            set { ObjAlignLabel = value; }
            get { return ObjAlignLabel; }
        }

        public AlignEffect EffectAlign
        {
            set { ObjAlignEffect = value; }
            get { return ObjAlignEffect; }
        }

        public AlignWidget WidgetProp
        {
            set { ObjAlignWidget = value; }
            get { return ObjAlignWidget; }
        }

        public AlignSprite SpriteProp
        {
            set { ObjAlignSprite = value; }
            get { return ObjAlignSprite; }
        }

        public List<AlignTweenPosition> TweenPosList
        {
            set { ObjAlignTweenPos = value; }
            get { return ObjAlignTweenPos; }
        }

        public List<AlignTweenScale> TweenScaleList
        {
            set { ObjAlignTweenScale = value; }
            get { return ObjAlignTweenScale; }
        }

        public AlignAnchor Anchor
        {
            set { ObjAnchor = value; }
            get { return ObjAnchor; }
        }

        public AlignUIGrid Grid
        {
            set { objGrid = value; }
            get { return objGrid; }
        }

        public AlignScrollView ScrollView
        {
            set { objScrollView = value; }
            get { return objScrollView; }
        }
    }

    /// <summary>
    /// True only while subscribed to the message. It lets OnDestroy remove exactly the listener
    /// Awake added.
    /// </summary>
    private bool initListener = false;
    /// <summary>
    /// Besides being the Tall layout, this is the fallback FindValidAlign returns whenever the
    /// requested snapshot cannot be used.
    /// </summary>
    public AutoAlign m_Align_Tall = new AutoAlign(AlignResolution.Tall);
    public AutoAlign m_Align_Wide = new AutoAlign(AlignResolution.Wide);

    /// <summary>
    /// The listener is added, and initListener raised, only when the app is not quitting; OnDestroy
    /// removes the listener whenever that flag is up.
    /// </summary>
    private void Awake()
    {
        UIAutoAlignRoot.ready = true;
        if (!AppManager.isApplicationQuit)
        {
            Messenger.AddListener<AlignResolution>("Update Align By Mode", UpdateAlignByMode);
            this.initListener = true;
        }

        // In the editor outside play mode, the mode chosen on UIAutoAlignRoot is previewed. If
        // that snapshot was never recorded, UpdateAlignByMode returns without changing anything.
        if (Application.isEditor && !Application.isPlaying)
        {
            UpdateAlignByMode(UIAutoAlignRoot.EditorInitAlignMode);
        }
        else
        {
            UpdateAlignValue();
        }
    }

    void OnDestroy()
    {
        // Removal pairs with the addition in Awake, in the editor and during quit as well.
        if (this.initListener)
        {
            Messenger.RemoveListener<AlignResolution>("Update Align By Mode", UpdateAlignByMode);
            this.initListener = false;
        }
    }

    /// <summary>
    /// Does the same work as the play-mode path of Awake: it reapplies the snapshot that
    /// UIAutoAlignRoot currently matches.
    /// </summary>
    public void OnSpawn()
    {
        UpdateAlignValue();
    }

    /// <summary>
    /// Unlike UpdateAlignByMode, this never aborts on an unrecorded snapshot. FindValidAlign
    /// substitutes Tall without checking Tall's IsValid, so Tall's stored values are written even
    /// if Tall was never recorded. This method also keeps current anchor targets where the snapshot
    /// has none, enables UIAnchor immediately, and does not resample tweeners.
    /// </summary>
    public void UpdateAlignValue()
    {
        AutoAlign aligntemp = FindValidAlign();

        // The SpringPanel is disabled first, so a running spring does not keep moving the object
        // away from the position written next.
        SpringPanel sp = gameObject.GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }

        transform.localPosition = aligntemp.TranPos;
        transform.localRotation = aligntemp.TranRot;
        transform.localScale = aligntemp.TranScale;

        BoxCollider boxcol = gameObject.GetComponent<BoxCollider>();
        if (null != boxcol)
        {
            boxcol.center = aligntemp.ColCenter;
            boxcol.size = aligntemp.ColSize;
        }

        UIPanel uip = gameObject.GetComponent<UIPanel>();
        if (null != uip)
        {
            if (aligntemp.Clipping != UIDrawCall.Clipping.None)
            {
                uip.clipping = aligntemp.Clipping;
                uip.clipRange = aligntemp.ClipRange;
                uip.clipSoftness = aligntemp.ClipSoftness;
                uip.panelAlignment = aligntemp.PanelAlignment;
            }
        }

        UILabel label = gameObject.GetComponent<UILabel>();
        // Requires both a label on the object and a snapshot taken while a label was present.
        if (null != label && aligntemp.LabelAlign.bIsValid)
        {
            label.lineWidth = aligntemp.LabelAlign.nLineWidth;
            label.maxLineCount = aligntemp.LabelAlign.nLineCount;
            label.alignment = aligntemp.LabelAlign.AlignMent;
        }

        ParticleSystem psys = gameObject.GetComponent<ParticleSystem>();
        if (null != psys && aligntemp.EffectAlign.bIsValid)
        {
            psys.startSize = aligntemp.EffectAlign.StartSize;
        }

        UISprite sp1 = gameObject.GetComponent<UISprite>();
        if (null != sp1)
        {
            sp1.spriteName = aligntemp.SpriteProp.SpriteName;
            transform.localScale = aligntemp.TranScale;
        }

        UIWidget uiw = gameObject.GetComponent<UIWidget>();
        if (null != uiw)
        {
            // A label with ResizeFreely overflow gets neither width nor height written. A label
            // with ResizeHeight gets only the width. Any other widget gets both. Those dimensions
            // are the ones the label derives from its text in those overflow modes.
            bool isBreak = false;
            UILabel uilabel = uiw as UILabel;

            if (!isBreak && uilabel)
            {
                isBreak = (uilabel.overflowMethod == UILabel.Overflow.ResizeFreely);
            }
            if (!isBreak)
            {
                uiw.width = aligntemp.WidgetProp.Width;
            }

            if (!isBreak && uilabel)
            {
                UILabel.Overflow overflowMethod = uilabel.overflowMethod;

                isBreak = ((overflowMethod == UILabel.Overflow.ResizeFreely) ||
                           (overflowMethod == UILabel.Overflow.ResizeHeight));
            }
            if (!isBreak)
            {
                uiw.height = aligntemp.WidgetProp.Height;
            }

            uiw.depth = aligntemp.WidgetProp.Depth;

            // A null target in the snapshot falls back to the widget's current target, while
            // relative and absolute still come from the snapshot. For example, a recorded left
            // anchor with no target plus a live target T gives Set(T, recorded relative, recorded
            // absolute).
            Transform tempLeft   = aligntemp.WidgetProp.LeftAnchor.target;
            Transform tempRight  = aligntemp.WidgetProp.RightAnchor.target;
            Transform tempTop    = aligntemp.WidgetProp.TopAnchor.target;
            Transform tempBottom = aligntemp.WidgetProp.BottomAnchor.target;

            if (tempLeft == null)   tempLeft   = uiw.leftAnchor.target;
            if (tempRight == null)  tempRight  = uiw.rightAnchor.target;
            if (tempTop == null)    tempTop    = uiw.topAnchor.target;
            if (tempBottom == null) tempBottom = uiw.bottomAnchor.target;

            uiw.leftAnchor.Set(tempLeft, aligntemp.WidgetProp.LeftAnchor.relative, aligntemp.WidgetProp.LeftAnchor.absolute);
            uiw.rightAnchor.Set(tempRight, aligntemp.WidgetProp.RightAnchor.relative, aligntemp.WidgetProp.RightAnchor.absolute);
            uiw.topAnchor.Set(tempTop, aligntemp.WidgetProp.TopAnchor.relative, aligntemp.WidgetProp.TopAnchor.absolute);
            uiw.bottomAnchor.Set(tempBottom, aligntemp.WidgetProp.BottomAnchor.relative, aligntemp.WidgetProp.BottomAnchor.absolute);
        }

        // Tweens are paired by index. With three TweenPosition components and two recorded
        // entries, the third component keeps its values. Recorded entries beyond the component
        // count are ignored.
        TweenPosition[] tps = gameObject.GetComponents<TweenPosition>();
        for (int i = 0; i < tps.Length; ++i)
        {
            TweenPosition tp = tps[i];
            if (i >= aligntemp.TweenPosList.Count) continue;
            AlignTweenPosition p = aligntemp.TweenPosList[i];

            if (tp == null || p == null)
            {
                Debuger.LogError("Tween Pos Update Error.  " + gameObject.name);
                continue;
            }
            tp.duration = p.Duration;
            tp.delay = p.Delay;
            tp.from = p.From;
            tp.to = p.To;
            tp.animationCurve = p.Curve;
        }

        TweenScale[] spss = gameObject.GetComponents<TweenScale>();
        for (int i = 0; i < spss.Length; ++i)
        {
            TweenScale sps = spss[i];
            if (i >= aligntemp.TweenScaleList.Count) continue;
            AlignTweenScale p = aligntemp.TweenScaleList[i];

            if (sps == null || p == null)
            {
                Debuger.LogError("Tween Scale Update Error.  " + gameObject.name);
                continue;
            }
            sps.duration = p.Duration;
            sps.delay = p.Delay;
            sps.from = p.From;
            sps.to = p.To;
            sps.animationCurve = p.Curve;
        }

        // The anchor is re-enabled after its side, container and offsets are replaced, so it
        // positions the object again with the new settings.
        UIAnchor uia = gameObject.GetComponent<UIAnchor>();
        if (null != uia)
        {
            uia.side = aligntemp.Anchor.Side;
            uia.container = aligntemp.Anchor.Container;
            uia.relativeOffset = aligntemp.Anchor.RelativeOffset;
            uia.pixelOffset = aligntemp.Anchor.PixelOffset;
            uia.enabled = true;
        }

        UIGrid uig = gameObject.GetComponent<UIGrid>();
        if (null != uig)
        {
            uig.arrangement = aligntemp.Grid.Arrangement;
            uig.cellWidth = aligntemp.Grid.CellWidth;
            uig.cellHeight = aligntemp.Grid.CellHeight;
            if (aligntemp.Grid.isPivotSet)
            {
                uig.pivot = aligntemp.Grid.Pivot;
            }
            // Asks the grid to lay out its children again with the new arrangement and cell size.
            uig.repositionNow = true;
        }

        UIScrollView uis = gameObject.GetComponent<UIScrollView>();
        if (null != uis)
        {
            uis.movement = aligntemp.ScrollView.MoveMent;
        }
    }

    /// <summary>
    /// Writes only the relative and absolute offsets of the four widget anchors from the matching
    /// snapshot, and always keeps the widget's current targets. Size, depth and every other
    /// component are left untouched.
    /// </summary>
    public void updateAnchorValue()
    {
        AutoAlign aligntemp = FindValidAlign();

        UIWidget uiw = gameObject.GetComponent<UIWidget>();
        if (null != uiw)
        {
            uiw.leftAnchor.Set(uiw.leftAnchor.target, aligntemp.WidgetProp.LeftAnchor.relative, aligntemp.WidgetProp.LeftAnchor.absolute);
            uiw.rightAnchor.Set(uiw.rightAnchor.target, aligntemp.WidgetProp.RightAnchor.relative, aligntemp.WidgetProp.RightAnchor.absolute);
            uiw.topAnchor.Set(uiw.topAnchor.target, aligntemp.WidgetProp.TopAnchor.relative, aligntemp.WidgetProp.TopAnchor.absolute);
            uiw.bottomAnchor.Set(uiw.bottomAnchor.target, aligntemp.WidgetProp.BottomAnchor.relative, aligntemp.WidgetProp.BottomAnchor.absolute);
        }
    }

    /// <summary>
    /// Casts the root's index to AlignResolution. Index 1 with a recorded Wide snapshot returns
    /// Wide. Index 1 with an unrecorded Wide snapshot returns Tall. Index 0, or any other value
    /// such as 2, also returns Tall, even when Tall's IsValid is 0.
    /// </summary>
    AutoAlign FindValidAlign()
    {
        AlignResolution res = (AlignResolution)UIAutoAlignRoot.GetMatchAlignIndex();
        AutoAlign ret = m_Align_Tall;
        AutoAlign temp;

        switch (res)
        {
            case AlignResolution.Tall:
                {
                    temp = m_Align_Tall;
                }
                break;

            case AlignResolution.Wide:
                {
                    temp = m_Align_Wide;
                }
                break;

            default:
                return ret;
        }

        if (temp.IsValid == 1)
        {
            return temp;
        }

        return ret;
    }

    /// <summary>
    /// Overwrites the chosen snapshot with the live state and then marks it valid. When a component
    /// is missing, its section keeps whatever an earlier record stored, except the tween lists,
    /// which are always cleared. The label and effect flags are only ever set to true here, never
    /// back to false.
    /// </summary>
    public void RecordAlignData(AlignResolution Mode)
    {
        AutoAlign tempAlign;

        if (Mode == AlignResolution.Tall)
        {
            tempAlign = m_Align_Tall;
        }
        else if (Mode == AlignResolution.Wide)
        {
            tempAlign = m_Align_Wide;
        }
        else
        {
            return;
        }

        tempAlign.TranPos = transform.localPosition;
        tempAlign.TranRot = transform.localRotation;
        tempAlign.TranScale = transform.localScale;

        BoxCollider boxcol = gameObject.GetComponent<BoxCollider>();
        if (null != boxcol)
        {
            tempAlign.ColCenter = boxcol.center;
            tempAlign.ColSize = boxcol.size;
        }

        UIPanel uip = gameObject.GetComponent<UIPanel>();
        if (null != uip)
        {
            tempAlign.Clipping = uip.clipping;
            tempAlign.ClipRange = uip.clipRange;
            tempAlign.ClipSoftness = uip.clipSoftness;
            tempAlign.PanelAlignment = uip.panelAlignment;
        }

        UILabel label = gameObject.GetComponent<UILabel>();
        if (null != label)
        {
            tempAlign.LabelAlign.nLineWidth = label.lineWidth;
            tempAlign.LabelAlign.nLineCount = label.maxLineCount;
            tempAlign.LabelAlign.AlignMent = label.alignment;
            tempAlign.LabelAlign.bIsValid = true;
        }

        ParticleSystem psys = gameObject.GetComponent<ParticleSystem>();
        if (null != psys)
        {
            tempAlign.EffectAlign.StartSize = psys.startSize;
            tempAlign.EffectAlign.bIsValid = true;
        }

        UIWidget uiw = gameObject.GetComponent<UIWidget>();
        if (null != uiw)
        {
            tempAlign.WidgetProp.Depth = uiw.depth;
            tempAlign.WidgetProp.Width = uiw.width;
            tempAlign.WidgetProp.Height = uiw.height;
            // Each recorded anchor copies the widget anchor's target, relative and absolute
            // values. On apply, UpdateAlignByMode writes all three back, while UpdateAlignValue
            // replaces a null target with the current one.
            tempAlign.WidgetProp.LeftAnchor.Set(uiw.leftAnchor.target, uiw.leftAnchor.relative, uiw.leftAnchor.absolute);
            tempAlign.WidgetProp.RightAnchor.Set(uiw.rightAnchor.target, uiw.rightAnchor.relative, uiw.rightAnchor.absolute);
            tempAlign.WidgetProp.TopAnchor.Set(uiw.topAnchor.target, uiw.topAnchor.relative, uiw.topAnchor.absolute);
            tempAlign.WidgetProp.BottomAnchor.Set(uiw.bottomAnchor.target, uiw.bottomAnchor.relative, uiw.bottomAnchor.absolute);
        }

        UISprite sp1 = gameObject.GetComponent<UISprite>();
        if (null != sp1)
        {
            tempAlign.SpriteProp.SpriteName = sp1.spriteName;
        }

        // The list is cleared before rebuilding, so after a record its order and length match
        // GetComponents, which the index-based apply loops rely on.
        tempAlign.TweenPosList.Clear();
        TweenPosition[] tps = gameObject.GetComponents<TweenPosition>();
        foreach (TweenPosition tp in tps)
        {
            AlignTweenPosition ap = new AlignTweenPosition();
            ap.Duration = tp.duration;
            ap.Delay = tp.delay;
            ap.From = tp.from;
            ap.To = tp.to;
            ap.Curve = tp.animationCurve;
            tempAlign.TweenPosList.Add(ap);
        }

        tempAlign.TweenScaleList.Clear();
        TweenScale[] spss = gameObject.GetComponents<TweenScale>();
        foreach (TweenScale sps in spss)
        {
            AlignTweenScale sps1 = new AlignTweenScale();
            sps1.Duration = sps.duration;
            sps1.Delay = sps.delay;
            sps1.From = sps.from;
            sps1.To = sps.to;
            sps1.Curve = sps.animationCurve;
            tempAlign.TweenScaleList.Add(sps1);
        }

        UIAnchor uia = gameObject.GetComponent<UIAnchor>();
        if (null != uia)
        {
            tempAlign.Anchor.Side = uia.side;
            tempAlign.Anchor.Container = uia.container;
            tempAlign.Anchor.RelativeOffset = uia.relativeOffset;
            tempAlign.Anchor.PixelOffset = uia.pixelOffset;
            // Recording also enables the UIAnchor, so the anchor positions the object again.
            uia.enabled = true;
        }

        UIScrollView uisc = gameObject.GetComponent<UIScrollView>();
        if (null != uisc)
        {
            tempAlign.ScrollView.MoveMent = uisc.movement;
        }

        UIGrid uig = gameObject.GetComponent<UIGrid>();
        if (null != uig)
        {
            tempAlign.Grid.Arrangement = uig.arrangement;
            tempAlign.Grid.CellWidth = uig.cellWidth;
            tempAlign.Grid.CellHeight = uig.cellHeight;
            // Setting isPivotSet lets later applies write the pivot back.
            tempAlign.Grid.Pivot = uig.pivot;
            tempAlign.Grid.isPivotSet = true;
        }

        tempAlign.IsValid = 1;
    }

    /// <summary>
    /// Handler for the "Update Align By Mode" message, also called directly from Awake in the
    /// editor. It does nothing for RES_MAX or for a snapshot whose IsValid is 0, so an unrecorded
    /// layout never resets the object to defaults.
    /// </summary>
    public void UpdateAlignByMode(AlignResolution Mode)
    {
        AutoAlign tempAlign;

        if (Mode == AlignResolution.Tall)
        {
            tempAlign = m_Align_Tall;
        }
        else if (Mode == AlignResolution.Wide)
        {
            tempAlign = m_Align_Wide;
        }
        else
        {
            return;
        }

        if (tempAlign.IsValid == 0)
        {
            return;
        }

        SpringPanel sp = gameObject.GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }

        transform.localPosition = tempAlign.TranPos;
        transform.localRotation = tempAlign.TranRot;
        transform.localScale = tempAlign.TranScale;

        BoxCollider boxcol = gameObject.GetComponent<BoxCollider>();
        if (null != boxcol)
        {
            boxcol.center = tempAlign.ColCenter;
            boxcol.size = tempAlign.ColSize;
        }

        UIPanel uip = gameObject.GetComponent<UIPanel>();
        if (null != uip)
        {
            if (tempAlign.Clipping != UIDrawCall.Clipping.None)
            {
                uip.clipping = tempAlign.Clipping;
                uip.clipRange = tempAlign.ClipRange;
                uip.clipSoftness = tempAlign.ClipSoftness;
                uip.panelAlignment = tempAlign.PanelAlignment;
            }
        }

        UILabel label = gameObject.GetComponent<UILabel>();
        if (null != label && tempAlign.LabelAlign.bIsValid)
        {
            label.lineWidth = tempAlign.LabelAlign.nLineWidth;
            label.maxLineCount = tempAlign.LabelAlign.nLineCount;
            label.alignment = tempAlign.LabelAlign.AlignMent;
        }

        ParticleSystem psys = gameObject.GetComponent<ParticleSystem>();
        if (null != psys && tempAlign.EffectAlign.bIsValid)
        {
            psys.startSize = tempAlign.EffectAlign.StartSize;
        }

        UISprite sp1 = gameObject.GetComponent<UISprite>();
        if (null != sp1)
        {
            sp1.spriteName = tempAlign.SpriteProp.SpriteName;
        }

        UIWidget uiw = gameObject.GetComponent<UIWidget>();
        if (null != uiw)
        {
            bool isBreak = false;
            UILabel uilabel = uiw as UILabel;

            if (!isBreak && uilabel)
            {
                isBreak = (uilabel.overflowMethod == UILabel.Overflow.ResizeFreely);
            }
            if (!isBreak)
            {
                uiw.width = tempAlign.WidgetProp.Width;
            }

            if (!isBreak && uilabel)
            {
                UILabel.Overflow overflowMethod = uilabel.overflowMethod;

                isBreak = ((overflowMethod == UILabel.Overflow.ResizeFreely) ||
                           (overflowMethod == UILabel.Overflow.ResizeHeight));
            }
            if (!isBreak)
            {
                uiw.height = tempAlign.WidgetProp.Height;
            }

            uiw.depth = tempAlign.WidgetProp.Depth;
            // Unlike UpdateAlignValue, the recorded targets are written as they are, so a null
            // recorded target clears the widget's target.
            uiw.leftAnchor.Set(tempAlign.WidgetProp.LeftAnchor.target, tempAlign.WidgetProp.LeftAnchor.relative,
                               tempAlign.WidgetProp.LeftAnchor.absolute);
            uiw.rightAnchor.Set(tempAlign.WidgetProp.RightAnchor.target, tempAlign.WidgetProp.RightAnchor.relative,
                                tempAlign.WidgetProp.RightAnchor.absolute);
            uiw.topAnchor.Set(tempAlign.WidgetProp.TopAnchor.target, tempAlign.WidgetProp.TopAnchor.relative,
                              tempAlign.WidgetProp.TopAnchor.absolute);
            uiw.bottomAnchor.Set(tempAlign.WidgetProp.BottomAnchor.target, tempAlign.WidgetProp.BottomAnchor.relative,
                                 tempAlign.WidgetProp.BottomAnchor.absolute);
        }

        TweenPosition[] tps = gameObject.GetComponents<TweenPosition>();
        for (int i = 0; i < tps.Length; ++i)
        {
            TweenPosition tp = tps[i];
            if (i >= tempAlign.TweenPosList.Count) continue;
            AlignTweenPosition p = tempAlign.TweenPosList[i];

            if (tp == null || p == null)
            {
                Debuger.LogError("Tween Pos Update Error.  " + gameObject.name);
                continue;
            }
            tp.duration = p.Duration;
            tp.delay = p.Delay;
            tp.from = p.From;
            tp.to = p.To;
            tp.animationCurve = p.Curve;
        }

        TweenScale[] spss = gameObject.GetComponents<TweenScale>();
        for (int i = 0; i < spss.Length; ++i)
        {
            TweenScale sps = spss[i];
            if (i >= tempAlign.TweenScaleList.Count) continue;
            AlignTweenScale p = tempAlign.TweenScaleList[i];

            if (sps == null || p == null)
            {
                Debuger.LogError("Tween Scale Update Error.  " + gameObject.name);
                continue;
            }
            sps.duration = p.Duration;
            sps.delay = p.Delay;
            sps.from = p.From;
            sps.to = p.To;
            sps.animationCurve = p.Curve;
        }

        UIAnchor uia = gameObject.GetComponent<UIAnchor>();
        if (null != uia)
        {
            uia.side = tempAlign.Anchor.Side;
            uia.container = tempAlign.Anchor.Container;
            uia.relativeOffset = tempAlign.Anchor.RelativeOffset;
            uia.pixelOffset = tempAlign.Anchor.PixelOffset;
            // On an active object, the anchor is enabled one frame later through yieldResetAnchor.
            // Unity cannot start a coroutine on an inactive object, so an inactive one gets the
            // anchor enabled immediately.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(yieldResetAnchor(uia));
            }
            else
            {
                uia.enabled = true;
            }
        }

        UIGrid uig = gameObject.GetComponent<UIGrid>();
        if (null != uig)
        {
            uig.arrangement = tempAlign.Grid.Arrangement;
            uig.cellWidth = tempAlign.Grid.CellWidth;
            uig.cellHeight = tempAlign.Grid.CellHeight;
            if (tempAlign.Grid.isPivotSet)
            {
                uig.pivot = tempAlign.Grid.Pivot;
            }
            uig.repositionNow = true;
        }

        UIScrollView uisc = gameObject.GetComponent<UIScrollView>();
        if (null != uisc)
        {
            uisc.movement = tempAlign.ScrollView.MoveMent;
        }

        //需要在runtime的情况下重置动画播放效果
        if (Application.isPlaying)
        {
            // Position and scale tweeners are counted separately in component order. Only the
            // first TweenPosList.Count position tweeners and the first TweenScaleList.Count scale
            // tweeners are resampled; every other tweener is skipped. For example, with one
            // recorded scale entry and two TweenScale components, only the first is resampled.
            UITweener[] uts = gameObject.GetComponents<UITweener>();
            int pos_index = 0;
            int scale_index = 0;
            for (int i = 0; i < uts.Length; i++)
            {
                UITweener tweener = uts[i];
                if (null == tweener)
                    continue;

                if (tweener is TweenPosition)
                {
                    pos_index++;
                    if (pos_index > tempAlign.TweenPosList.Count)
                        continue;
                }
                else if (tweener is TweenScale)
                {
                    scale_index++;
                    if (scale_index > tempAlign.TweenScaleList.Count)
                        continue;
                }
                else
                {
                    continue;
                }

                // Resampling at the current factor applies the new From and To values at once. The
                // second argument is true only when the factor sits at an end, exactly 0 or 1.
                bool isStartPlay = (tweener.tweenFactor == 0 || tweener.tweenFactor == 1) ? true : false;
                tweener.Sample(tweener.tweenFactor, isStartPlay, true);
            }
        }
    }

    /// <summary>
    /// Yielding a plain value makes Unity resume the coroutine on the next frame. The null check
    /// covers an anchor destroyed during that frame, since Unity's comparison treats a destroyed
    /// component as null.
    /// </summary>
    IEnumerator yieldResetAnchor(UIAnchor anchor)
    {
        yield return true;
        if (anchor != null)
        {
            anchor.enabled = true;
        }
    }
}
