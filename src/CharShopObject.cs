/*
 * Shows one character entry in the shop and routes its buy button to the shop canvas. SetUpData
 * must run first. It caches the id, name and prices, fills the labels and styles the button from
 * GlobalManager's status code. BuyItemClicked later reuses those cached values to ask
 * GlobalManager again and open the buy panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharShopObject : MonoBehaviour
{
    public Text nameLabel;
    public Image image;
    public Text coinsLabel;
    public Text gemsLabel;
    public Button btn;

    /// <summary>
    /// Filled by SetUpData for BuyItemClicked; they stay 0 or null until SetUpData has been called.
    /// </summary>
    int ID;
    int coinsPrice;
    int gemsPrice;
    string charName;

    public void SetUpData(int g_ID, string g_name, Sprite g_image, int g_coinsPrice, int g_gemsPrice)
    {
        ID = g_ID;
        coinsPrice = g_coinsPrice;
        gemsPrice = g_gemsPrice;
        charName = g_name;

        nameLabel.text = g_name;
        image.sprite = g_image;
        coinsLabel.text = g_coinsPrice.ToString();
        gemsLabel.text = g_gemsPrice.ToString();

        // Codes 0, 1 and 2 each set the button's interactability, its caption (the Text on the
        // first child) and its colour. Only code 2 makes it clickable. Any other code leaves the
        // button as the prefab had it.
        switch (GlobalManager.Instance.NotPurchasedAndEnoughFunds(g_ID, g_coinsPrice, g_gemsPrice))
        {
            case 0:
                btn.interactable = false;
                btn.transform.GetChild(0).GetComponent<Text>().text = "OWNED";
                btn.GetComponent<Image>().color = Color.yellow;
                break;
            case 1:
                btn.interactable = false;
                btn.transform.GetChild(0).GetComponent<Text>().text = "BUY";
                btn.GetComponent<Image>().color = Color.red;
                break;
            case 2:
                btn.interactable = true;
                btn.transform.GetChild(0).GetComponent<Text>().text = "BUY";
                btn.GetComponent<Image>().color = Color.green;
                break;
            default:
                break;
        }
    }

    public void BuyItemClicked()
    {
        // A result of 1, 2 or 3 is passed unchanged as the panel's first argument, and any other
        // result opens nothing. The canvas is looked up by the name "ShopCanvas" on every click.
        switch (GlobalManager.Instance.CheckFundsAvailable(ID, coinsPrice, gemsPrice))
        {   
            case 3:
                GameObject.Find("ShopCanvas").GetComponent<ShopCanvas>().ShowBuyCharPanel(3, this.ID, charName, coinsPrice, gemsPrice);
                break;
            case 2:
                GameObject.Find("ShopCanvas").GetComponent<ShopCanvas>().ShowBuyCharPanel(2, this.ID, charName, coinsPrice, gemsPrice);
                break;
            case 1:
                GameObject.Find("ShopCanvas").GetComponent<ShopCanvas>().ShowBuyCharPanel(1, this.ID, charName, coinsPrice, gemsPrice);
                break;
            default:
                break;
        }
    }
}
