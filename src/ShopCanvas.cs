/*
 * Builds the character shop UI from the character list and ownership data on the global manager,
 * and handles buying and selecting characters. RefreshUI clears both scroll areas and fills them
 * again from scratch. Each buy or select action first changes state on GlobalManager, then calls
 * RefreshUI, and saves the data. ShowBuyCharPanel stores the chosen character's ID and prices in
 * private fields. The two buy handlers read those fields later, so the panel must be opened before
 * either buy button is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopCanvas : MonoBehaviour {

    public Text coinsLabel;
    public Text gemsLabel;
    public GameObject buyItemPanel;
    public Text charName;
    public Button coinsBtn;
    public Text coinsPriceLabel;
    public Button gemsBtn;
    public Text gemsPriceLabel;
    public Transform shopContent;
    public Transform ownedContent;
    public GameObject shopObjectPrefab;
    public GameObject ownedObjectPrefab;
    public GameObject comingSoonPrefab;

    /// <summary>
    /// Set by ShowBuyCharPanel and read by the buy handlers, so they always refer to the character
    /// whose panel was opened last.
    /// </summary>
    private int currentID;
    private int currentCoinsPrice;
    private int currentGemsPrice;

    // Use this for initialization
    void Awake () {
        RefreshUI();
        // Goes two levels up from the shop content, which is assumed to sit inside a scroll view,
        // and shows that container.
        shopContent.parent.parent.gameObject.SetActive(true);
    }

    public void RefreshUI() {

        // clean content
        for(int i = 0; i < shopContent.childCount; i++) {
            Destroy(shopContent.GetChild(i).gameObject);
        }

        for (int i = 0; i < ownedContent.childCount; i++) {
            Destroy(ownedContent.GetChild(i).gameObject);
        }

        // refresh labels
        coinsLabel.text = GlobalManager.Instance.coins.ToString();
        gemsLabel.text = GlobalManager.Instance.gems.ToString();

        // fill content
        List<Char> chars = GlobalManager.Instance.gameObject.GetComponent<CharInfo>().charList;

        foreach (Char chr in chars) {
            GameObject shopObject = Instantiate(shopObjectPrefab, shopContent);
            shopObject.GetComponent<CharShopObject>().SetUpData(chr.ID, chr.name, chr.image, chr.coinsPrice, chr.gemsPrice);
        }

        Instantiate(comingSoonPrefab, shopContent);

        // Each owned value is used as an index into charList, so it is correct only while a
        // character's list position matches its ID.
        foreach (int c in GlobalManager.Instance.charsOwned) {
            GameObject ownedObject = Instantiate(ownedObjectPrefab, ownedContent);
            ownedObject.GetComponent<CharOwnedObject>().SetUpData(chars[c].ID, chars[c].name, chars[c].image);
        }

    }

    /// <summary>
    /// g_fundsAvlbl 1 enables only the coins button, 2 enables only the gems button, and 3 enables
    /// both; any other value leaves both buttons as they were.
    /// </summary>
    public void ShowBuyCharPanel(int g_fundsAvlbl, int g_ID, string g_name, int g_coinsPrice, int g_gemsPrice) {
        currentID = g_ID;
        currentCoinsPrice = g_coinsPrice;
        currentGemsPrice = g_gemsPrice;
        charName.text = g_name;
        coinsPriceLabel.text = g_coinsPrice.ToString();
        gemsPriceLabel.text = g_gemsPrice.ToString();

        buyItemPanel.SetActive(true);

        switch(g_fundsAvlbl) {
            case 1:
                coinsBtn.interactable = true;
                gemsBtn.interactable = false;
                break;
            case 2:
                coinsBtn.interactable = false;
                gemsBtn.interactable = true;
                break;
            case 3:
                coinsBtn.interactable = true;
                gemsBtn.interactable = true;
                break;

        }

    }

    public void BuyForCoinsClicked() {
        // Funds are checked again here; if the player cannot afford the price, the click does
        // nothing and the panel stays open.
        if (GlobalManager.Instance.coins >= currentCoinsPrice) {
            GlobalManager.Instance.CharacterBoughtForCoins(currentID, currentCoinsPrice);

            buyItemPanel.SetActive(false);
            RefreshUI();
            GlobalManager.Instance.Save();
        }
    }

    public void BuyForGemsClicked() {
        if (GlobalManager.Instance.gems >= currentGemsPrice) {
            GlobalManager.Instance.CharacterBoughtForGems(currentID, currentGemsPrice);

            buyItemPanel.SetActive(false);
            RefreshUI();
            GlobalManager.Instance.Save();
        }
    }

    public void CharSelected(int g_ID) {
        GlobalManager.Instance.charSelected = g_ID;

        GlobalManager.Instance.Save();
        RefreshUI();
    }

    public void CloseShop() {
        // Unloads the scene at build index 2 asynchronously; this assumes the shop was loaded
        // additively as that scene.
        SceneManager.UnloadSceneAsync(2);
    }

}
