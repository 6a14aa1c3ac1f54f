using UnityEngine;

/// <summary>
/// One character for sale; ID is its index in CharInfo.charList and in GameManager.normalCharsList.
/// </summary>
[System.Serializable]
public class Char
{
    public int ID;
    public string name;
    public Sprite image;
    public int coinsPrice;
    public int gemsPrice;
}
