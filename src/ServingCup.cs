/*
 * Runs one serving cup on the table: it takes dropped fill cups, add-ons and runes, draws its
 * contents as a stack of sprites, and reports changes to a delegate. SetCupDetail resets the cup
 * and asks AssetLoader for the bundle, and LoadCupAssets builds the sprites under the bouncer.
 * SetZOrder then sets every layer's sorting order from one base value. Dropped fill cups wait in
 * pourables and are poured one at a time: PourCup starts a pour, StartPour, FillProgress and
 * OnPour animate the layer, and DidFinishPour removes the cup and calls NextQueued to go on or
 * stop. CupData holds the logical contents, while the renderers only show them.
 */
using System.Collections;
using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.Recycler;
using Lanretor.Touch;
using UnityEngine;

[RequireComponent(typeof(Draggable))]
public class ServingCup : MonoBehaviour, IDropDelegate, IDraggable
{
    /// <summary>
    /// Gets content changes, wait and free requests, and cleaning notices. The rune branch of
    /// DidDrop, EnqueueCup, DidFinishPour and DidApplyRune call it without a null check, so it must
    /// be set before anything is dropped.
    /// </summary>
    public ICupContentDelegate contentDelegate;

    [SerializeField]
    private Transform fillPoint;

    [SerializeField]
    private DropArea dropArea;

    [SerializeField]
    private JellyBouncer bouncer;

    [SerializeField]
    private CondimentAnimator condimentAnimator;

    [SerializeField]
    private Transform condimentParticleTransform;

    /// <summary>
    /// Number of layers finished by Fill. It is also the index of the next fill sprite and progress
    /// table that StartPour uses: after two pours, StartPour picks fills[2].
    /// </summary>
    private int currentFill;
    private int currentAddon;
    private SpriteRenderer frontSprite;
    private SpriteRenderer backSprite;
    /// <summary>
    /// One renderer per fill slot, built by LoadCupAssets. Empty hides these rather than destroying
    /// them, and StartPour shows the next one.
    /// </summary>
    private List<SpriteRenderer> fills;
    private SpriteRenderer topSprite;
    private List<AddOnSpritePair> addOns;

    private SpriteRenderer runeSprite;
    private List<ParticleSystemRenderer> runeEffects;

    public bool allowDrop = false;
    /// <summary>
    /// Set by PourCup and cleared by NextQueued once the queue is empty. While it is set, AddOn and
    /// DidApplyRune do not notify the delegate, and NextQueued sends that notice later.
    /// </summary>
    public bool isPouring = false;
    private CupDetailAssetData cupAssetData;
    private CupDetail cupDetail;
    public List<FillFillerData> progressFills;
    private CupData cupData;
    public CupData CupData
    {
        get { return cupData; }
    }
    public int tablePosition;
    /// <summary>
    /// Base sorting order, kept so that AddOn and CastRune can call SetZOrder again after they add
    /// renderers.
    /// </summary>
    private int currentZOrder;

    private Draggable myDraggable;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private List<AudioClip> selectAudio;

    public float fillHeight;
    public GameObject spriteFillPrefab;

    public Material colorblindMaterial;

    public CupDetail CupDetail
    {
        get { return cupDetail; }
    }
    /// <summary>
    /// Clears the contents and, if a detail was already set, destroys the previous cup's objects.
    /// It then copies layout values from the new detail and loads the bundle, with LoadCupAssets as
    /// the callback that builds the sprites. The collider's offset and size also come from the
    /// detail, so the drop target fits the new cup.
    /// </summary>
    public void SetCupDetail(CupDetail cupDetail)
    {
        Empty();
        if (this.cupDetail != null)
        {
            Purge();
            this.cupDetail = null;
        }
        this.cupDetail = cupDetail;
        // A new CupData sized from the detail, so no contents carry over from the previous cup.
        this.cupData = new CupData(cupDetail.cupSize);
        this.cupAssetData = cupDetail.assetsLocation;
        this.progressFills = cupDetail.progressFillTables;
        fillPoint.localPosition = cupDetail.dropPoint;
        fillHeight = cupDetail.dropHeight;


        AssetLoader.Instance.LoadAssetBundle(cupAssetData.assetBundleName, LoadCupAssets);
        BoxCollider2D dropCollider = GetComponent<BoxCollider2D>();
        dropCollider.offset = cupDetail.dropAreaOffset;
        dropCollider.size = cupDetail.dropAreaSize;
        // Runs again after the swap so the new CupData, and any fill sprites already created,
        // start empty and hidden.
        Empty();
    }

