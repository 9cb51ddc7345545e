/*
 * Implements one cell of the level editor grid: it stores the cell's layers (piece, panel, shade,
 * portal, treasure and spawn markers, and several numbered indices) and mirrors each layer in its
 * own UI Image or Text. Painting starts in OnPointerEnter and UpdateCell, which apply
 * LEHelper.CurrentItem to the matching layer. Each frame, Update polls the mouse for wheel edits,
 * conveyor drawing and right-button erasing. Panels that span several cells write their quadrants
 * into neighbouring cells through LEHelper.Cells and Set2X2PanelData, and per-panel extra data is
 * kept as a JSON string in panelInfo. UpdateForLoadedLevelData rebuilds every image from the
 * stored fields, and most edits end in UpdateImageActive, which shows or hides each layer image.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

public class LECell : MonoBehaviour
{
    /// <summary>
    /// Layer images, each assigned in the Inspector; UpdateImageActive shows the shade, portal and
    /// both panel images only while their sprite is non-null.
    /// </summary>
    public Image defaultImg;
    public Image shadeImg;
    public Image portalImg;
    public Image backPanelImg;
    public Image frontPanelImg;
    public Image pieceImg;

    public Text fallbackTimeLabel;
    public Text portalIndexLabel;                                   //set portal index
    public Text conveyorPortalIndexLabel;                           //set conveyor portal index
    public Text switchPanelIndexLabel;                              //set switch panel index
    public Text glassPanelConditionIndexLabel;                      //set piece glass panel condition index
    
    public Image treasureGoalImg;
    public Image penguinSpawnImg;
    public Image selectionImg;

    public int panelIndex;                                          //0 : panel_default, 1 : panel_none, 10 : panel_cave(2x2), ...
    /// <summary>
    /// Panel strength; -1 means none. Panels without a special case pick their variant image with
    /// Mathf.Max(0, pStrength - 1), so strength 3 uses variant 2 and strengths -1, 0 and 1 all use
    /// variant 0.
    /// </summary>
    public int pStrength = -1;

    /// <summary>
    /// Index into leScene.shade.variantImages; -1 means the cell has no shade.
    /// </summary>
    public int shaded = -1;

    public int pieceIndex;                                          //0 : none
    /// <summary>
    /// Variant index, shared by piece images, color icing panels and jam jar panels (which use
    /// colorIndex - 1). Panel edits reset it to 0 unless the panel keeps the item's color.
    /// </summary>
    public int colorIndex;

    /// <summary>
    /// JsonFx-serialized Info object of the current panel type (cave or plate quadrant, conveyor,
    /// switch, glass). An empty string means no extra data, and every panel reset clears it.
    /// </summary>
    public string panelInfo = string.Empty;
    bool isMouseOver;
    /// <summary>
    /// Cached lazily from LevelEditorSceneHandler.Instance by the methods that need it, because it
    /// may not be set yet when they run.
    /// </summary>
    LevelEditorSceneHandler leScene;
    public bool hasTreaserGoal;                                     //for ETC
    public bool hasPenguinSpawn;                                    //for ETC
    int portalIndex;                                                //0~
    int fallbackTime = 0;                                           //0~
    int conveyorPortalIndex;                                        //0~
    int switchPanelGroupIndex;                                      //group index of the switch panels
    int switchPanelIndex;                                           //0 ~ 
    int glassPanelConditionIndex;                                   //0 ~ 
    public int portalType;                                          //0 : none, 1 : portal_a, 2 : portal_b, ..
    /// <summary>
    /// When false the piece layer stays hidden even on a panel that allows pieces. RemovePiece sets
    /// it to false while Shift is held, and placing a piece or a default panel sets it back to
    /// true.
    /// </summary>
    public bool startPiece = true;

    /// <summary>
    /// Polls input every frame. Each tracker returns early unless the pointer is over this cell, so
    /// only the hovered cell reacts.
    /// </summary>
    void Update()
    {
        TrackingMouseWheel();
        TrackingConveyorDrawing();
        TrackingEraser();
    }

    //event
    public void OnPointerEnter()
    {
        // The hover flag is set even without a click, so wheel and eraser tracking in Update work
        // while the pointer just rests on the cell.
        isMouseOver = true;

        // Painting only happens while the left button is held, which lets a drag across cells
        // paint each of them as the pointer enters.
        if (!Input.GetKey(KeyCode.Mouse0))
        {
            return;
        }

        UpdateCell();

        // Panel index 22 is the conveyor; each cell painted with it during a drag is queued in
        // LEHelper.conveyorList, and TrackingConveyorDrawing calls LEHelper.EndConveyorDrawing
        // when the button is released.
        if (LEHelper.CurrentItem.Type == (int)LEItem.TYPE.PANEL && LEHelper.CurrentItem.Index == 22)
        {
            LEHelper.conveyorList.Add(this);
        }
    }

    public void OnPointerExit()
    {
        isMouseOver = false;
    }

    /// <summary>
    /// Maps a treasure piece index to its variant image slot, or -1 for other pieces. Example:
    /// piece 16 gives 2, and piece 7 gives -1.
    /// </summary>
    public int GetTreasureIndex(int pieceIndex)
    {
        int result = -1;

        switch (pieceIndex)
        {
            case 5:
                result = 0;
                break;
            case 6:
                result = 1;
                break;
            case 16:
                result = 2;
                break;
            case 20:
                result = 3;
                break;
            case 21:
                result = 4;
                break;
        }

        return result;
    }

    /// <summary>
    /// Same mapping for blocker pieces: 8, 17, 22, 23 and 24 map to slots 0 to 4, and anything else
    /// returns -1.
    /// </summary>
    public int GetBlockerIndex(int pieceIndex)
    {
        int result = -1;

        switch (pieceIndex)
        {
            case 8:
                result = 0;
                break;
            case 17:
                result = 1;
                break;
            case 22:
                result = 2;
                break;
            case 23:
                result = 3;
                break;
            case 24:
                result = 4;
                break;
        }

        return result;
    }

    /// <summary>
    /// Rebuilds every visual of the cell from its fields after level data has been loaded into
    /// them. It runs the piece, panel, panelInfo, shade, portal and marker steps in order, then
    /// ends with UpdateImageActive.
    /// </summary>
    public void UpdateForLoadedLevelData()
    {
        if (leScene == null)
        {
            leScene = LevelEditorSceneHandler.Instance;
        }

        // The piece sprite is cleared when the panel forbids pieces or the piece was erased with
        // Shift. Only the sprite is cleared; UpdateImageActive at the end hides the image.
        bool resetPiece = !CanPlacePiece() || !startPiece;

        if (resetPiece)
        {
            pieceImg.sprite = null;
        }
        else
        {
            // Piece variant lookup tries the treasure table, then the blocker table, then
            // colorIndex, and falls back to the icon for pieces with no variants. Example:
            // pieceIndex 8 is not a treasure (-1) but is blocker slot 0, so variantImages[0] is
            // used.
            int index = GetTreasureIndex(pieceIndex);
            index = index > -1 ? index : GetBlockerIndex(pieceIndex);

            if (index > -1)
            {
                pieceImg.sprite = leScene.pieces[pieceIndex].variantImages[index].sprite;
                pieceImg.color = leScene.pieces[pieceIndex].variantImages[index].color;
                pieceImg.transform.rotation = leScene.pieces[pieceIndex].variantImages[index].transform.rotation;
            }
            else if (leScene.pieces[pieceIndex].variantImages.Length > 0)
            {
                pieceImg.sprite = leScene.pieces[pieceIndex].variantImages[colorIndex].sprite;
                pieceImg.color = leScene.pieces[pieceIndex].variantImages[colorIndex].color;
                pieceImg.transform.rotation = leScene.pieces[pieceIndex].variantImages[colorIndex].transform.rotation;
            }
            else
            {
                pieceImg.sprite = leScene.pieces[pieceIndex].icon.sprite;
                pieceImg.color = leScene.pieces[pieceIndex].icon.color;
                pieceImg.transform.rotation = leScene.pieces[pieceIndex].icon.transform.rotation;
            }
        }

        //restore panel data
        defaultImg.gameObject.SetActive(!(
            (panelIndex == 1) ||
            (panelIndex == 17) ||
            (panelIndex == 23))
            );

        // The panel's configured location decides whether it is drawn on the front or the back
        // image, both here and in the panelInfo step below.
        Image targetImage = leScene.panels[panelIndex].Location == LEItem.LOCATION.FRONT ? frontPanelImg : backPanelImg;

        // Panels 0, 1 and 23 have no panel art of their own; every other index picks a variant
        // image or the icon.
        if (panelIndex != 0 && panelIndex != 1 && panelIndex != 23)
        {
            if (leScene.panels[panelIndex].variantImages.Length > 0)
            {
                // Variant choice goes in this order: creator panels, cake quadrants, color icing,
                // color pie, jam jar, then strength. The first match wins.
                int creatorPanelIndex = GetCreatorPanelIndex();
                if (creatorPanelIndex > -1)
                {
                    targetImage.sprite = leScene.panels[panelIndex].variantImages[creatorPanelIndex].sprite;
                    targetImage.color = leScene.panels[panelIndex].variantImages[creatorPanelIndex].color;
                }
                else if (IsCakePanel())
                {
                    // Cake quadrants are stored as panel indices 18 to 21 by MakeWholeCake, so
                    // index 20 selects variant 2.
                    targetImage.sprite = leScene.panels[panelIndex].variantImages[panelIndex - 18].sprite;
                    targetImage.color = leScene.panels[panelIndex].variantImages[panelIndex - 18].color;
                }
                else if (IsColorIcing())
                {
                    targetImage.sprite = leScene.panels[panelIndex].variantImages[colorIndex].sprite;
                    targetImage.color = leScene.panels[panelIndex].variantImages[colorIndex].color;
                }
                else if (IsColorPie())
                {
                    // Color pie panels 28 and 29 select variants 0 and 1.
                    targetImage.sprite = leScene.panels[panelIndex].variantImages[panelIndex - 28].sprite;
                    targetImage.color = leScene.panels[panelIndex].variantImages[panelIndex - 28].color;
                }
                else if (IsJamJar())
                {
                    targetImage.sprite = leScene.panels[panelIndex].variantImages[colorIndex - 1].sprite;
                    targetImage.color = leScene.panels[panelIndex].variantImages[colorIndex - 1].color;
                }
                else
                {
                    // Strength-based default; the Mathf.Max keeps pStrength -1 or 0 at variant 0.
                    targetImage.sprite = leScene.panels[panelIndex].variantImages[Mathf.Max(0, pStrength - 1)].sprite;
                    targetImage.color = leScene.panels[panelIndex].variantImages[Mathf.Max(0, pStrength - 1)].color;
                }
            }
            else
            {
                targetImage.sprite = leScene.panels[panelIndex].icon.sprite;
                targetImage.color = leScene.panels[panelIndex].icon.color;
            }
        }
        else
        {
            // These indices clear the front image. Panel 23 alone shows variant 1 on the back
            // image, and the others clear it.
            frontPanelImg.sprite = null;
            if (panelIndex == 23)
            {
                backPanelImg.sprite = leScene.panels[panelIndex].variantImages[1].sprite;
                backPanelImg.color = leScene.panels[panelIndex].variantImages[1].color;
            }
            else
            {
                backPanelImg.sprite = null;
            }
        }

        // panelInfo is applied after the variant choice above, so for these panel types the stored
        // quadrant or group index overrides whatever sprite was picked there.
        bool hasPanelInfo = !string.IsNullOrEmpty(panelInfo);

        if (hasPanelInfo)
        {
            switch (panelIndex)
            {
                case 10:
                    {
                        // 2x2 quadrants store their quadrant number 0 to 3 in Info.Index, as
                        // written by MakeWholeCave, MakeWholeLavaCake and
                        // MakeWholePancakeFountain.
                        CavePanel.Info info = JsonReader.Deserialize<CavePanel.Info>(panelInfo);
                        targetImage.sprite = leScene.panels[panelIndex].variantImages[info.Index].sprite;
                        targetImage.color = leScene.panels[panelIndex].variantImages[info.Index].color;
                    }
                    break;
                case 22:
                    {
                        ConveyorPanel.Info info = JsonReader.Deserialize<ConveyorPanel.Info>(panelInfo);
                        DrawConveyor(info, panelIndex);
                    }
                    break;
                case 30:
                    {
                        LavaCakePlatePanel.Info info = JsonReader.Deserialize<LavaCakePlatePanel.Info>(panelInfo);
                        targetImage.sprite = leScene.panels[panelIndex].variantImages[info.Index].sprite;
                        targetImage.color = leScene.panels[panelIndex].variantImages[info.Index].color;
                    }
                    break;
                case 31:
                    {
                        SwitchPanel.Info info = JsonReader.Deserialize<SwitchPanel.Info>(panelInfo);
                        // Switch group indices are stored starting at 1, so group 1 uses variant
                        // 0. The index properties are set through their setters so the index label
                        // is refreshed.
                        targetImage.sprite = leScene.panels[panelIndex].variantImages[info.GroupIndex - 1].sprite;
                        SwitchPanelGroupIndex = info.GroupIndex;
                        SwitchPanelIndex = info.Index;
                    }
                    break;
                case 33:
                    {
                        CreatorPieceGlassPanel.Info info = JsonReader.Deserialize<CreatorPieceGlassPanel.Info>(panelInfo);

                        // The stored probability array is mapped back to its preset position by
                        // the winning conditions. The GlassPanelConditionIndex setter then clamps
                        // that position, updates the label and rewrites panelInfo from the preset.
                        int[] _prob = info.PieceInfo;

                        GlassPanelConditionIndex = leScene.winningConditions.GetRegenPieceConvertProbabilityIdx(_prob);
                    }
                    break;
                case 34:
                    {
                        PancakeFountainPlatePanel.Info info = JsonReader.Deserialize<PancakeFountainPlatePanel.Info>(panelInfo);
                        targetImage.sprite = leScene.panels[panelIndex].variantImages[info.Index].sprite;
                        targetImage.color = leScene.panels[panelIndex].variantImages[info.Index].color;
                    }
                    break;
            }
        }

        //restore shade data
        if (shaded != -1)
        {
            // Only the sprite is restored; visibility comes from UpdateImageActive.
            shadeImg.sprite = leScene.shade.variantImages[shaded].sprite;
        }
        else
        {
            shadeImg.sprite = null;
        }

        //restore portal data
        if (portalType > 0)
        {
            // Portal type 1 is drawn unrotated and shifted 20 units down; any other type is
            // rotated 180 degrees and shifted 20 units up. This matches UpdatePortal.
            RectTransform portalImgRectTrans = portalImg.GetComponent<RectTransform>();
            //direction rotation and position
            if (portalType == 1)        //portal_a
            {
                portalImgRectTrans.rotation = Quaternion.identity;
                portalImgRectTrans.localPosition = Vector3.down * 20f;
            }
            else                       //portal_b
            {
                portalImgRectTrans.rotation = Quaternion.Euler(0f, 0f, 180f);
                portalImgRectTrans.localPosition = Vector3.up * 20f;
            }
            // portalType is 1-based, so type 1 uses leScene.portal[0].
            portalImg.sprite = leScene.portal[portalType - 1].icon.sprite;
        }
        else
        {
            portalImg.sprite = null;
        }

        //etc image
        treasureGoalImg.gameObject.SetActive(hasTreaserGoal);
        // The ETC markers are toggled directly because UpdateImageActive does not handle them.
        penguinSpawnImg.gameObject.SetActive(hasPenguinSpawn);

        //deactivate unnecessary images
        UpdateImageActive();
    }

    public void ActiveSelection(bool active)
    {
        selectionImg.gameObject.SetActive(active);
    }

    /// <summary>
    /// Shows at most one child of the "ConveyorPortal" transform, chosen by its order among the
    /// children; a negative index hides them all. Example: index 2 activates the third child and
    /// deactivates the rest.
    /// </summary>
    private void ActiveConveyorPortal(int index)
    {
        if (index < 0)
        {
            foreach (Transform trans in transform.Find("ConveyorPortal"))
            {
                trans.gameObject.SetActive(false);
            }

            return;
        }

        // Counting children in foreach order makes the conveyor direction value line up with child
        // order.
        int i = 0;
        foreach (Transform trans in transform.Find("ConveyorPortal"))
        {
            trans.gameObject.SetActive(i == index);
            i++;
        }
    }
    /// <summary>
    /// Dispatches the selected editor item to the matching layer's update method; it does nothing
    /// when no item is selected.
    /// </summary>
    public void UpdateCell()
    {
        if (LEHelper.CurrentItem == null)
        {
            return;
        }

        //update cell's data
        switch ((LEItem.TYPE)LEHelper.CurrentItem.Type)
        {
            case LEItem.TYPE.PIECE:
                UpdatePiece(LEHelper.CurrentItem);
                break;
            case LEItem.TYPE.PANEL:
                UpdatePanel(LEHelper.CurrentItem);
                break;
            case LEItem.TYPE.SHADE:
                UpdateShade(LEHelper.CurrentItem);
                break;
            case LEItem.TYPE.ETC:
                UpdateETC(LEHelper.CurrentItem);
                break;
            case LEItem.TYPE.PORTAL:
                UpdatePortal(LEHelper.CurrentItem);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Must run before the cell is used: X, Y and the checkerboard colour in ResetAllImages all
    /// derive from Index.
    /// </summary>
    public void Init(int index)
    {
        Index = index;
        // Row-major position: X is the remainder and Y the quotient of index by GameManager.WIDTH,
        // so index WIDTH + 2 becomes (2, 1).
        PT = new Point(index % GameManager.WIDTH, index / GameManager.WIDTH);
        ResetAllImages();
    }
    public int Index { get; private set; }
    public Point PT { get; private set; }
    public int X
    {
        get { return PT.X; }
    }
    public int Y
    {
        get { return PT.Y; }
    }

    /// <summary>
    /// This setter and those below keep their label in step with the value: the label is visible
    /// with the number only above 0, and 0 hides it and clears its text.
    /// </summary>
    public int PortalIndex
    {
        get { return portalIndex; }
        set
        {
            portalIndex = value;
            portalIndexLabel.gameObject.SetActive(portalIndex > 0);
            portalIndexLabel.text = portalIndex > 0 ? portalIndex.ToString() : string.Empty;
        }
    }
    public int FallbackTime
    {
        get { return fallbackTime; }
        set
        {
            fallbackTime = value;
            fallbackTimeLabel.gameObject.SetActive(fallbackTime > 0);
            fallbackTimeLabel.text = fallbackTime > 0 ? fallbackTime.ToString() : string.Empty;
        }
    }
    public int ConveyorPortalIndex
    {
        get { return conveyorPortalIndex; }
        set
        {
            conveyorPortalIndex = value;
            conveyorPortalIndexLabel.gameObject.SetActive(conveyorPortalIndex > 0);
            conveyorPortalIndexLabel.text = conveyorPortalIndex > 0 ? conveyorPortalIndex.ToString() : string.Empty;
        }
    }
    /// <summary>
    /// Has no label; it is shown only through the switch panel's variant image.
    /// </summary>
    public int SwitchPanelGroupIndex
    {
        get { return switchPanelGroupIndex; }
        set
        {
            switchPanelGroupIndex = value;
        }
    }
    public int SwitchPanelIndex
    {
        get { return switchPanelIndex; }
        set
        {
            switchPanelIndex = value;
            switchPanelIndexLabel.gameObject.SetActive(switchPanelIndex > 0);
            switchPanelIndexLabel.text = switchPanelIndex > 0 ? switchPanelIndex.ToString() : string.Empty;
        }
    }
    /// <summary>
    /// Ensures leScene is set before it is used here and inside DrawCreatorPieceGlass.
    /// </summary>
    public int GlassPanelConditionIndex
    {
        get { return glassPanelConditionIndex; }
        set
        {
            if(leScene == null)
            {
                leScene = LevelEditorSceneHandler.Instance;
            }

            // Clamps into the preset's probability list. Example: with 3 entries, 5 becomes 2 and
            // -1 becomes 0. With an empty list the Min gives -1, and the following Max lifts it to
            // 0.
            glassPanelConditionIndex = Mathf.Min(value, leScene.winningConditions.Preset.regenPieceConvertProbability.Length - 1);
            glassPanelConditionIndex = Mathf.Max(0, glassPanelConditionIndex);
            glassPanelConditionIndexLabel.gameObject.SetActive(glassPanelConditionIndex > 0);
            glassPanelConditionIndexLabel.text = glassPanelConditionIndex > 0 ? glassPanelConditionIndex.ToString() : string.Empty;

            // On a glass panel each change also rewrites panelInfo and the preset's selected index
            // through DrawCreatorPieceGlass.
            if (IsGlassPanel())
            {
                this.DrawCreatorPieceGlass();
            }
        }
    }

    /// <summary>
    /// Places the current piece item; the call is ignored when the panel under it does not allow
    /// pieces.
    /// </summary>
    void UpdatePiece(LEItem item)
    {
        if (!CanPlacePiece())
        {
            return;
        }

        // Placing a piece undoes a Shift-erase, so the piece is visible again.
        startPiece = true;

        //data
        pStrength = item.Strength;
        pieceIndex = item.Index;
        colorIndex = item.Color;
        pieceImg.sprite = item.Icon.sprite;
        pieceImg.transform.rotation = item.Icon.transform.rotation;
        pieceImg.color = item.Icon.color;

        //make only one frog
        MakeFrogAsUnique();

        // MakeFrogAsUnique, called just above, erases frog pieces from every other cell, so at
        // most one frog stays on the grid after a frog is placed.
        UpdateImageActive();
    }
    /// <summary>
    /// Applies a panel item. Shared resets run first, then a per-index case, then the piece check
    /// and the switch group setup.
    /// </summary>
    void UpdatePanel(LEItem item)
    {
        // Conveyor drawing rotates and flips the back image, so its transform is reset before any
        // new panel is drawn.
        backPanelImg.transform.rotation = Quaternion.identity;
        backPanelImg.transform.localScale = Vector3.one;
        panelInfo = string.Empty;
        colorIndex = 0;
        // A time bomb piece keeps its fallback time across panel changes; any other piece loses
        // it.
        if (!IsTimeBomb())
        {
            FallbackTime = 0;
        }

        bool isFront = item.Location == LEItem.LOCATION.FRONT;
        Image targetImage = isFront ? frontPanelImg : backPanelImg;

        // The 2x2 panels (10, 18, 30, 34) are placed only when X and Y are both below 8, as their
        // quadrants reach the cells to the right and below. Outside that range only RemovePanel
        // runs, which leaves the cell on panel 0.
        switch (item.Index)
        {
            case 0:
                {
                    // Default panel: re-enables the piece and redraws it from pieceIndex.
                    // colorIndex was set to 0 above, so variant 0 is shown.
                    startPiece = true;
                    panelIndex = item.Index;
                    pStrength = item.Strength;
                    defaultImg.gameObject.SetActive(true);
                    if (LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages.Length > 0)
                    {
                        pieceImg.sprite = LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages[colorIndex].sprite;
                        pieceImg.color = LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages[colorIndex].color;
                    }
                    else
                    {
                        pieceImg.sprite = LevelEditorSceneHandler.Instance.pieces[pieceIndex].icon.sprite;
                        pieceImg.color = LevelEditorSceneHandler.Instance.pieces[pieceIndex].icon.color;
                    }
                }
                break;
            case 1:
                {
                    //none panel
                    shadeImg.sprite = null;
                    // The none panel also clears the shade, and ResetPanel sets panelIndex to 1,
                    // which CanPlacePiece rejects; the piece is then cleared below.
                    shaded = -1;
                    ResetPanel();
                }
                break;
            case 10:
                {
                    RemovePanel();
                    if (X < 8 && Y < 8)
                    {
                        MakeWholeCave(item);
                    }
                }
                break;
            // Panel 17 replaces the old panel without RemovePanel, so any other stored indices are
            // left as they were.
            case 17:
                {
                    defaultImg.gameObject.SetActive(false);
                    panelIndex = item.Index;
                    pStrength = item.Strength;
                    backPanelImg.sprite = item.Icon.sprite;
                    backPanelImg.color = item.Icon.color;
                    frontPanelImg.sprite = null;
                    frontPanelImg.color = Color.white;
                }
                break;
            case 18:
                {
                    RemovePanel();
                    if (X < 8 && Y < 8)
                    {
                        MakeWholeCake(item);
                    }
                }
                break;
            case 22:
                {
                    RemovePanel();
                    // Plate conveyors use this cell, the one to its left and cells above it (see
                    // MakeWholePlate), so they need X and Y above 0. Other conveyor items, or
                    // plates at the edge, become a single conveyor cell.
                    if (X > 0 && Y > 0
                        && (item.gameObject.name == "Panel_Plate_Clockwise"
                        || item.gameObject.name == "Panel_Plate_Counterclockwise"))
                    {
                        MakeWholePlate(item);
                    }
                    else
                    {
                        defaultImg.gameObject.SetActive(true);
                        panelIndex = item.Index;
                        pStrength = item.Strength;
                        targetImage.sprite = item.Icon.sprite;
                        targetImage.color = item.Icon.color;
                    }
                }
                break;
            case 23:
                {
                    shadeImg.sprite = null;
                    shaded = -1;
                    // Like the none panel but keeps index 23, whose own icon is then drawn on the
                    // back image.
                    ResetPanel(23);
                    backPanelImg.sprite = item.Icon.sprite;
                    backPanelImg.color = item.Icon.color;
                }
                break;
            case 24:
            case 36:
                {
                    RemovePanel();
                    defaultImg.gameObject.SetActive(true);
                    panelIndex = item.Index;
                    pStrength = item.Strength;
                    targetImage.sprite = item.Icon.sprite;
                    targetImage.color = item.Icon.color;
                    // Color icing (24) and jam jar (36) keep the item's color in colorIndex;
                    // UpdateForLoadedLevelData later uses it to pick their variant.
                    colorIndex = item.Color;
                }
                break;
            case 30:
                {
                    RemovePanel();
                    if (X < 8 && Y < 8)
                    {
                        MakeWholeLavaCake(item);
                    }
                }
                break;
            case 34:
                {
                    RemovePanel();
                    if (X < 8 && Y < 8)
                    {
                        MakeWholePancakeFountain(item);
                    }
                }
                break;
            default:
                {
                    RemovePanel();
                    defaultImg.gameObject.SetActive(true);
                    panelIndex = item.Index;
                    pStrength = item.Strength;
                    targetImage.sprite = item.Icon.sprite;
                    targetImage.color = item.Icon.color;
                }
                break;
        }

        //remove if the modified cell cannot be used to place pieces
        if (!CanPlacePiece())
        {
            // Runs after the switch, so it checks the new panelIndex.
            ResetPiece();
        }

        //init switch panel indexes
        if (IsSwitchPanel())
        {
            // The group comes from the item; SwitchPanelIndex itself is then edited with Alt+S and
            // the wheel.
            SwitchPanelGroupIndex = item.SwitchPanelGroupIndex;
        }

        UpdateImageActive();
    }
    /// <summary>
    /// Stores the shade variant and shows the item's icon; UpdateImageActive reveals the image
    /// because the sprite is now set.
    /// </summary>
    void UpdateShade(LEItem item)
    {
        //data
        shaded = item.Shaded;

        //image
        shadeImg.sprite = item.Icon.sprite;

        UpdateImageActive();
    }
    /// <summary>
    /// Sets a marker flag and shows its image directly. Any other ETC index is ignored.
    /// </summary>
    void UpdateETC(LEItem item)
    {
        //etc item
        switch (item.Index)
        {
            case 0:                                                             //treasure flag
                hasTreaserGoal = true;
                treasureGoalImg.gameObject.SetActive(true);
                break;
            case 1:                                                             //penguin spawn position
                hasPenguinSpawn = true;
                penguinSpawnImg.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Stores the portal type and places the image using the same 1 versus other rule as
    /// UpdateForLoadedLevelData.
    /// </summary>
    void UpdatePortal(LEItem item)
    {
        portalType = item.Portal;
        portalImg.sprite = item.Icon.sprite;
        RectTransform portalImgRectTrans = portalImg.GetComponent<RectTransform>();

        //direction rotation and position
        if (portalType == 1)        //portal_a
        {
            portalImgRectTrans.rotation = Quaternion.identity;
            portalImgRectTrans.localPosition = Vector3.down * 20f;
        }
        else                       //portal_b
        {
            portalImgRectTrans.rotation = Quaternion.Euler(0f, 0f, 180f);
            portalImgRectTrans.localPosition = Vector3.up * 20f;
        }

        UpdateImageActive();
    }

    /// <summary>
    /// Applies a signed step to the fallback time of a time bomb piece and floors the result at 0;
    /// for other pieces it does nothing. Example: 2 with -5 becomes 0.
    /// </summary>
    public void ChangeFallbackTime(int _amount)
    {
        if (!IsTimeBomb())
        {
            return;
        }

        FallbackTime = Mathf.Max(0, FallbackTime + _amount);
    }

    /// <summary>
    /// Wheel edits on the hovered cell. Scrolling down (a negative axis value) increments and
    /// scrolling up decrements, floored at 0. The branches form a priority chain, so only the first
    /// match changes anything.
    /// </summary>
    void TrackingMouseWheel()
    {
        if (!isMouseOver)
        {
            return;
        }

        var wheelAmount = Input.GetAxis("Mouse ScrollWheel");

        if (wheelAmount == 0)
        {
            return;
        }

        // Left Alt alone adjusts a time bomb's fallback time. Alt+S on a switch panel and Alt+G on
        // a glass panel adjust their indices, and with none of these any portal cell adjusts its
        // portal index.
        if (Input.GetKey(KeyCode.LeftAlt) && IsTimeBomb())
        {
            if (wheelAmount < 0)
            {
                FallbackTime++;
            }
            else
            {
                FallbackTime = Mathf.Max(0, FallbackTime - 1);
            }
        }
        else if (IsSwitchPanel() && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.S))
        {
            if (wheelAmount < 0)
            {
                SwitchPanelIndex++;
            }
            else
            {
                SwitchPanelIndex = Mathf.Max(0, SwitchPanelIndex - 1);
            }
            // The switch edit is written into panelInfo at once, so the saved data matches the
            // label.
            this.TrackingSwitchPanel();
        }
        else if (IsGlassPanel() && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.G))
        {
            if (wheelAmount < 0)
            {
                GlassPanelConditionIndex++;
            }
            else
            {
                GlassPanelConditionIndex = Mathf.Max(0, GlassPanelConditionIndex - 1);
            }
        }
        else if (IsPortal())
        {
            if (wheelAmount < 0)
            {
                PortalIndex++;
            }
            else
            {
                PortalIndex = Mathf.Max(0, PortalIndex - 1);
            }
        }
    }

    void TrackingSwitchPanel()
    {
        SwitchPanel.Info switchInfo = new SwitchPanel.Info();
        switchInfo.GroupIndex = SwitchPanelGroupIndex;
        switchInfo.Index = SwitchPanelIndex;

        this.panelInfo = JsonWriter.Serialize(switchInfo);
    }

    /// <summary>
    /// Conveyor editing on a hovered conveyor cell. It ends the drag on left-button release, and
    /// with the wheel it either sets the portal index (Ctrl) or rotates the open end of a BEGIN or
    /// END segment.
    /// </summary>
    void TrackingConveyorDrawing()
    {
        if (panelIndex != 22)
        {
            return;
        }

        if (!isMouseOver)
        {
            return;
        }

        // Alt is left to TrackingMouseWheel, so Alt-wheel combinations do not also rotate the
        // conveyor.
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.Mouse0))                                 //end drawing 
        {
            LEHelper.EndConveyorDrawing();
        }

        bool hasPanelInfo = !string.IsNullOrEmpty(panelInfo);

        // Without panelInfo there is no stored direction or type to edit.
        if (hasPanelInfo)
        {
            var wheelAmount = Input.GetAxis("Mouse ScrollWheel");

            if (wheelAmount == 0)
            {
                return;
            }

            ConveyorPanel.Info info = JsonReader.Deserialize<ConveyorPanel.Info>(panelInfo);

            // A wheel edit always redraws with the default image, never a plate image.
            info.ImageType = ConveyorPanel.IMAGE_TYPE.DEFAULT;

            if (Input.GetKey(KeyCode.LeftControl))                          //set portal
            {
                // Only conveyor ends carry a portal index; Ctrl-wheel on a middle segment forces
                // it to 0.
                if (info.Type == ConveyorPanel.TYPE.BEGIN || info.Type == ConveyorPanel.TYPE.END)
                {
                    if (wheelAmount < 0)
                    {
                        ConveyorPortalIndex++;
                    }
                    else
                    {
                        ConveyorPortalIndex = Mathf.Max(0, ConveyorPortalIndex - 1);
                    }
                }
                else
                {
                    ConveyorPortalIndex = 0;
                }

                info.PortalIndex = ConveyorPortalIndex;
            }
            else if (info.Type == ConveyorPanel.TYPE.BEGIN)
            {
                // Directions cycle through 0 to 3 with wraparound, so In 3 becomes 0.
                info.In = (ConveyorPanel.DIRECTION)Mathf.Repeat((int)info.In + 1, 4);
            }
            else if (info.Type == ConveyorPanel.TYPE.END)
            {
                info.Out = (ConveyorPanel.DIRECTION)Mathf.Repeat((int)info.Out + 1, 4);
            }



            // Only ends are redrawn and checked for a join, because only an end's direction can
            // change here.
            if (info.Type == ConveyorPanel.TYPE.BEGIN)
            {
                DrawConveyor(info, panelIndex);
                CheckConnectedConveyor(info, true);
            }
            else if (info.Type == ConveyorPanel.TYPE.END)
            {
                DrawConveyor(info, panelIndex);
                CheckConnectedConveyor(info, false);
            }
        }
    }

    /// <summary>
    /// While the right button is held over the cell, Remove runs every frame, so dragging erases
    /// each cell passed over.
    /// </summary>
    void TrackingEraser()
    {
        if (!isMouseOver)
        {
            return;
        }

        if (!Input.GetKey(KeyCode.Mouse1))
        {
            return;
        }

        // Erases only the layer of the currently selected item type.
        Remove();
    }

    public void Remove()
    {
        if (LEHelper.CurrentItem == null)
        {
            return;
        }

        switch ((LEItem.TYPE)LEHelper.CurrentItem.Type)
        {
            case LEItem.TYPE.PIECE:
                RemovePiece();
                break;
            case LEItem.TYPE.PANEL:
                // Default (0) and none (1) panels are left as they are. Panel 17 is reset to the
                // none panel, and every other panel drops back to the default panel through
                // RemovePanel.
                if (panelIndex != 0 && panelIndex != 1)
                {
                    if (panelIndex == 17)
                    {
                        ResetPanel();
                    }
                    else
                    {
                        RemovePanel();
                    }
                }
                break;
            case LEItem.TYPE.SHADE:
                if (shaded != -1)
                {
                    RemoveShade();
                }
                break;
            case LEItem.TYPE.ETC:
                RemoveETC();
                break;
            case LEItem.TYPE.PORTAL:
                RemovePortal();
                break;
            default:
                break;
        }

        //remove
        UpdateImageActive();
    }

    /// <summary>
    /// Clears the data first, then the images, so the setters called in ResetAllData run before the
    /// images are reset.
    /// </summary>
    public void ResetAll()
    {
        ResetAllData();
        ResetAllImages();
    }

    /// <summary>
    /// Clears the panel layer and sets panelIndex to resetIndex, which defaults to the none panel
    /// (1). The secondary indices are checked against this new panel index, so each is kept only
    /// while the matching piece or panel still applies.
    /// </summary>
    void ResetPanel(int resetIndex = 1)
    {
        colorIndex = 0;
        panelIndex = resetIndex;
        pStrength = -1;
        panelInfo = string.Empty;

        frontPanelImg.sprite = null;
        frontPanelImg.color = Color.white;
        frontPanelImg.transform.rotation = Quaternion.identity;
        frontPanelImg.transform.localScale = Vector3.one;
        backPanelImg.sprite = null;
        backPanelImg.color = Color.white;
        backPanelImg.transform.rotation = Quaternion.identity;
        backPanelImg.transform.localScale = Vector3.one;
        defaultImg.gameObject.SetActive(false);
        ActiveConveyorPortal(-1);
        // FallbackTime depends on the piece, not the panel, so a time bomb keeps its timer through
        // a panel reset.
        if (!IsTimeBomb())
        {
            FallbackTime = 0;
        }
        if (!IsConveyor())
        {
            ConveyorPortalIndex = 0;
        }
        if (!IsSwitchPanel())
        {
            SwitchPanelIndex = 0;
            SwitchPanelGroupIndex = 0;
        }
        if (!IsGlassPanel())
        {
            GlassPanelConditionIndex = 0;
        }
    }
    /// <summary>
    /// Clears the piece to index 0 with an empty sprite. RemovePiece instead shows piece 0's
    /// default art.
    /// </summary>
    void ResetPiece()
    {
        pieceIndex = 0;
        pieceImg.sprite = null;
        pieceImg.color = Color.white;
        pieceImg.transform.rotation = Quaternion.identity;
        if (!IsTimeBomb())
        {
            FallbackTime = 0;
        }
        if (!IsConveyor())
        {
            ConveyorPortalIndex = 0;
        }
        if (!IsSwitchPanel())
        {
            SwitchPanelIndex = 0;
            SwitchPanelGroupIndex = 0;
        }
        if (!IsGlassPanel())
        {
            GlassPanelConditionIndex = 0;
        }
    }
    /// <summary>
    /// Returns every stored field to its empty state; the property setters also hide the labels.
    /// </summary>
    void ResetAllData()
    {
        colorIndex = 0;
        panelIndex = 0;
        pStrength = -1;
        shaded = -1;
        portalType = 0;
        PortalIndex = 0;
        ConveyorPortalIndex = 0;
        pieceIndex = 0;
        colorIndex = 0;
        fallbackTime = 0;
        panelInfo = string.Empty;
        FallbackTime = 0;
        hasTreaserGoal = false;
        hasPenguinSpawn = false;
        //init switch panel indexes
        SwitchPanelIndex = 0;
        SwitchPanelGroupIndex = 0;
        GlassPanelConditionIndex = 0;
    }
    void ResetAllImages()
    {
        // Alternates two blues by Index parity to give the grid its checkerboard background.
        defaultImg.color = Index % 2 == 0
            ? new Color32(0, 55, 138, 255)
            : new Color32(0, 47, 107, 255);

        shadeImg.sprite = null;
        backPanelImg.sprite = null;
        backPanelImg.transform.rotation = Quaternion.identity;
        backPanelImg.transform.localScale = Vector3.one;
        frontPanelImg.sprite = null;
        // An empty cell still shows piece 0's first variant as its piece image.
        pieceImg.sprite = LevelEditorSceneHandler.Instance.pieces[0].variantImages[0].sprite;
        pieceImg.color = LevelEditorSceneHandler.Instance.pieces[0].variantImages[0].color;
        pieceImg.transform.rotation = Quaternion.identity;

        defaultImg.gameObject.SetActive(true);
        shadeImg.gameObject.SetActive(false);
        portalImg.gameObject.SetActive(false);
        backPanelImg.gameObject.SetActive(false);
        frontPanelImg.gameObject.SetActive(false);
        pieceImg.gameObject.SetActive(true);
        treasureGoalImg.gameObject.SetActive(false);
        penguinSpawnImg.gameObject.SetActive(false);
        ActiveConveyorPortal(-1);
    }
    /// <summary>
    /// Erases the piece, resets the panel to none (1), and clears the shade and markers, then
    /// refreshes visibility.
    /// </summary>
    public void RemoveAll()
    {
        RemovePiece();
        ResetPanel();
        RemoveShade();
        RemoveETC();
        UpdateImageActive();
    }

    /// <summary>
    /// Shift held while erasing marks the piece as absent at start (startPiece false), which hides
    /// the piece layer. Without Shift the cell returns to piece 0 drawn with its default variant.
    /// </summary>
    public void RemovePiece()
    {
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            startPiece = false;
        }
        else
        {
            startPiece = true;
        }
        pieceIndex = 0;
        colorIndex = 0;
        pieceImg.sprite = LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages[colorIndex].sprite;
        pieceImg.color = LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages[colorIndex].color;
        pieceImg.transform.rotation = Quaternion.identity;
        if (!IsTimeBomb())
        {
            FallbackTime = 0;
        }
    }
    /// <summary>
    /// Returns the cell to the default panel (0), clears both panel sprites and any conveyor portal
    /// marker, and prunes secondary indices that no longer apply.
    /// </summary>
    void RemovePanel()
    {
        colorIndex = 0;
        panelIndex = 0;
        pStrength = -1;
        panelInfo = string.Empty;
        frontPanelImg.sprite = null;
        backPanelImg.sprite = null;
        ActiveConveyorPortal(-1);
        if (!IsTimeBomb())
        {
            FallbackTime = 0;
        }
        if (!IsConveyor())
        {
            ConveyorPortalIndex = 0;
        }
        if (!IsSwitchPanel())
        {
            SwitchPanelIndex = 0;
            SwitchPanelGroupIndex = 0;
        }
        if (!IsGlassPanel())
        {
            GlassPanelConditionIndex = 0;
        }

        // Panel 0 always allows pieces, so this reduces to startPiece: the piece image is redrawn
        // unless it was Shift-erased.
        if (CanPlacePiece() && startPiece)
        {
            if (LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages.Length > 0)
            {
                pieceImg.sprite = LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages[colorIndex].sprite;
                pieceImg.color = LevelEditorSceneHandler.Instance.pieces[pieceIndex].variantImages[colorIndex].color;
            }
            else
            {
                pieceImg.sprite = LevelEditorSceneHandler.Instance.pieces[pieceIndex].icon.sprite;
                pieceImg.color = LevelEditorSceneHandler.Instance.pieces[pieceIndex].icon.color;
            }
        }
    }
    void RemoveShade()
    {
        shaded = -1;
        shadeImg.sprite = null;
    }
    void RemoveETC()
    {
        hasTreaserGoal = false;
        hasPenguinSpawn = false;
        treasureGoalImg.gameObject.SetActive(false);
        penguinSpawnImg.gameObject.SetActive(false);
    }
    void RemovePortal()
    {
        portalType = 0;
        PortalIndex = 0;
        if (!IsConveyor())
        {
            ConveyorPortalIndex = 0;
        }
        portalImg.sprite = null;
        if (!IsTimeBomb())
        {
            FallbackTime = 0;
        }
        //init switch panel indexes
        if (!IsSwitchPanel())
        {
            SwitchPanelIndex = 0;
            SwitchPanelGroupIndex = 0;
        }
        if (!IsGlassPanel())
        {
            GlassPanelConditionIndex = 0;
        }
    }
    /// <summary>
    /// Syncs visibility with content: each layer is shown only when it has a sprite, and the piece
    /// only when the panel allows it and startPiece is true. The ETC markers are not handled here.
    /// </summary>
    void UpdateImageActive()
    {
        shadeImg.gameObject.SetActive(shadeImg.sprite != null);
        portalImg.gameObject.SetActive(portalImg.sprite != null);
        backPanelImg.gameObject.SetActive(backPanelImg.sprite != null);
        frontPanelImg.gameObject.SetActive(frontPanelImg.sprite != null);
        if (CanPlacePiece() && startPiece)
        {
            pieceImg.gameObject.SetActive(true);
        }
        else
        {
            pieceImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Piece index 7 is treated as a time bomb; only it keeps a fallback time.
    /// </summary>
    bool IsTimeBomb()
    {
        return pieceIndex == 7;
    }

    /// <summary>
    /// Panel indices that allow a piece on the cell. Any index not listed clears or hides the
    /// piece.
    /// </summary>
    bool CanPlacePiece()
    {
        return panelIndex == 0
            || panelIndex == 2
            || panelIndex == 3
            || panelIndex == 5
            || panelIndex == 6
            || panelIndex == 8
            || panelIndex == 31
            || panelIndex == 33
            || panelIndex == 35
            || panelIndex == 22
            || panelIndex == 25;
    }

    bool IsCakePanel()
    {
        return panelIndex >= 18 && panelIndex <= 21;
    }

    /// <summary>
    /// Maps creator panel indices to their variant slots: 11 to 17 become 0 to 6, 32 becomes 7, 33
    /// becomes 8, and any other index gives -1. Example: 14 gives 3.
    /// </summary>
    int GetCreatorPanelIndex()
    {
        switch (panelIndex)
        {
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                return panelIndex - 11;
            case 32:
                return 7;
            case 33:
                return 8;
            default:
                return -1;
        }
    }

    bool IsPortal()
    {
        return portalType != 0;
    }

    bool IsConveyor()
    {
        return panelIndex == 22;
    }

    /// <summary>
    /// Takes a cell so it can test other cells in MakeFrogAsUnique.
    /// </summary>
    bool IsFrog(LECell cell)
    {
        return cell.pieceIndex == 14;
    }

    bool IsColorIcing()
    {
        return panelIndex == 24;
    }

    bool IsColorPie()
    {
        return panelIndex == 28 || panelIndex == 29;
    }

    bool IsSwitchPanel()
    {
        return panelIndex == 31;
    }

    bool IsGlassPanel()
    {
        return panelIndex == 33;
    }

    bool IsJamJar()
    {
        return panelIndex == 36;
    }

    /// <summary>
    /// Scans every grid cell except this one and erases any frog piece found.
    /// </summary>
    void MakeFrogAsUnique()
    {
        if (!IsFrog(this))
        {
            return;
        }

        for (int i = 0; i < LEHelper.Cells.Count; i++)
        {
            // Relies on each cell's position in LEHelper.Cells being the same as its Index.
            if (i == Index)
            {
                continue;
            }

            if (IsFrog(LEHelper.Cells[i]))
            {
                LEHelper.Cells[i].RemovePiece();
            }
        }
    }

    /// <summary>
    /// Writes one quadrant of a multi-cell panel into this cell. RemovePanel first clears the old
    /// panel and its indices, then the quadrant's sprite and colour go onto the back image, with
    /// the shared panel index, strength and optional JSON info.
    /// </summary>
    public void Set2X2PanelData(Image image, int index, int strength, string infoString = "")
    {
        RemovePanel();

        backPanelImg.sprite = image.sprite;
        backPanelImg.color = image.color;
        panelIndex = index;
        pStrength = strength;

        panelInfo = infoString;
        UpdateImageActive();
    }

    /// <summary>
    /// Draws a conveyor segment from its Info and stores that Info as panelInfo, so the image and
    /// the saved data always match. The panelIndex parameter shadows the field and only selects the
    /// art for the default image type.
    /// </summary>
    public void DrawConveyor(ConveyorPanel.Info info, int panelIndex)
    {
        panelInfo = JsonWriter.Serialize(info);

        ConveyorPortalIndex = info.PortalIndex;

        // Plate segments take their art from panels[26] (clockwise) or panels[27]
        // (counterclockwise) and pick a variant by the In or the Out direction. Plate segments
        // never show a portal marker.
        LEItem item;
        if (info.ImageType == ConveyorPanel.IMAGE_TYPE.PLATE_CLOCKWISE)
        {
            item = LevelEditorSceneHandler.Instance.panels[26];
        }
        else if (info.ImageType == ConveyorPanel.IMAGE_TYPE.PLATE_COUNTERCLOCKWISE)
        {
            item = LevelEditorSceneHandler.Instance.panels[27];
        }
        else
        {
            item = LevelEditorSceneHandler.Instance.panels[panelIndex];
        }


        int inIndex = (int)info.In;
        int outIndex = (int)info.Out;

        if (info.ImageType == ConveyorPanel.IMAGE_TYPE.PLATE_CLOCKWISE)
        {
            backPanelImg.sprite = item.variantImages[inIndex].sprite;
        }
        else if (info.ImageType == ConveyorPanel.IMAGE_TYPE.PLATE_COUNTERCLOCKWISE)
        {
            backPanelImg.sprite = item.variantImages[outIndex].sprite;
        }
        else
        {
            // isCurve is true when the directions differ by exactly 2; that case uses variant 0,
            // rotated by In × 90 degrees.
            var isCurve = Mathf.Abs(outIndex - inIndex) == 2;

            if (isCurve)
            {
                backPanelImg.sprite = item.variantImages[0].sprite;
                backPanelImg.transform.rotation = Quaternion.Euler(0, 0, inIndex * 90);
            }
            else
            {
                backPanelImg.sprite = item.variantImages[1].sprite;

                // Otherwise variant 1 is used, flipped vertically unless Out follows In in the
                // cycle. Example: In 1, Out 2 is not flipped, In 2, Out 1 is flipped, and the wrap
                // pair In 3, Out 0 is not flipped.
                if (inIndex == 3 && outIndex == 0)
                {
                    backPanelImg.transform.localScale = Vector3.one;
                }
                else if (inIndex == 0 && outIndex == 3)
                {
                    backPanelImg.transform.localScale = new Vector3(1, -1, 1);
                }
                else if (inIndex < outIndex)
                {
                    backPanelImg.transform.localScale = Vector3.one;
                }
                else
                {
                    backPanelImg.transform.localScale = new Vector3(1, -1, 1);
                }

                backPanelImg.transform.rotation = Quaternion.Euler(0, 0, inIndex * 90);
            }

            //show portal
            if (info.Type == ConveyorPanel.TYPE.BEGIN)
            {
                // A BEGIN segment marks its portal on the In side and an END segment on the Out
                // side; middle segments hide the marker.
                ActiveConveyorPortal((int)info.In);
            }
            else if (info.Type == ConveyorPanel.TYPE.END)
            {
                ActiveConveyorPortal((int)info.Out);
            }
            else
            {
                ActiveConveyorPortal(-1);
            }
        }
    }

    /// <summary>
    /// Builds a 2x2 cave with this cell as the top-left quadrant. Quadrant numbers 0 to 3 are
    /// stored in each cell's panelInfo, so reloading picks the same variant image.
    /// </summary>
    void MakeWholeCave(LEItem item)
    {
        // The four quadrant images are the first four Images under the icon's parent, taken in
        // GetComponentsInChildren order.
        Image[] images = item.Icon.transform.parent.GetComponentsInChildren<Image>();

        //main data
        backPanelImg.sprite = images[0].sprite;
        panelIndex = item.Index;
        pStrength = item.Strength;

        // One Info object is reused: it is serialized once per quadrant, so each cell gets its own
        // copy of the JSON.
        CavePanel.Info info = new CavePanel.Info();
        info.Index = 0;
        panelInfo = JsonWriter.Serialize(info);


        //right
        info.Index = 1;
        // Neighbours are reached by fixed list offsets +1, +9 and +10 for right, bottom and
        // right-bottom. UpdatePanel only calls this when X and Y are below 8.
        LEHelper.Cells[Index + 1].Set2X2PanelData(images[1], item.Index, item.Strength, JsonWriter.Serialize(info));

        //bottom
        info.Index = 2;
        LEHelper.Cells[Index + 9].Set2X2PanelData(images[2], item.Index, item.Strength, JsonWriter.Serialize(info));

        //right bottom
        info.Index = 3;
        LEHelper.Cells[Index + 10].Set2X2PanelData(images[3], item.Index, item.Strength, JsonWriter.Serialize(info));
    }

    void MakeWholeLavaCake(LEItem item)
    {
        Image[] images = item.Icon.transform.parent.GetComponentsInChildren<Image>();

        //main data
        backPanelImg.sprite = images[0].sprite;
        panelIndex = item.Index;
        pStrength = item.Strength;

        LavaCakePlatePanel.Info info = new LavaCakePlatePanel.Info();
        info.Index = 0;
        panelInfo = JsonWriter.Serialize(info);


        //right
        info.Index = 1;
        LEHelper.Cells[Index + 1].Set2X2PanelData(images[1], item.Index, item.Strength, JsonWriter.Serialize(info));

        //bottom
        info.Index = 2;
        LEHelper.Cells[Index + 9].Set2X2PanelData(images[2], item.Index, item.Strength, JsonWriter.Serialize(info));

        //right bottom
        info.Index = 3;
        LEHelper.Cells[Index + 10].Set2X2PanelData(images[3], item.Index, item.Strength, JsonWriter.Serialize(info));
    }

    void MakeWholePancakeFountain(LEItem item)
    {
        Image[] images = item.Icon.transform.parent.GetComponentsInChildren<Image>();

        //main data
        backPanelImg.sprite = images[0].sprite;
        panelIndex = item.Index;
        pStrength = item.Strength;

        PancakeFountainPlatePanel.Info info = new PancakeFountainPlatePanel.Info();
        info.Index = 0;
        panelInfo = JsonWriter.Serialize(info);


        //right
        info.Index = 1;
        LEHelper.Cells[Index + 1].Set2X2PanelData(images[1], item.Index, item.Strength, JsonWriter.Serialize(info));

        //bottom
        info.Index = 2;
        LEHelper.Cells[Index + 9].Set2X2PanelData(images[2], item.Index, item.Strength, JsonWriter.Serialize(info));

        //right bottom
        info.Index = 3;
        LEHelper.Cells[Index + 10].Set2X2PanelData(images[3], item.Index, item.Strength, JsonWriter.Serialize(info));
    }

    /// <summary>
    /// The cake stores no panelInfo. Each quadrant instead gets its own panel index, item.Index + 0
    /// to 3, which UpdateForLoadedLevelData maps back to variants through panelIndex - 18. Example:
    /// with item index 18, the bottom cell becomes panel 20 and uses variant 2.
    /// </summary>
    void MakeWholeCake(LEItem item)
    {
        Image[] images = item.Icon.transform.parent.GetComponentsInChildren<Image>();

        //main data
        backPanelImg.sprite = images[0].sprite;
        panelIndex = item.Index;
        pStrength = item.Strength;

        //right
        LEHelper.Cells[Index + 1].Set2X2PanelData(images[1], item.Index + 1, item.Strength);

        //bottom
        LEHelper.Cells[Index + 9].Set2X2PanelData(images[2], item.Index + 2, item.Strength);

        //right bottom
        LEHelper.Cells[Index + 10].Set2X2PanelData(images[3], item.Index + 3, item.Strength);
    }

    /// <summary>
    /// Builds a four-cell plate conveyor loop of MIDDLE segments. Clockwise gives each step i In i
    /// and Out (i + 1) % 4, and counterclockwise swaps them. Example: clockwise step 3 has In 3,
    /// Out 0.
    /// </summary>
    void MakeWholePlate(LEItem item)
    {
        Image[] images = item.Icon.transform.parent.GetComponentsInChildren<Image>();

        //main data
        backPanelImg.sprite = images[0].sprite;
        panelIndex = item.Index;
        pStrength = item.Strength;

        ConveyorPanel.Info info = new ConveyorPanel.Info();
        info.Type = ConveyorPanel.TYPE.MIDDLE;
        info.PortalIndex = 0;

        if (item.gameObject.name == "Panel_Plate_Clockwise")
        {
            info.ImageType = ConveyorPanel.IMAGE_TYPE.PLATE_CLOCKWISE;

            int index = Index;
            // Step 0 targets this cell itself, so the main data set above is cleared and rewritten
            // by Set2X2PanelData. Steps 1 to 3 target offsets -1, -10 and -9 in LEHelper.Cells,
            // which is why UpdatePanel requires X and Y above 0.
            for (int i = 0; i < 4; i++)
            {
                info.In = (ConveyorPanel.DIRECTION)i;
                info.Out = (ConveyorPanel.DIRECTION)((i + 1) % 4);
                if (i < 2)
                {
                    index = Index - i % 2;
                }
                else
                {
                    index = Index + i % 2 - 10;
                }

                // Each cell gets its own serialized copy of the shared Info, taken after In and
                // Out are set for that step.
                LEHelper.Cells[index].Set2X2PanelData(images[i], item.Index, item.Strength, JsonWriter.Serialize(info));
            }
        }
        else
        {
            info.ImageType = ConveyorPanel.IMAGE_TYPE.PLATE_COUNTERCLOCKWISE;

            int index = Index;
            for (int i = 0; i < 4; i++)
            {
                info.In = (ConveyorPanel.DIRECTION)((i + 1) % 4);
                info.Out = (ConveyorPanel.DIRECTION)i;
                if (i < 2)
                {
                    index = Index - i % 2;
                }
                else
                {
                    index = Index + i % 2 - 10;
                }

                LEHelper.Cells[index].Set2X2PanelData(images[i], item.Index, item.Strength, JsonWriter.Serialize(info));
            }
        }
    }

    /// <summary>
    /// Writes the probability array of the selected preset entry into panelInfo, selects that entry
    /// in the preset and repaints the conditions view. GlassPanelConditionIndex has already been
    /// clamped to a valid position.
    /// </summary>
    void DrawCreatorPieceGlass()
    {
        CreatorPieceGlassPanel.Info p = new CreatorPieceGlassPanel.Info();
        p.PieceInfo = leScene.winningConditions.Preset.regenPieceConvertProbability[GlassPanelConditionIndex].prob;

        panelInfo = JsonWriter.Serialize(p);

        leScene.winningConditions.Preset.regenPieceConvertProbabilityIdx = GlassPanelConditionIndex;
        leScene.conditions.Repaint();
    }

    /// <summary>
    /// Joins this conveyor end to a facing end in the next cell. From a BEGIN it looks along In for
    /// an END, and from an END along Out for a BEGIN; if the two directions are opposite, both
    /// become MIDDLE and are redrawn.
    /// </summary>
    void CheckConnectedConveyor(ConveyorPanel.Info info, bool isBegin)
    {
        Point pt = PT;

        // Steps one cell from PT using the LEHelper.direction offset for the open end's direction.
        pt.x += LEHelper.direction[(int)(isBegin ? info.In : info.Out)].x;
        pt.y += LEHelper.direction[(int)(isBegin ? info.In : info.Out)].y;

        int index = pt.x + pt.y * GameManager.WIDTH;

        // Off-grid neighbours are rejected before the index is used, so a step past the left edge
        // cannot wrap into the previous row.
        if (pt.x < 0 || pt.x >= GameManager.WIDTH || pt.y < 0 || pt.y >= GameManager.HEIGHT)
        {
            return;
        }

        if (index >= LEHelper.Cells.Count || index < 0)
        {
            return;
        }

        LECell cell = LEHelper.Cells[index];

        if (cell == null)
        {
            return;
        }

        if (cell.panelIndex != 22)
        {
            return;
        }

        ConveyorPanel.Info cellInfo = JsonReader.Deserialize<ConveyorPanel.Info>(cell.panelInfo);

        if (cellInfo.Type == (isBegin ? ConveyorPanel.TYPE.END : ConveyorPanel.TYPE.BEGIN))
        {
            // Facing means this end's direction equals the other end's direction plus 2, modulo 4.
            // Example: this BEGIN has In 1 and the neighbour END has Out 3, and (3 + 2) % 4 = 1,
            // so they join. Only this end's portal index is cleared to 0 here.
            if ((int)(isBegin ? info.In : info.Out) == ((int)(isBegin ? cellInfo.Out : cellInfo.In) + 2) % 4)
            {
                info.Type = ConveyorPanel.TYPE.MIDDLE;
                info.PortalIndex = 0;

                cellInfo.Type = ConveyorPanel.TYPE.MIDDLE;
                DrawConveyor(info, cell.panelIndex);
                cell.DrawConveyor(cellInfo, cell.panelIndex);
            }
        }
    }
}
