/*
 * Runs one grill. SetSnackDetail configures the snack type along with its upgrade-dependent price,
 * restock cost, cooking time and slot count, and each button press fills one free slot with a new
 * Snack. The occupied list tracks drop-point slots by index. A snack records its slot in
 * basePosition, and DidRemove frees that slot when the snack leaves. Creating a snack spends the
 * restock cost and starts the snack's cooking and the matching coal together.
 */
using System.Collections.Generic;
using UnityEngine;
using Bribedex;
using Lanretor.Touch;
using Lanretor.AssetLoader;

/**
 * A grill that makes snacks of the same type.
 */
public class SnackMaker : MonoBehaviour, IDropDelegate, IGenericButtonDelegate
{
    private int index;

    public List<Transform> dropPoints;
    public List<Coal> coals;
    private List<Snack> snacks;
    /// <summary>
    /// One flag per drop point, created in Awake; a flag is true while a snack sits in that slot.
    /// </summary>
    private List<bool> occupied;

    public GameObject snackPrefab;

    public DropArea dropArea;

    private string snackKey;
    private SnackDetail detail;

    public SpriteRenderer snackIcon;

    public float grillBonusSpeed;
    
    public float cookDuration;
    public float price;
    public float restockCost;

    [SerializeField] private GenericButton button;

    public int cookCount = 1;
    public bool canMake = true;

    private ExpenseSpriter expenseSpriter;

    private void Awake()
    {
        dropArea.dropDelegate = this;
        button.buttonDelegate = this;
        snacks = new List<Snack>();
        occupied = new List<bool>();
        for(int i=0; i<dropPoints.Count; i++)
        {
            occupied.Add(false);
        }

        expenseSpriter = GameObject.FindGameObjectWithTag("ExpenseSpriter").GetComponent<ExpenseSpriter>();
    }

    public void SetSnackMakerIndex(int index)
    {
        this.index = index;
    }

    public void SetSnackDetail(SnackDetail detail)
    {
        this.detail = detail;
        snackKey = detail.key;

        Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite>(detail.bundle.iconSprite, typeof(Sprite)) as Sprite;

        snackIcon.sprite = sprite;

        // Each stat uses the player's saved upgrade level for its own key. Price and restock cost
        // share the price level.
        int priceLevel = PlayerSaveData.Instance.LevelForKey(detail.priceUpgradeKey);
        price = detail.GetPriceForLevel(priceLevel);
        restockCost = detail.GetRestockPriceForLevel(priceLevel);

        int cookingTimeLevel = PlayerSaveData.Instance.LevelForKey(detail.cookingTimeKey);
        cookDuration = detail.GetCookingTimeForLevel(cookingTimeLevel);

        int countLevel = PlayerSaveData.Instance.LevelForKey(detail.countUpgradeKey);
        cookCount = detail.GetCookingCountForLevel(countLevel);

        snackIcon.sortingOrder = 61;
    }

    private void GenerateSnacks()
    {
        // The cooking time is shortened by the grill bonus. For example, 5 s with a 1 s bonus
        // gives 4 s for both the snack and its coal.
        float duration = cookDuration - grillBonusSpeed;
        // Scans only the first cookCount slots, so cookCount must not exceed the number of drop
        // points or coals. The break means one press fills at most the first free slot.
        for (int i=0; i<cookCount; i++)
        {
            if (!occupied[i])
            {
                Singleton<GameManager>.Instance.Spend(restockCost);
                // Shows the cost as a negative label 0.3 units below the button.
                expenseSpriter.MakeExpense("-"+restockCost, button.transform.position + new Vector3(0f, -0.3f, 0f));

                GameObject obj = GameObject.Instantiate(snackPrefab, dropPoints[i].position, Quaternion.identity);
                obj.transform.SetParent(dropPoints[i]);
                obj.transform.localScale = Vector3.one;

                occupied[i] = true;

                Draggable draggable = obj.GetComponent<Draggable>();
                // The snack starts locked; its cooking routine makes it draggable when done.
                draggable.isDraggable = false;
                dropArea.AddDraggable(draggable);

                Snack snack = obj.GetComponent<Snack>();
                snack.basePosition = i;
                snack.snackKey = snackKey;
                snack.snackMaker = this;
                snack.GenerateSnackData(detail, snackKey, price, detail.GetPatienceRefill());
                snacks.Add(snack);

                Sprite uncooked = AssetLoader.Instance.ObjectForKey<Sprite>(detail.bundle.uncookedSprite, typeof(Sprite)) as Sprite;
                Sprite cooked = AssetLoader.Instance.ObjectForKey<Sprite>(detail.bundle.cookedSprite, typeof(Sprite)) as Sprite;
                snack.SetSprites(uncooked, cooked);

                snack.Cook(duration);

                // Grills with a higher index sort lower: index 0 gives base order 90, and index 2
                // gives 70.
                snack.SetBaseZOrder(90 + ((-(index))*10));

                coals[i].StartCooking(duration);
                break;
            }
        }
    }

    public bool AllowsDrops()
    {
        return false;
    }

    public bool ShouldAllowDrop(Draggable draggable)
    {
        if (canMake)
        {
            return true;
        }
        return false;
    }

    public void DidDrop(Draggable draggable)
    {

    }

    public void DidRemove(Draggable draggable)
    {
        Snack snack = draggable.GetComponent<Snack>();
        // Frees the slot the snack was spawned into, so the next press can reuse it.
        occupied[snack.basePosition] = false;
        snacks.Remove(snack);
    }

    void IDropDelegate.OnDropAreaSelect()
    {
    }

    void IDropDelegate.OnDropAreaDeselect()
    {
    }

    public void DidPressButton(GenericButton button)
    {
        if (!canMake)
        {
            return;
        }

        GenerateSnacks();

        // The tutorial event fires after any allowed press, even when every slot was full and
        // nothing was made.
        Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_ADD_"+snackKey));
    }

    public void OnHighlightButton(GenericButton button)
    {
        snackIcon.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    public void OnUnhighlightButton(GenericButton button)
    {
        snackIcon.transform.localScale = Vector3.one;
    }
}