    [SerializeField]
    private CupWaitList pourables;

    private bool isActive = true;

    public void SetIsActive(bool isActive)
    {
        this.isActive = isActive;
    }

    /// <summary>
    /// Unity's overloaded null comparison makes this false once the component is destroyed, so a
    /// late load callback does nothing.
    /// </summary>
    public bool NullTestCheck()
    {
        return this != null && gameObject != null;
    }

    /// <summary>
    /// Builds the back, front, an empty rune slot, one fill sprite per FillCount entry at its own
    /// position, and the top surface. The orders given here are provisional, and the final
    /// SetZOrder call recomputes every layer from the base.
    /// </summary>
    public void LoadCupAssets(string bundlename)
    {
        if (!NullTestCheck())
        {
            return;
        }

        currentZOrder = -60;
        //front
        Sprite frontSpriteData = AssetLoader.Instance.ObjectForKey<Sprite>(cupAssetData.frontSprite, typeof(Sprite));

        frontSprite = AddSprite(currentZOrder + 20, frontSpriteData, "front", Vector3.zero);

        Sprite backSpriteData = AssetLoader.Instance.ObjectForKey<Sprite>(cupAssetData.backSprite, typeof(Sprite));

        backSprite = AddSprite(currentZOrder, backSpriteData, "back", Vector3.zero);

        //runes
        runeSprite = AddSprite(currentZOrder, null, "rune", Vector3.zero);

        for (int i = 0; i < cupAssetData.FillCount; i++)
        {
            FillSpriteData data = cupAssetData.FillSpriteDataForIndex(i);
            Sprite fillSprite = AssetLoader.Instance.ObjectForKey<Sprite>(data.fillSprite, typeof(Sprite));
            fills.Add(AddFillSprite(currentZOrder + (i + 1), fillSprite, "fill " + (i + 2), data.fillPosition));
        }

        Sprite topSpriteData = AssetLoader.Instance.ObjectForKey<Sprite>(cupAssetData.topSprite, typeof(Sprite));

        topSprite = AddSprite(currentZOrder + cupAssetData.FillCount + 3, topSpriteData, "top ", Vector3.zero);
        // The top gets its own copy of the material, so the color-blind textures that StartPour
        // adds change only this cup.
        topSprite.material = Instantiate(colorblindMaterial);
        // Zero scale hides the top until FillProgress scales it from the progress table.
        topSprite.transform.localScale = Vector3.zero;
        SetZOrder(currentZOrder);
    }

    /// <summary>
    /// Places every layer relative to one base so the whole cup moves in front of or behind other
    /// objects together. With base -60 and three fills, the rune and its particles sit at -65, the
    /// back at -60, the fills at -58, -57 and -56, the top at -54 and the front at -40. The
    /// condiment animator and add-ons sit at -39 plus their own offsets, above the front.
    /// </summary>
    public void SetZOrder(int order)
    {
        currentZOrder = order;
        // Needs LoadCupAssets to have run, because the front, back, rune and top renderers are
        // used without checks.
        frontSprite.sortingOrder = order + 20;
        backSprite.sortingOrder = order;
        runeSprite.sortingOrder = order - 5;
        for (int i = 0; i < fills.Count; i++)
        {
            fills[i].sortingOrder = order + (i + 2);
        }
        topSprite.sortingOrder = order + fills.Count + 3;

        condimentAnimator.SetSortOrder(order + 21 + cupDetail.OrderForIndex(0));

        for (int i = 0; i < addOns.Count; i++)
        {
            AddOnSpritePair pair = addOns[i];
            pair.spriter.sortingOrder = order + 21 + Bribedex.Singleton<GameManager>.Instance.GetAddOnZOrder(pair.key);
        }

        for (int i = 0; i < runeEffects.Count; i++)
        {
            runeEffects[i].sortingOrder = order - 5;
        }
    }

