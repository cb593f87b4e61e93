/*
 * Runs a dispenser that pours one portion of its fill into each cup dropped on it, keeps a count
 * of the portions it has left, and refills its stock after it runs out. SetDispenserParams sets
 * the stock, colours and timings. SetDispenserDetail loads the sprites, which arrive later through
 * the loader callbacks. ShouldAllowDrop and DidDrop decide whether a cup is accepted and then
 * start the Fill coroutine. Fill takes one portion, animates the stream for fillRate seconds,
 * gives the cup a copy of the fill and then tries to drop the cup on onFillTarget. A non-null
 * refillRoutine blocks drops and zeroes UsedFills, and isFilling blocks refills started by a
 * button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Bribedex;
using Lanretor.Touch;
using Lanretor.AssetLoader;

/// <summary>
/// Awake sets this object as the refiller's refillable and as the button's delegate, so refill
/// requests from either one come back to DidPressRefill or DidPressButton.
/// </summary>
public class Dispenser : DraggableContainer, IGenericButtonDelegate, IRefillable {
    [SerializeField]
    private SpriteRenderer fillRenderer;

    [SerializeField]
    private SpriteRenderer fillTopRenderer;

    [SerializeField]
    private SpriteMask spriteMask;

    [SerializeField]
    private Refiller refiller;

	/// <summary>
	/// Bit key of this dispenser's fill. ShouldAllowDrop ORs it into a cup's FillValue to build the
	/// combined fill.
	/// </summary>
	private short fillKey = 0;
    private Fill fill;
    private DispenserParameters parameter;
	/// <summary>
	/// Selects the tap sprite pair in LoadTapAsset and is reported to GameManager after each fill.
	/// </summary>
	public int posIndex = 0;

    private Draggable currentItem;
    private Coroutine fillRoutine;
    private Coroutine refillRoutine;

    private DispenserDetail detail;

	/// <summary>
	/// Portions left, kept between 0 and maxFill. Fill takes one at its start, and only a refill
	/// raises it again.
	/// </summary>
	[SerializeField]
    private int currentAmount;

    /// <summary>
    /// Level last drawn, so UpdateFillGraphic swaps sprites only when the level changes.
    /// </summary>
    private FillLevel fillLevel;
    private bool isFilling = false;

    //our drop area component
    private DropArea onFillTarget;
    /// <summary>
    /// When false, ShouldAllowDrop turns away every cup.
    /// </summary>
    private bool isActive = true;

    [SerializeField]
    private JellyBouncer bouncer;
    private Sprite tapUp;
    private Sprite tapDown;

    [SerializeField]
    private GameObject fillPosition;

    [SerializeField]
    private SpriteRenderer frontSprite;
    [SerializeField]
    private SpriteRenderer backSprite;
    [SerializeField]
    private SpriteRenderer tapSprite;
    [SerializeField]
    private MeshRenderer fillerSprite;
    [SerializeField]
    private ParticleSystem bubblesParticle;

    [SerializeField]
    private Texture waterBubbles;


    private float price;
    private float fillRate;
    private int maxFill;
    private float restockRate;

    private float patienceRefill;
    private float discardCost;

    /// <summary>
    /// Maps FillLevel to a fill sprite. Empty has no entry, so an empty dispenser draws no fill
    /// sprite.
    /// </summary>
    private Hashtable spriteTable;
    private Hashtable spriteTopTable;

    public GenericButton button;

    private ExpenseSpriter expenseSpriter;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioSource audioSourceExtra;
    [SerializeField]
    private AudioClip fillAudio;
    [SerializeField]
    private AudioClip cupFinishAudio;
    [SerializeField]
    private AudioClip emptyAudio;
    [SerializeField]
    private AudioClip refillStartAudio;
    [SerializeField]
    private AudioClip refillDuringAudio;
    [SerializeField]
    private AudioClip refillFinishAudio;


	/// <summary>
	/// The sorting orders stack back 320, fill 321, top 322, bubbles 323, front 324, tap 326 and
	/// refiller 327. Cups are set to 320 when dropped and to 340 once filled.
	/// </summary>
	public override void Awake() {
		base.Awake();
        
        refiller.refillable = this;
        button.buttonDelegate = this;

        backSprite.sortingOrder = 320;
        fillRenderer.sortingOrder = 321;
        fillTopRenderer.sortingOrder = 322;
        frontSprite.sortingOrder = 324;
        fillPosition.GetComponent<MeshRenderer>().sortingOrder = 321;
        tapSprite.sortingOrder = 326;
        refiller.sortOrder = 327;

        ParticleSystemRenderer particleRenderer = bubblesParticle.GetComponent<ParticleSystemRenderer>();
        particleRenderer.sortingOrder = 323;
        
        expenseSpriter = GameObject.FindGameObjectWithTag("ExpenseSpriter").GetComponent<ExpenseSpriter>();

        // The stream mesh starts at full progress and stays hidden until Fill shows it.
        fillPosition.GetComponent<MeshRenderer>().material.SetFloat("_TopProgress", 1);
        fillPosition.GetComponent<MeshRenderer>().material.SetFloat("_BottomProgress", 1);
        fillPosition.GetComponent<MeshRenderer>().enabled = false;

        // Each renderer gets its own copy of its material, so the colours and textures set later
        // change only this dispenser.
        fillRenderer.material = Instantiate(fillRenderer.material) as Material;
        fillTopRenderer.material = Instantiate(fillTopRenderer.material) as Material;
    }

	// Use this for initialization
	private void Start() {

	}
    
	/// <summary>
	/// Counts portions used since the stock was last full, for example maxFill 10 and currentAmount
	/// 7 gives 3. While a refill runs it returns 0.
	/// </summary>
	public int UsedFills() {
        if (refillRoutine != null) {
            return 0;
        }
        return maxFill - currentAmount;
	}

	/// <summary>
	/// Only runs when given a different parameters object, so passing the same reference again
	/// keeps the current stock rather than resetting it to full.
	/// </summary>
	public void SetDispenserParams(DispenserParameters parameter) {
        if (this.parameter != parameter) {
            this.parameter = parameter;
            fillKey = parameter.fillKey;
            price = parameter.price;
			maxFill = parameter.capacity;
			fillRate = parameter.fillRate;
            restockRate = parameter.restockRate;
            patienceRefill = parameter.patienceRefill;
            discardCost = parameter.discardCost;

            fillPosition.transform.localPosition = parameter.particlePosition;

            currentAmount = maxFill;
			// Setting Empty means the next UpdateFillGraphic most likely sees a change and assigns
			// sprites.
			fillLevel = FillLevel.Empty;

			fill = GameManager.Instance.FillForKey(fillKey);
			fillRenderer.color = fill.Primary;
			fillTopRenderer.color = fill.Secondary;
			fillPosition.GetComponent<MeshRenderer>().material.color = fill.Primary;

            bubblesParticle.startColor = parameter.bubbleColor;

			isFilling = false;

			// The same colour-blind textures go on all three materials, and the stream material
			// gets its own offset.
			List<Texture> cbTextures = GameManager.Instance.ColorTexturesForKey(fill.FillValue);
            ColorBlindSettings.AddColorTexturesToMaterial(fillTopRenderer.material, cbTextures, new Vector2(1, 1), ColorBlindSettings.PixelLuminance(fill.Primary));
            ColorBlindSettings.AddColorTexturesToMaterial(fillRenderer.material, cbTextures, new Vector2(1, 1), ColorBlindSettings.PixelLuminance(fill.Primary));
            ColorBlindSettings.AddColorTexturesToMaterial(fillerSprite.material, cbTextures, new Vector2(-0.1f, 0.5f), ColorBlindSettings.PixelLuminance(fill.Primary));
		}
    }

    /// <summary>
    /// Starts a refill that costs nothing up to minimumFill, and only when the stock is below it
    /// and no refill is running.
    /// </summary>
    public void SetMinimumFill(int minimumFill) {
        if (minimumFill > currentAmount && refillRoutine == null) {
            refillRoutine = StartCoroutine(RefillToAmount(minimumFill, false));
        }
    }
    /// <summary>
    /// Clamps the remaining stock, for example maxFill 10 and usedFill 12 gives 0, and usedFill -3
    /// gives 10. It does not redraw the graphic.
    /// </summary>
    public void SetUsedFill(int usedFill) {
        currentAmount = Mathf.Clamp(maxFill - usedFill, 0, maxFill);
    }

	public void SetIsActive(bool enabled) {
        isActive = enabled;
        button.isActive = enabled;
	}

    void LoadTapAsset(string bundlename) {
        // Uses the tap sprite pair at posIndex and shows the raised sprite first.
        TapAssetPair tap = detail.tapAssets.pairs[posIndex];
        tapUp = AssetLoader.Instance.ObjectForKey<Sprite>(tap.upSprite, typeof(Sprite)) as Sprite;
        tapDown = AssetLoader.Instance.ObjectForKey<Sprite>(tap.downSprite, typeof(Sprite)) as Sprite;
        tapSprite.sprite = tapUp;
    }

    /// <summary>
    /// Runs as the loader callback. The front sprite and the full top sprite are optional, and
    /// every other asset is read without a check.
    /// </summary>
    void LoadDispenserAssets(string bundlename) {
        if (detail.dispenserAssets.frontSprite != null) {
            frontSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.frontSprite, typeof(Sprite)) as Sprite;
        }
        backSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.backSprite, typeof(Sprite)) as Sprite;

        spriteTable.Add(FillLevel.Full, AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.fullSprite, typeof(Sprite)) as Sprite);
        spriteTable.Add(FillLevel.Half, AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.halfSprite, typeof(Sprite)) as Sprite);
        spriteTable.Add(FillLevel.NearEmpty, AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.nearEmptySprite, typeof(Sprite)) as Sprite);

        if (detail.dispenserAssets.fullSpriteTop != null) {
            spriteTopTable.Add(FillLevel.Full, AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.fullSpriteTop, typeof(Sprite)) as Sprite);
        }
        spriteTopTable.Add(FillLevel.Half, AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.halfSpriteTop, typeof(Sprite)) as Sprite);
        spriteTopTable.Add(FillLevel.NearEmpty, AssetLoader.Instance.ObjectForKey<Sprite>(detail.dispenserAssets.nearEmptySpriteTop, typeof(Sprite)) as Sprite);

        ParticleAssetPlacer placer = GetComponent<ParticleAssetPlacer>();
        if (placer) {
            placer.ReplaceAssets(null);
        }

        // Draws the level for the current stock and shows the refiller if the stock is already 0,
        // without the empty sound.
        UpdateFillGraphic();
        CheckIfEmpty(false);
    }

    /// <summary>
    /// Creates fresh tables on each call, because Hashtable.Add throws on a duplicate key. The two
    /// bundles load independently, and each one has its own callback.
    /// </summary>
    public void SetDispenserDetail(DispenserDetail detail) {
        spriteTable = new Hashtable();
        spriteTopTable = new Hashtable();
        this.detail = detail;
        refiller.Initialize();

        AssetLoader.Instance.LoadAssetBundle(detail.dispenserAssets.assetBundleName, LoadDispenserAssets);
        AssetLoader.Instance.LoadAssetBundle(detail.tapAssets.assetBundleName, LoadTapAsset);
    }

	//used by main game mechanism from DragManager.  We set the onFillTarget to be the cup the
	//user is dragging.  This is called by the singleton DragManager onTouchDown
	public void SetDropTarget(DropArea area) {
		onFillTarget = area;
	}

    /// <summary>
    /// A cup gets a fill when it has no fill yet or when its FillValue lacks some bit of this fill.
    /// For example, cup 0b0011 and fill 0b0100 gives an AND of 0, which differs from 0b0100, so the
    /// cup is filled. The z-order below is set whether or not filling starts.
    /// </summary>
    public override void DidDrop(Draggable draggable) {
        base.DidDrop(draggable);
        
        //start our Fill coroutine to iterate and "fill" up the cup
        Cup cup = draggable.GetComponent<Cup>();

        bool canDispense = false;
        if (cup.FillData != null) {
            if ((short)(cup.FillData.FillValue & fill.FillValue) != fill.FillValue) {
                canDispense = true;
            }
        }
        else {
            canDispense = true;
        }

        if (canDispense) {
			currentItem = draggable;
			currentItem.isDraggable = false;
			fillRoutine = StartCoroutine(Fill());
			EventManager.Instance.TriggerEvent(new TutorialConditionEvent("CUP_START_FILL"));
		}

		cup.endZOrder = 320;
		cup.SetZOrder(cup.endZOrder);
    }

    /// <summary>
    /// Turns a cup away when the stock is empty, a refill is running, the dispenser is inactive,
    /// the object is not a cup or the cup already holds this key. Otherwise an empty cup is passed
    /// to the base check, and so is a cup with complexity below 3 whose combined value, for example
    /// 0x1 | 0x4 = 0x5, appears in GetAvailableFills.
    /// </summary>
    public override bool ShouldAllowDrop(Lanretor.Touch.Draggable draggable) {
        // Check amount. If 0, go away.
        if (currentAmount <= 0 || refillRoutine != null || !isActive) {
            return false;
        }

        Cup cup = draggable.GetComponent<Cup>();
        if (cup == null) {
            return false;
        }

        if (cup.ContainsFillKey(fillKey)) {
            return false;
        }

        if (cup.FillData == null || cup.FillData.GetComplexity() < 3) {
            if (cup.FillData != null) {
                short fillValue = (short)(cup.FillData.FillValue | fillKey);
                if (GameManager.Instance.GetAvailableFills().Contains(fillValue)) {
                    return base.ShouldAllowDrop(draggable);
                }
            }
            else {
                return base.ShouldAllowDrop(draggable);
            }
        }
        
        return false;
    }

    public override void OnDropAreaSelect() {
        bouncer.StopBounce();
        // Stops the idle bounce and holds the dispenser enlarged while a cup hovers over it.
        bouncer.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    public override void OnDropAreaDeselect() {
        bouncer.Bounce();
    }

    //refreshes the graphic
    private void UpdateFillGraphic() {
        // Bands the stock as above 0.7 Full, above 0.4 Half, above 0 NearEmpty, and Empty
        // otherwise. With maxFill 10, 8 is Full, 7 is Half because 0.7 is not above 0.7, and 3 is
        // NearEmpty.
        float fillPercent = ((float)currentAmount / (float)maxFill);
        FillLevel newLevel;
        if (fillPercent > 0.7f) {
            newLevel = FillLevel.Full;
        }
        else if (fillPercent > 0.4) {
            newLevel = FillLevel.Half;
        }
        else if (fillPercent > 0) {
            newLevel = FillLevel.NearEmpty;
        }
        else {
            newLevel = FillLevel.Empty;
        }

        // The null check forces sprites to be assigned on the first draw, even when the level has
        // not changed.
        if (newLevel != fillLevel || fillRenderer.sprite == null) {
            fillLevel = newLevel;
            Sprite sprite = null;
            if (spriteTable.ContainsKey(fillLevel)) {
                sprite = (Sprite)spriteTable[fillLevel];
            }
            fillRenderer.sprite = sprite;
            spriteMask.sprite = sprite;

            // If the top table has no sprite for the level, the main fill sprite stays in the
            // variable and the top renderer draws that instead.
            if (spriteTopTable.ContainsKey(fillLevel)) {
                sprite = (Sprite)spriteTopTable[fillLevel];
            }
            fillTopRenderer.sprite = sprite;
        }
    }

    //our fill enumerator that iterates and calculates our current amount
    IEnumerator RefillToAmount(int targetAmount, bool shouldSpend = true) {
        refiller.OnRefill();

        audioSource.clip = refillStartAudio;
        AudioManager.PlaySFX(audioSource);

        if (shouldSpend) {
            expenseSpriter.MakeExpense("-" + parameter.refillCost, this.transform.position + new Vector3(0.0f, 0.3f, 0.0f));
            GameManager.Instance.Spend(parameter.refillCost);
        }
        int bounceCount = 5;
        // With restockRate 2 this gives 0.4 per bounce and a bounceRate of 5.
        float timePerBounce = restockRate / bounceCount;

        float bounceRate = (1f / timePerBounce) * 2;
        float bounceMult = 1f / bounceCount;
        
        for (int i = 0; i < bounceCount; i++) {

            yield return bouncer.MiniBounce(0.05f, bounceRate);
            audioSource.clip = refillDuringAudio;
            AudioManager.PlaySFX(audioSource);

            int currentBounceValue = (int)(bounceMult * (i+1) * maxFill);
            if (currentBounceValue < targetAmount) {
                currentAmount = currentBounceValue;
                UpdateFillGraphic();
            }
            else {
                break;
            }
        }
            
        currentAmount = targetAmount;
        UpdateFillGraphic();
        refiller.Full();
        // Clearing the handle lets cups drop and refill presses start a refill again.
        refillRoutine = null;

        audioSource.clip = refillFinishAudio;
        AudioManager.PlaySFX(audioSource);
    }

    /// <summary>
    /// Moves a shader float from start to end over duration seconds, and the final set puts the end
    /// value in place exactly even when a frame overshoots.
    /// </summary>
    IEnumerator ProgressAnimation(string name, float startProgress, float endProgress, float duration) {
        MeshRenderer meshR = fillPosition.GetComponent<MeshRenderer>();
        meshR.material.SetFloat(name, startProgress);

        float inval = 0;
        while (inval < duration) {
            meshR.material.SetFloat(name, Mathf.Lerp(startProgress, endProgress, inval / duration));
            inval += Time.deltaTime;
            yield return null;
        }

        meshR.material.SetFloat(name, endProgress);
    }

    //the heart of our filling mechanism, we need to invoke the start fill method on the cup (starts the cup filling sounds)
    //and then invoke a fill end method on cup(ends the sounds)
    IEnumerator Fill() {
        isFilling = true;

        Cup cup = currentItem.GetComponent<Cup>();

        Fill newFill = fill.Copy();
        newFill.patienceRefill = this.patienceRefill;
        newFill.fillPrice = this.price;
        newFill.discardCost = discardCost;

        cup.StartFill(newFill, fillRate);

        tapSprite.sprite = tapDown;
        
        currentAmount--;

        // AUDIO
        audioSource.clip = fillAudio;
        AudioManager.PlaySFX(audioSource);

        fillPosition.GetComponent<MeshRenderer>().enabled = true;
        fillPosition.GetComponent<MeshRenderer>().material.SetFloat("_TopProgress", 1);
        fillPosition.GetComponent<MeshRenderer>().material.SetFloat("_BottomProgress", 1);

        // Opens the stream by running the bottom edge from 1 to 0 over 0.2 seconds.
        StartCoroutine(ProgressAnimation("_BottomProgress", 1, 0, 0.2f));

        cup.SetFillProgress(0);

        float currentTime = 0;
        bool hasTriggeredClose = false;
        while (currentTime < fillRate) {
            currentTime += Time.deltaTime;
            float prog = currentTime / fillRate;
            cup.SetFillProgress(prog);
            
            if (!hasTriggeredClose) {
                // Starts closing the stream 0.2 seconds before the end. When fillRate is 0.2 or
                // less this happens on the first frame, and when fillRate is 0 the loop is skipped
                // and the check after it closes the stream.
                if (currentTime > fillRate - 0.2f) {
                    hasTriggeredClose = true;
                    StartCoroutine(ProgressAnimation("_TopProgress", 1, 0, 0.2f));
                }
            }
            yield return null;
        }
        cup.SetFillProgress(1);
        if (!hasTriggeredClose) {
            hasTriggeredClose = true;
            StartCoroutine(ProgressAnimation("_TopProgress", 1, 0, 0.2f));
        }

        fillPosition.GetComponent<MeshRenderer>().enabled = false;

        cup.endZOrder = 340;
        cup.SetZOrder(cup.endZOrder);

        tapSprite.sprite = tapUp;

        cup.Fill(newFill);

        // Dragging is turned back on and the handle cleared before the drop attempt, so the cup
        // can move on to onFillTarget.
        currentItem.isDraggable = true;
        fillRoutine = null;

		//we try to call the Drop MVC call to send our monster
        currentItem.AttemptDropOnArea(onFillTarget);
        cup.OnFillEnd();

        UpdateFillGraphic();
        // Passing true plays the empty sound only when this pour used the last portion.
        CheckIfEmpty(true);

        GameManager.Instance.DispenserWasUsed(this.posIndex);

        EventManager.Instance.TriggerEvent(new TutorialConditionEvent("CUP_END_FILL"));
        isFilling = false;

        audioSource.clip = cupFinishAudio;
        AudioManager.PlaySFX(audioSource);
	}

    /// <summary>
    /// Subtracts 0.5 from each RGB channel and leaves alpha alone, so white becomes (0.5, 0.5, 0.5,
    /// 1).
    /// </summary>
    public void DidEmpty() {
        Color darkenColor = new Color(0.5f, 0.5f, 0.5f, 0);
        frontSprite.color = Color.white - darkenColor;
        backSprite.color = Color.white - darkenColor;
        tapSprite.color = Color.white - darkenColor;
        fillRenderer.color = fill.Primary - darkenColor;
        fillTopRenderer.color = fill.Secondary - darkenColor;
    }
    /// <summary>
    /// Restores the colours that DidEmpty darkened.
    /// </summary>
    public void DidFull() {
        frontSprite.color = Color.white;
        backSprite.color = Color.white;
        tapSprite.color = Color.white;
		fillRenderer.color = fill.Primary;
		fillTopRenderer.color = fill.Secondary;
    }

    /// <summary>
    /// Starts a paid refill to full only when the stock is exactly 0 and no refill or pour is
    /// running.
    /// </summary>
    public void DidPressRefill() {
        if (currentAmount == 0 && refillRoutine == null && !isFilling) {
            refillRoutine = StartCoroutine(RefillToAmount(maxFill));
        }
    }

    /// <summary>
    /// Shows the refiller whenever the stock is 0, and plays the empty sound only after a pour.
    /// </summary>
    void CheckIfEmpty(bool justEmptied) {
        if (currentAmount == 0) {
            if (justEmptied) {
                audioSourceExtra.clip = emptyAudio;
                AudioManager.PlaySFX(audioSourceExtra);
            }
            refiller.Empty();
        }
    }

    /// <summary>
    /// Does the same as DidPressRefill, a paid refill to full under the same conditions.
    /// </summary>
    public void DidPressButton(GenericButton button) {
        if (currentAmount == 0 && refillRoutine == null) {
            if (!isFilling) {
                refillRoutine = StartCoroutine(RefillToAmount(maxFill, true));
            }
        }
    }

    /// <summary>
    /// A highlight change on the button has no effect here.
    /// </summary>
    public void OnHighlightButton(GenericButton button) { }
    public void OnUnhighlightButton(GenericButton button) { }
}
