/*
 * Runs the main menu. It mirrors GlobalManager's lives, coins, gems and refill timer every frame,
 * and opens the info and settings panels over a shared blackout. It also feeds the volume sliders
 * into SoundManager's mixer and switches the UI language. Level select is reached through a fade
 * and the shop through an additive load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    public GameObject blackout;
    public GameObject InfoPanel;
    public GameObject settingsPanel;
    public Slider masterSlider;
    public Slider musicSlider;

    public Text livesLabel;
    public Text coinsLabel;
    public Text gemsLabel;
    public Text timeRemainingLabel;

    public List<LocalizedText> lablesToRefresh = new List<LocalizedText>();

    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // The refill timer shows only below 10 lives, as hours:minutes:seconds with hours not
        // capped at a day.
        if (GlobalManager.Instance.lives < 10)
        {
            timeRemainingLabel.gameObject.SetActive(true);
            timeRemainingLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (int)GlobalManager.Instance.timeRemaining.TotalHours, GlobalManager.Instance.timeRemaining.Minutes, GlobalManager.Instance.timeRemaining.Seconds);
        }
        else
        {
            if (timeRemainingLabel.gameObject.activeSelf)
            {
                timeRemainingLabel.gameObject.SetActive(false);
            }
        }
        livesLabel.text = GlobalManager.Instance.lives.ToString() + "/10";
        coinsLabel.text = GlobalManager.Instance.coins.ToString();
        gemsLabel.text = GlobalManager.Instance.gems.ToString();
    }

    /// <summary>
    /// Fills the same labels once and sets the sliders from SoundManager's stored levels.
    /// </summary>
    void Start()
    {
        livesLabel.text = GlobalManager.Instance.lives.ToString()+ "/10";
        coinsLabel.text = GlobalManager.Instance.coins.ToString();
        gemsLabel.text = GlobalManager.Instance.gems.ToString();

        masterSlider.value = SoundManager.Instance.masterLvl;
        musicSlider.value = SoundManager.Instance.musicLvl;
    }

    /// <summary>
    /// Writes the count without the /10 suffix; the next Update rewrites it in the usual form.
    /// </summary>
    public void Test()
    {
        GlobalManager.Instance.useLife();
        livesLabel.text = GlobalManager.Instance.lives.ToString();
    }

    public void GoToLevelSelect()
    {
        Initiate.Fade("LevelSelect", Color.black, 1);
    }

    public void OpenShop()
    {
        SceneManager.LoadScene("shop", LoadSceneMode.Additive);
    }

    public void OpenInfo()
    {
        blackout.SetActive(true);
        InfoPanel.SetActive(true);
    }

    public void CloseInfo()
    {
        blackout.SetActive(false);
        InfoPanel.SetActive(false);
    }

    public void OpenSettings()
    {
        blackout.SetActive(true);
        settingsPanel.SetActive(true); 
    }

    public void CloseSettings()
    {
        blackout.SetActive(false);
        settingsPanel.SetActive(false); 
    }

    public void SetMasterVol(float masterLvl)
    {
        // Sets the exposed mixer parameter and stores the level so Start can restore the slider
        // next time.
        SoundManager.Instance.masterMixer.SetFloat("MasterVol", masterLvl);
        SoundManager.Instance.masterLvl = masterLvl;
    }

    public void SetMusicVol(float musicLvl)
    {
        SoundManager.Instance.masterMixer.SetFloat("MusicVol", musicLvl);
        SoundManager.Instance.musicLvl = musicLvl;
    }

    public void SetPlayerPrefs()
    {
        GlobalManager.Instance.SetPlayerPrefs();
    }

    public void SelectLanguage(string language)
    {
        LocalizationManager.Instance.LoadLocalizedText(language);
    }

    /// <summary>
    /// Call after SelectLanguage: it waits until LocalizationManager reports ready, then refreshes
    /// only the labels in lablesToRefresh. Other LocalizedText objects keep their old text until
    /// their own SetText runs.
    /// </summary>
    public void SwitchLanguage()
    {
        StartCoroutine("ReadyCheck");
    }

    IEnumerator ReadyCheck()
    {
        while(!LocalizationManager.Instance.GetIsReady())
        {
            yield return null;
        }

        RefreshLabels();
    }

    private void RefreshLabels()
    {
        for(int i =0; i < lablesToRefresh.Count; i++)
        {
            lablesToRefresh[i].SetText();
        }
    }

    public void GoToURL(string url)
    {
        Application.OpenURL(url);
    }
}