    /// <summary>
    /// Unlike AddSprite, this instantiates spriteFillPrefab, so the renderer uses the prefab's
    /// material, on which StartPour and FillProgress set _Progress and _UseDiagonal. The prefab's
    /// scale is kept.
    /// </summary>
    private SpriteRenderer AddFillSprite(int level, Sprite sprite, string spriteName, Vector3 localPos)
    {
        GameObject spriteObj = GameObject.Instantiate(spriteFillPrefab);
        spriteObj.name = spriteName;
        spriteObj.transform.SetParent(bouncer.transform);
        spriteObj.transform.localPosition = localPos;
        SpriteRenderer spriteRenderer = spriteObj.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingOrder = level;

        return spriteRenderer;
    }

    private SpriteRenderer AddSprite(int level, Sprite sprite, string spriteName, Vector3 localPos)
    {
        GameObject obj = new GameObject(spriteName, typeof(SpriteRenderer));
        obj.transform.SetParent(bouncer.transform);
        obj.transform.localPosition = localPos;
        obj.transform.localScale = Vector3.one;
        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingOrder = level;
        return spriteRenderer;
    }

    /// <summary>
    /// Makes this component the delegate of both the Draggable and the DropArea. It also creates
    /// the lists that Empty, Purge and SetZOrder iterate, so it must run before SetCupDetail.
    /// </summary>
    void Awake()
    {
        myDraggable = GetComponent<Draggable>();
        myDraggable.dragDelegate = this;
        dropArea.dropDelegate = this;

        fills = new List<SpriteRenderer>();
        addOns = new List<AddOnSpritePair>();
        runeEffects = new List<ParticleSystemRenderer>();
    }

    /// <summary>
    /// Destroys every direct child of this transform, then clears the lists that pointed at the
    /// destroyed renderers. Add-on entries are already cleared by the Empty call.
    /// </summary>
    private void Purge()
    {
        Empty();
        foreach (Transform child in transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        fills.Clear();
        runeEffects.Clear();
    }

    /// <summary>
    /// Fill sprites are hidden and kept for reuse, while add-on sprites are destroyed and dropped
    /// from the list. The rune sprite and rune particles are left as they are. cupData is null
    /// before the first SetCupDetail, hence the check.
    /// </summary>
    public void Empty()
    {
        currentFill = 0;
        foreach (SpriteRenderer fill in fills)
        {
            fill.gameObject.SetActive(false);
        }

        currentAddon = 0;
        foreach (AddOnSpritePair pair in addOns)
        {
            Destroy(pair.spriter.gameObject);
        }

        addOns.Clear();

        if (cupData != null) cupData.Empty();
    }

    /// <summary>
    /// Records a finished layer. The tutorial event fires when the count equals the detail's number
    /// of progress tables, for example on the third fill of a cup with three tables.
    /// </summary>
    public void Fill(Fill fill)
    {
        currentFill++;

        cupData.AddFill(fill);

        if (currentFill == cupDetail.progressFillTables.Count)
        {
            Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("CUP_DID_FILL"));
        }
    }

    /// <summary>
    /// Creates the add-on sprite at a placeholder order, which the SetZOrder call below replaces
    /// with base + 21 + the add-on's offset. Condiments start bobbing. A particle effect goes under
    /// condimentParticleTransform at a fixed order of -65 and is not tracked, so later SetZOrder
    /// calls leave it where it is.
    /// </summary>
    private void AddOn(AddOnData data)
    {
        Sprite spriteData = AssetLoader.Instance.ObjectForKey<Sprite>(cupAssetData.AddOnKeyForIndex(data.index), typeof(Sprite));
        SpriteRenderer addOnSprite = AddSprite(0, spriteData, "addon " + data.key, Vector3.zero);
        addOns.Add(new AddOnSpritePair(addOnSprite, data.key));

        if (data.type == AddOnType.Condiment)
        {
            StartCoroutine(CondimentFloatRoutine(addOnSprite));
        }

        if (data.particleEffect != null)
        {
            GameObject effect = Instantiate(data.particleEffect);
            effect.transform.SetParent(condimentParticleTransform);
            effect.transform.localPosition = Vector3.zero;
            ParticleSystemRenderer renderer = effect.GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>();
            renderer.sortingOrder = -65;
        }

        cupData.AddAddOn(data);
        SetZOrder(currentZOrder);

        // During a pour, NextQueued sends this notice instead, once the queue runs out.
        if (contentDelegate != null && !isPouring)
        {
            contentDelegate.DidChangeCupContents(cupData, tablePosition);
        }
    }

