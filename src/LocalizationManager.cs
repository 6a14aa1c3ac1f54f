/*
 * Loads a language's key/value strings from a JSON file in StreamingAssets into a dictionary and
 * picks a matching font. Other scripts read both through this singleton, which persists across
 * scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

[Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class LocalizationManager : MonoBehaviour
{

    public static LocalizationManager Instance;

    public string currentLanguage;
    public Font currentFont;
    private Font ruFont;
    private Font enFont;

    private Dictionary<string, string> localizedText;
    private bool isReady;

    private string missingTextString = "Localized text not found";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        ruFont = Resources.Load("troika") as Font;
        enFont = Resources.Load("GROBOLD") as Font;
    }

    void Start()
    {
        LoadLocalizedText(currentLanguage);
    }

    public void LoadLocalizedText(string fileName)
    {
        currentLanguage = fileName;
        // A fresh dictionary per call drops the previous language; if the file is missing it stays
        // empty and every lookup returns the fallback text.
        localizedText = new Dictionary<string, string>();
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        // Android StreamingAssets can't be read with File APIs, so the file is fetched with WWW,
        // the empty loop blocks until it arrives, and it is copied to persistentDataPath/db, one
        // copy shared by all languages.
        if(Application.platform == RuntimePlatform.Android)
        {
            using WWW reader = new WWW(filePath);
            while(!reader.isDone)
            {

            }

            string newPath = Application.persistentDataPath + "/db";
            File.WriteAllBytes(newPath, reader.bytes);
            filePath = newPath;
        }
        Debug.Log(filePath);
        if (File.Exists(filePath))
        {
            string dataAsJson = File.ReadAllText(filePath);
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

            for(int i =0; i < loadedData.items.Length; i++)
            {
                // A duplicate key makes Dictionary.Add throw ArgumentException, which ends the
                // load before isReady is set.
                localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            }
        }
        else
        {
            Debug.Log("Can't find file");
        }

        // Only the exact name Localization_en.json selects enFont; any other file gets ruFont.
        if (currentLanguage == "Localization_en.json")
        {
            currentFont = enFont;
        }
        else
        {
            currentFont = ruFont;
        }

        Debug.Log(currentFont.name);
        isReady = true;
    }

    public string GetLocalizedValue(string key)
    {
        string result = missingTextString;
        if(localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }
        return result;
    }


    public bool GetIsReady()
    {
        return isReady;
    }
}
