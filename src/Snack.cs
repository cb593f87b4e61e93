/*
 * A grill snack that cooks on a timer, then accepts dragged add-ons and can itself be dragged
 * away. SnackMaker instantiates it, fills in its data and sprites, and starts Cook. Until the
 * cooking coroutine finishes, the snack is neither draggable nor accepted as a drop target.
 * Dropped add-ons become child sprites and entries in snackData. Every sort-order change runs
 * through SetZOrder, so the base sprite, particles and add-ons stay layered together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Touch;
using Bribedex;
using Lanretor.AssetLoader;

[RequireComponent(typeof(Draggable))]
public class Snack : MonoBehaviour, IDraggable, IDropDelegate
{
    public int basePosition;
    public bool isCooked;

    public ISnackGoblinDelegate snackGoblinDelegate;

    [SerializeField] DropArea dropArea;
    [SerializeField] JellyBouncer bouncer;
    [SerializeField] SpriteRenderer asset;
    [SerializeField] ParticleSystem smokeParticle;
    [SerializeField] ParticleSystem sparkParticle;

    public SnackData snackData;

    Sprite cooked, uncooked;

    public string snackKey;
    public float price;

    public SnackDetailAssetData snackAssetData;

    public SnackMaker snackMaker;

    private int baseZOrder;

    Coroutine cookingRoutine;

    private Draggable draggable;

    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip cookClip;
    [SerializeField] AudioClip doneClip;
    [SerializeField] AudioClip selectClip;

    /// <summary>
    /// Child sprites created for add-ons, each paired with its add-on key so SetZOrder can look up
    /// that add-on's offset.
    /// </summary>
    private List<AddOnSpritePair> addOns;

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

    private void Awake()
    {
        // Registers this object as the handler for both its own drag and its drop area. addOns
        // must exist before SetZOrder runs, since SetZOrder loops over it.
        draggable = GetComponent<Draggable>();
        draggable.dragDelegate = this;
        dropArea.dropDelegate = this;
        addOns = new List<AddOnSpritePair>();
    }

    public void GenerateSnackData(SnackDetail detail, string key, float price, float patience)
    {
        snackData = new SnackData(key, price, patience);
        snackAssetData = detail.assetsLocation;
    }

    public void SetSprites(Sprite uncooked, Sprite cooked)
    {
        this.cooked = cooked;
        this.uncooked = uncooked;

		ParticleAssetPlacer placer = GetComponent<ParticleAssetPlacer>();
		if (placer)
		{
			placer.ReplaceAssets(null);
		}
    }

    void SetCooked(bool isCooked)
    {
        if (isCooked)
            asset.sprite = cooked;
        else
            asset.sprite = uncooked;
    }

    /// <summary>
    /// Calls made while a cooking coroutine is running are ignored. The routine clears
    /// cookingRoutine when it ends, so a later call can cook again.
    /// </summary>
    public void Cook(float duration)
    {
        if (cookingRoutine == null)
        {
            cookingRoutine = StartCoroutine(CookingRoutine(duration));
        }
    }

    public void SetBaseZOrder(int zOrder)
    {
        baseZOrder = zOrder;
        SetZOrder(baseZOrder);
    }

    /// <summary>
    /// Particles draw 3 above the base sprite, and each add-on draws at zOrder plus its key's
    /// offset from GameManager. With base 90 and an offset of 2, an add-on sorts at 92.
    /// </summary>
    public void SetZOrder(int zOrder)
    {
        asset.sortingOrder = zOrder;

        ParticleSystemRenderer smokeRender = smokeParticle.gameObject.GetComponent<ParticleSystemRenderer>();
        smokeRender.sortingOrder = zOrder + 3;

        ParticleSystemRenderer sparkRenderer = sparkParticle.gameObject.GetComponent<ParticleSystemRenderer>();
        sparkRenderer.sortingOrder = zOrder + 3;

        for (int i=0; i<addOns.Count; i++)
        {
            AddOnSpritePair pair = addOns[i];
            int addOnZOrder = Singleton<GameManager>.Instance.GetAddOnZOrder(pair.key);
            pair.spriter.sortingOrder = zOrder + addOnZOrder;
        }
    }

    IEnumerator CookingRoutine(float duration)
    {
        isCooked = false;
        SetCooked(isCooked);
        draggable.isDraggable = isCooked;

        audioSource.clip = cookClip;
        AudioManager.PlaySFX(audioSource);

        sparkParticle.Play();

        // For the whole duration the snack stays uncooked and locked in place with sparks playing;
        // only afterwards does it become draggable.
        yield return new WaitForSeconds(duration);

        sparkParticle.Stop();

        smokeParticle.Play();

        isCooked = true;
        SetCooked(isCooked);
        draggable.isDraggable = isCooked;

        // Cleared here so a later Cook call starts a new routine instead of being ignored.
        cookingRoutine = null;

        Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_COOK_"+snackKey));

        audioSource.clip = doneClip;
        AudioManager.PlaySFX(audioSource);
    }

    void AddOn(AddOnData data)
    {
        string key = snackAssetData.AddOnKeyForIndex(data.index);
        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(key, typeof(Sprite)) as Sprite;
        // Sorting level 0 is only temporary. The SetZOrder call at the end replaces it with the
        // base order plus this add-on's offset.
        SpriteRenderer addOnSprite = AddSprite(0, sprite, "addon "+data.key, Vector3.zero);

        addOns.Add(new AddOnSpritePair(addOnSprite, data.key));

        snackData.AddAddOn(data);

        SetZOrder(baseZOrder);
    }

    SpriteRenderer AddSprite(int level, Sprite sprite, string spriteName, Vector3 localPos)
    {
        GameObject obj = new GameObject(spriteName, new Type[] { typeof(SpriteRenderer) });
        obj.transform.SetParent(gameObject.transform);
        obj.transform.localPosition = localPos;
        obj.transform.localScale = Vector3.one;

        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingOrder = level;

        return spriteRenderer;
    }

    public bool IsCleanable()
    {
        return snackData.IsCleanable();
    }

    public void Clean()
    {
    }

    /// <summary>
    /// Tells the maker to free this snack's grill slot before the object is destroyed.
    /// </summary>
    public void SnackIsStolen()
    {
        snackMaker.DidRemove(draggable);
        Destroy(gameObject);
    }

    private bool isDragged;

    public bool IsSnackBeingDragged()
    {
        return isDragged;
    }

    #region IDragDelegate
    public void DidBeginDrag(Draggable draggable)
    {
        isDragged = true;

        if (snackGoblinDelegate != null)
        {
            snackGoblinDelegate.SnackIsDragged();
        }

        // Lifts the snack and its add-ons to order 360 while dragged; DidEndDrag restores
        // baseZOrder and the normal scale.
        SetZOrder(360);
        Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("SNACK_BEGIN_DRAG"));

        transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        audioSource.clip = selectClip;
        AudioManager.PlaySFX(audioSource);
    }

    public void DidEndDrag(Draggable draggable, bool didDrop)
    {
        isDragged = false;

        SetZOrder(baseZOrder);
        transform.localScale = Vector3.one;
        if (didDrop)
        {
            Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("SNACK_SUCCESS_DROP"));
        }
        else
        {
            Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("SNACK_FAIL_DROP"));
        }
    }

    /// <summary>
    /// Only a cooked snack accepts drops, and only from objects carrying an AddOn component whose
    /// data snackData.CanAdd approves. Anything else is refused.
    /// </summary>
    public bool ShouldAllowDrop(Draggable draggable)
    {
        if (!isCooked)
        {
            return false;
        }

        AddOn addOn = draggable.GetComponent<AddOn>();
        if (addOn != null)
        {
            return snackData.CanAdd(addOn.AddOnData);
        }
        return false;
    }

    public void DidDrop(Draggable draggable)
    {
        AddOn addOn = draggable.GetComponent<AddOn>();
        if (addOn != null)
        {
            // Merges the dropped add-on into this snack, then destroys the dragged object, since
            // its data now lives here.
            AddOn(addOn.AddOnData);

            Destroy(draggable.gameObject);
        }
    }

    public void DidRemove(Draggable draggable)
    {
    }
    #endregion



    #region IDropAreaDelegate
    /// <summary>
    /// While something hovers over the drop area, the bounce stops and the snack holds at 1.1
    /// scale. Leaving the area restarts the bounce.
    /// </summary>
    public void OnDropAreaSelect()
    {
        bouncer.StopBounce();
        bouncer.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    public void OnDropAreaDeselect()
    {
        bouncer.Bounce();
    }
    #endregion

}