    /// <summary>
    /// Moves the sprite up and down at 0.03 units per second, between its start height and 0.03
    /// above it, so each leg takes about one second. The loop has no exit of its own and runs until
    /// the coroutine is stopped.
    /// </summary>
    private IEnumerator CondimentFloatRoutine(SpriteRenderer spriter)
    {
        Transform spriteTransform = spriter.transform;
        Vector3 currentPosition = spriter.transform.localPosition;
        float bottomPosition = currentPosition.y;
        float topPosition = currentPosition.y + .03f;
        bool goingUp = true;

        while (true)
        {
            if (goingUp)
            {
                // The assignment inside the constructor call also updates the local copy, which is
                // what the bounds checks below read.
                spriteTransform.localPosition = new Vector3(currentPosition.x, currentPosition.y = currentPosition.y + Time.deltaTime * .03f, currentPosition.z);
            }
            else
            {
                spriteTransform.localPosition = new Vector3(currentPosition.x, currentPosition.y = currentPosition.y - Time.deltaTime * .03f, currentPosition.z);
            }

            if (currentPosition.y <= bottomPosition)
            {
                goingUp = true;
            }
            else if (currentPosition.y >= topPosition)
            {
                goingUp = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Gives the rune this cup as its target and starts it. It then shows the rune's sprite at 0.7
    /// alpha and spawns the detail's particle prefab for that rune index. The particle renderers
    /// are kept in runeEffects so SetZOrder holds them at base - 5, behind the back.
    /// </summary>
    private void CastRune(Rune rune)
    {
        rune.cupTarget = this;
        rune.CastRune();
        RuneData data = rune.RuneData;
        Sprite runeSpriteData = AssetLoader.Instance.ObjectForKey<Sprite>(cupAssetData.RuneKeyForIndex(data.Index), typeof(Sprite));
        runeSprite.sprite = runeSpriteData;
        runeSprite.transform.localScale = Vector3.one;
        runeSprite.transform.localPosition = Vector3.zero;
        runeSprite.color = new Color(runeSprite.color.r, runeSprite.color.g, runeSprite.color.b, .7f);

        GameObject runeEffect = Instantiate(cupDetail.runeParticles[data.Index]);
        runeEffect.transform.SetParent(transform);
        runeEffect.transform.localPosition = Vector3.zero;
        List<ParticleSystem> particleEffects = runeEffect.GetComponent<RuneEffect>().particleSystems;
        foreach (ParticleSystem system in particleEffects)
        {
            runeEffects.Add(system.GetComponent<ParticleSystemRenderer>());
        }

        SetZOrder(currentZOrder);
    }

    /// <summary>
    /// Charges the discard cost without telling the delegate. Clean below does both, and does
    /// neither when no delegate is set.
    /// </summary>
    public void LeaveCleanup()
    {
        Bribedex.Singleton<GameManager>.Instance.Spend(cupData.discardCost);
    }

    public void Clean()
    {
        if (contentDelegate != null)
        {
            contentDelegate.CupIsCleaned(cupDetail, tablePosition);
            Bribedex.Singleton<GameManager>.Instance.Spend(cupData.discardCost);
        }
    }

    public bool IsCleanable()
    {
        return cupData.IsCleanable();
    }

    public int GetFillCount()
    {
        return currentFill;
    }

    /// <summary>
    /// Refuses the drop when drops are off or the cup is inactive. Fill cups are checked first:
    /// with FillCount 3, two poured fills plus one queued cup gives 3 &lt;= 3 and is refused, while
    /// one fill plus one queued is allowed. A Cup without FillData goes on to the add-on and rune
    /// checks, and anything else is refused.
    /// </summary>
    public bool ShouldAllowDrop(Draggable draggable)
    {
        if (!allowDrop)
            return false;

        if (!isActive)
        {
            return false;
        }

        Cup cup = draggable.GetComponent<Cup>();
        if (cup != null && cup.FillData != null)
        {
            if (cupAssetData.FillCount <= cupData.fills.Count + pourables.CupCount)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        AddOn addOn = draggable.GetComponent<AddOn>();
        if (addOn != null)
        {
            return cupData.CanAdd(addOn.AddOnData);
        }

        Rune rune = draggable.GetComponent<Rune>();
        if (rune != null)
        {
            return cupData.CanAdd(rune.RuneData);
        }
        return false;
    }

    /// <summary>
    /// Each kind is checked on its own, so an object that has several of these components is
    /// handled for each of them. Casting a rune stops dragging and asks the delegate to wait, and
    /// DidApplyRune undoes both.
    /// </summary>
    public void DidDrop(Draggable draggable)
    {
        Cup cup = draggable.GetComponent<Cup>();
        if (cup != null)
        {
            EnqueueCup(cup);
        }

        AddOn addOn = draggable.GetComponent<AddOn>();
        if (addOn != null)
        {
            this.AddOn(addOn.AddOnData);
            Destroy(draggable.gameObject);

            Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("SERVING_CUP_START_ADDON_ADD"));
        }

        Rune rune = draggable.GetComponent<Rune>();
        if (rune != null)
        {
            this.CastRune(rune);
            myDraggable.isDraggable = false;
            contentDelegate.CupShouldWait();

            Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("SERVING_CUP_START_RUNE_ADD"));
        }
    }

    public void DidRemove(Draggable draggable)
    {

    }

    /// <summary>
    /// Stops the bounce and holds the cup at 1.1 scale while something is over it; deselecting
    /// starts the bounce again.
    /// </summary>
    void IDropDelegate.OnDropAreaSelect()
    {
        bouncer.StopBounce();
        bouncer.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    void IDropDelegate.OnDropAreaDeselect()
    {
        bouncer.Bounce();
    }


    /// <summary>
    /// A base of 360 draws the cup above the table layers while it is dragged. Random.Range with
    /// ints excludes the upper bound, so any clip index can be picked.
    /// </summary>
    public void DidBeginDrag(Draggable draggable)
    {
        this.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        SetZOrder(360);
        audioSource.clip = selectAudio[(Random.Range(0, selectAudio.Count))] as AudioClip;
        AudioManager.PlaySFX(audioSource);
    }

    /// <summary>
    /// The scale is reset only when the cup was not dropped, but the base always returns to -60,
    /// the same resting value used by LoadCupAssets and EnqueueCup.
    /// </summary>
    public void DidEndDrag(Draggable draggable, bool didDrop)
    {
        if (!didDrop)
        {
            this.transform.localScale = Vector3.one;
        }
        SetZOrder(-60);
    }

    /// <summary>
    /// Shows fill sprite currentFill tinted with the fill's primary color, tints the top with the
    /// secondary color, and resets the shader progress to 0. It stores the matching progress table,
    /// which FillProgress and OnPour need, so it must run before them. Color-blind textures for the
    /// fill value go on the layer's material and the top's material, weighted by the primary
    /// color's luminance.
    /// </summary>
    public void StartPour(Fill fill)
    {
        currentFiller = fills[currentFill];
        currentFiller.gameObject.SetActive(true);
        currentFiller.color = fill.Primary;
        topSprite.color = fill.Secondary;
        currentFillerData = progressFills[currentFill];
        currentFiller.material.SetFloat("_UseDiagonal", 0);
        currentFiller.material.SetFloat("_Progress", 0);
        List<Texture> cbTextures = Bribedex.Singleton<GameManager>.Instance.ColorTexturesForKey(fill.FillValue);
        ColorBlindSettings.AddColorTexturesToMaterial(fills[currentFill].material, cbTextures, new Vector2(.6f, .6f), ColorBlindSettings.PixelLuminance(fill.Primary));
        ColorBlindSettings.AddColorTexturesToMaterial(topSprite.material, cbTextures, new Vector2(.6f, .6f), ColorBlindSettings.PixelLuminance(fill.Primary));
    }

    /// <summary>
    /// Progress is on the same 0 to 1 scale that OnPour ends with. It drives _Progress and places
    /// and scales the top from the stored table.
    /// </summary>
    public void FillProgress(float progress)
    {
        currentFiller.material.SetFloat("_Progress", progress);
        ScaleFillerData data = currentFillerData.DataForPercent(progress);
        topSprite.transform.localPosition = data.position;
        topSprite.transform.localScale = data.scale;
    }

    /// <summary>
    /// Snaps the layer to full and records the fill. This advances currentFill, so the next
    /// StartPour uses the next layer.
    /// </summary>
    public void OnPour(Cup cup)
    {
        ScaleFillerData data = currentFillerData.DataForPercent(1);
        currentFiller.material.SetFloat("_Progress", 1);
        topSprite.transform.localPosition = data.position;
        topSprite.transform.localScale = data.scale;
        this.Fill(cup.FillData);
    }

    /// <summary>
    /// The poured cup stays at the head of pourables during its pour and is removed only here, so
    /// ShouldAllowDrop counts it until now. After the cup is returned, despawned and the delegate's
    /// wait is freed, NextQueued either pours the next cup or ends pouring.
    /// </summary>
    public void DidFinishPour(Cup cup)
    {
        pourables.RemoveTop();

        CupArea.ReturnCup(cup.cupIndex);
        ObjectRecycler.Despawn(cup.gameObject);
        contentDelegate.CupFreeWait();

        NextQueued();
    }

    public void NextQueued()
    {
        if (pourables.CupCount == 0)
        {
            isPouring = false;
            myDraggable.isDraggable = true;

            if (contentDelegate != null)
            {
                contentDelegate.DidChangeCupContents(cupData, tablePosition);
            }
        }
        else
        {
            PourNextCup();
        }
    }

    private FillFillerData currentFillerData;
    private SpriteRenderer currentFiller;

    /// <summary>
    /// Parents the source cup to fillPoint so it pours from the detail's drop point, makes this cup
    /// its target and starts the pour. This cup stays undraggable until NextQueued empties the
    /// queue.
    /// </summary>
    private void PourCup(Cup cup)
    {
        cup.draggable.transform.SetParent(fillPoint);
        cup.draggable.transform.localPosition = Vector3.zero;
        cup.draggable.transform.localScale = Vector3.one;

        cup.targetCup = this;

        cup.Pour();

        isPouring = true;
        myDraggable.isDraggable = false;

        Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("SERVING_CUP_START_FILL_ADD"));
    }

    /// <summary>
    /// Only peeks at the head; DidFinishPour removes it.
    /// </summary>
    public void PourNextCup()
    {
        PourCup(pourables.PeekCup());
    }

    /// <summary>
    /// Each queued cup is set to resting order -60, made undraggable and adds one wait request,
    /// which that cup's CupFreeWait in DidFinishPour balances. A pour starts here only when none is
    /// running; otherwise NextQueued reaches this cup later.
    /// </summary>
    public void EnqueueCup(Cup cup)
    {
        pourables.AddCup(cup);
        cup.endZOrder = -60;
        cup.SetZOrder(cup.endZOrder);
        contentDelegate.CupShouldWait();
        cup.draggable.isDraggable = false;

        if (!isPouring)
        {
            PourNextCup();
        }
    }

    public void OnRune(Rune rune)
    {
        cupData.AddRune(rune.RuneData);
    }

    /// <summary>
    /// Ends the rune state that DidDrop began: the rune is destroyed, the wait is freed and
    /// dragging is allowed again.
    /// </summary>
    public void DidApplyRune(Rune rune)
    {
        Destroy(rune.gameObject);
        contentDelegate.CupFreeWait();
        myDraggable.isDraggable = true;
        if (contentDelegate != null && !isPouring)
        {
            contentDelegate.DidChangeCupContents(cupData, tablePosition);
        }
    }

    /// <summary>
    /// Pairs a renderer with its add-on key, so SetZOrder can look up the add-on's offset and Empty
    /// can destroy the sprite.
    /// </summary>
    public class AddOnSpritePair
    {
        public SpriteRenderer spriter;
        public string key;

        public AddOnSpritePair(SpriteRenderer spriter, string key)
        {
            this.spriter = spriter;
            this.key = key;
        }
    }
}
