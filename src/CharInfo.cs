using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on GlobalManager's object and lists every character the shop offers.
/// </summary>
public class CharInfo : MonoBehaviour
{
    public List<Char> charList = new List<Char>();
}
