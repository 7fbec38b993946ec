/*
 * The base tile for the skin selection grid. Awake loads the sprite, name and ad time limit from
 * the store entry at skinIndex and hooks the select button to a static event that SkinCollection
 * handles. Opened keeps the unlock state in PlayerPrefs under a key built from the store entry's
 * name. Subclasses override SelectItem, DeselectItem and OpenItem to add their own controls on top
 * of these visuals.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    public SkinType skinType;

    public TextMeshProUGUI itemName;
    public Image itemBackImage;
    public Sprite itemBackSprite, itemBackHoverSprite;

    public Button selectButton;
    public Image itemImage;
    [HideInInspector]
    public double timeLimit;

    public GameObject selectedPanel;

    public int itemIndex;
    public int skinIndex;

    public bool isNew;
    public bool showFirstScreen;

    public GameObject newBanner;

    public delegate void SkinItemAction(int itemIndex, int skinIndex);
    /// <summary>
    /// Static, so one handler receives selections from every tile. The handler gets the tile's grid
    /// position and its store entry index.
    /// </summary>
    public static event SkinItemAction OnSkinItemSelected;

    public void FireItemSelectEvent()
    {
        if (OnSkinItemSelected != null)
            OnSkinItemSelected(itemIndex, skinIndex);
    }

    protected string openedTag
    {
        get
        {
            // The key comes from the store entry name, so entries with the same name share one
            // unlock flag.
            return string.Format("Skin_{0}", GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].name);
        }
    }
    public bool Opened
    {
        get
        {
            return PlayerPrefs.GetInt(openedTag, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(openedTag, value ? 1 : 0);
        }
    }
    /// <summary>
    /// True when this tile's itemIndex equals the index stored in GameManager.
    /// </summary>
    public bool selected
    {
        get
        {
            return GameManager.Instance.SelectedItemIndex == itemIndex;
        }
    }

    protected virtual void Awake()
    {
        itemImage.sprite = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].fidgetLevels[0];
        itemName.text = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].name;

        timeLimit = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].WatchAgainTimeLimit;

        selectButton.onClick.AddListener(FireItemSelectEvent);

        // Each tile's rotate animation starts at a random normalized time and runs at a random
        // speed between 0.5 and 1.2.
        itemImage.GetComponent<Animator>().Play("rotate", 0, Random.value);
        itemImage.GetComponent<Animator>().SetFloat("speed", Random.Range(0.5f, 1.2f));

        // The new banner appears only while Utils.SkinMenuCheck is 0.
        if (isNew && Utils.SkinMenuCheck == 0)
        {
            newBanner.SetActive(true);
        }
    }

    protected virtual void Start()
    {
        if (showFirstScreen && Utils.SkinMenuCheck == 0)
        {
            SetScreenPosition();
        }
    }

    public virtual void OpenItem()
    {
        // Opened is saved before the event fires, so the select handler sees an unlocked skin.
        // OpenItem therefore also makes this skin the selected one.
        Opened = true;
        FireItemSelectEvent();

        SkinCollection.Instance.IndexList.Add(skinIndex);
        AnalyticManager.SendEvent(string.Format("Opened_Skin_{0}", GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].name));
    }

    public virtual void SelectItem()
    {
        itemBackImage.sprite = itemBackHoverSprite;
        selectedPanel.SetActive(true);
        selectButton.gameObject.SetActive(false);
    }

    Vector2 v2PosX = Vector2.right;
    public virtual void DeselectItem()
    {
       itemBackImage.sprite = itemBackSprite;
       selectedPanel.SetActive(false);
       selectButton.gameObject.SetActive(true); 
    }

    public void SetScreenPosition()
    {
        if (itemIndex > 3)
        {
            GameObject parentPanel = transform.parent.gameObject;
            // For items past index 3, moves the grid parent left by spacing + (width + spacing) ×
            // itemIndex − 3. For example, spacing 20, width 200 and itemIndex 5 give x = −(20 +
            // 220×5 − 3) = −1117, with y set to 0.
            Vector2 calculateValue = -(parentPanel.GetComponent<GridLayoutGroup>().spacing.x + ((gameObject.transform.GetComponent<RectTransform>().sizeDelta.x + parentPanel.GetComponent<GridLayoutGroup>().spacing.x) * itemIndex) - 3f) * v2PosX;
            transform.parent.localPosition = calculateValue;
        }
    }
}
