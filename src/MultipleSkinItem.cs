/*
 * A single tile that cycles through the store skins from startSkinIndex to endSkinIndex inclusive,
 * using next and previous buttons. Start marks every skin in that range as opened and picks the
 * skin to display. It then wires both buttons to wrap around the range and to re-fire the select
 * event when this tile is the selected one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipleSkinItem : SkinItem
{
    public int startSkinIndex, endSkinIndex;
    int currentIndex;

    public Button nextButton;
    public Button prevButton;

    protected override void Start()
    {
        base.Start();

        for (int i = startSkinIndex; i <= endSkinIndex; i++)
        {
            // Opened's PlayerPrefs key depends on skinIndex, so each pass writes the unlock flag
            // for a different skin in the range.
            skinIndex = i;
            Opened = true;
        }

        if (selected)
        {
            SelectItem();
            // A selected tile displays the globally selected skin rather than the start of the
            // range. This is assigned after SelectItem has set the visuals.
            skinIndex = GameManager.Instance.SelectedSkinIndex;
        }
        else
        {
            DeselectItem();
            skinIndex = startSkinIndex;
        }
        itemImage.sprite = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].fidgetLevels[0];
        itemName.text = "Basic";

        nextButton.onClick.AddListener(delegate
        {
            // Wraps forward: with range 4..6, pressing next on 6 returns to 4. Firing only while
            // selected switches the active skin without selecting a tile the player has not
            // chosen.
            skinIndex++;
            if (skinIndex > endSkinIndex)
            {
                skinIndex = startSkinIndex;
            }
            itemImage.sprite = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].fidgetLevels[0];
            if (selected)
                FireItemSelectEvent();
        });

        prevButton.onClick.AddListener(delegate
        {
            // Wraps backward: with range 4..6, pressing previous on 4 goes to 6.
            skinIndex--;
            if (skinIndex < startSkinIndex)
            {
                skinIndex = endSkinIndex;
            }
            itemImage.sprite = GameManager.Instance.FidgetStore.fidgetTypes[skinIndex].fidgetLevels[0];
            if (selected)
                FireItemSelectEvent();
        });
    }
}
