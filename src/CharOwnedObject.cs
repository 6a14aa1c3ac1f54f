using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Entry for one owned character; a click selects it for the next level.
/// </summary>
public class CharOwnedObject : MonoBehaviour
{
    public Text nameLabel;
    public Image image;
    public Button btn;

    int ID;

    public void SetUpData(int g_ID, string g_name, Sprite g_image)
    {
        ID = g_ID;

        nameLabel.text = g_name;
        image.sprite = g_image;

        // The selected character shows SELECTED and cannot be clicked again.
        if (GlobalManager.Instance.charSelected == g_ID)
        {
            btn.interactable = false;
            btn.transform.GetChild(0).GetComponent<Text>().text = "SELECTED";
            btn.GetComponent<Image>().color = Color.yellow;
        }
        else
        {
            btn.interactable = true;
            btn.transform.GetChild(0).GetComponent<Text>().text = "SELECT";
            btn.GetComponent<Image>().color = Color.green;
        }
    }

    public void SelectItemClicked()
    {
        GameObject.Find("ShopCanvas").GetComponent<ShopCanvas>().CharSelected(ID);
    }
}
