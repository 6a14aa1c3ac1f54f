/*
 * Shows one-time tutorial tips as the player moves through a level. Each trigger carries a
 * knowledge level and a tip type. When the player enters and the global playerKnowledge matches
 * the trigger's level exactly, the matching localized text is shown. The counter is then
 * increased, so that trigger will not fire again, and the next trigger in sequence becomes
 * eligible. Because the match must be exact, tips appear only in order, and a trigger whose level
 * was already passed never shows.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// The exact playerKnowledge value at which this trigger fires. For example, a value of 2 fires
    /// only after two earlier tips have been shown.
    /// </summary>
    public int knowledgeAmount;

    /// <summary>
    /// Each value maps to one localization key in ShowTutorial. Most keys follow the pattern
    /// name_tutorial, but TNT uses the lowercase tnt_tutorial and firePS uses fire_tutorial.
    /// </summary>
    public enum Type {box, water, ej, unstable, liveBox, dinamyte, thin, axe, TNT, nitro, jugler, firePS,
        airBombZone, shooter};
    public Type tutorialType;

    public LocalizedText tipLabel;

    void OnTriggerEnter2D(Collider2D other) {
        // The equality check also stops repeated triggers, since ShowTutorial increases the
        // counter that is compared here.
        if(other.tag == "Player" && GlobalManager.Instance.playerKnowledge == knowledgeAmount) {
            ShowTutorial();
        }
    }

    /// <summary>
    /// Every case does the same three steps: set the key, refresh the label text, and restart the
    /// label's parent panel. Only the key changes.
    /// </summary>
    void ShowTutorial() {
        switch(tutorialType) {

            // The box tip.
            case Type.box:
                tipLabel.key = "box_tutorial";
                // Set the key first, so SetText looks up the new entry and not the previous tip's
                // text.
                tipLabel.SetText();

                // Turning an already visible panel off before turning it on makes a tip that
                // replaces another one go through a full disable and enable, so components on the
                // panel see a fresh activation.
                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The water tip.
            case Type.water:
                tipLabel.key = "water_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The ej tip.
            case Type.ej:
                tipLabel.key = "ej_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The unstable-platform tip.
            case Type.unstable:
                tipLabel.key = "unstable_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;
            // The liveBox tip.
            case Type.liveBox:
                tipLabel.key = "liveBox_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The dinamyte tip; the key keeps the enum's spelling.
            case Type.dinamyte:
                tipLabel.key = "dinamyte_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The thin-platform tip.
            case Type.thin:
                tipLabel.key = "thin_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The axe tip.
            case Type.axe:
                tipLabel.key = "axe_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The TNT tip; the key is lowercase even though the enum value is not.
            case Type.TNT:
                tipLabel.key = "tnt_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The nitro tip.
            case Type.nitro:
                tipLabel.key = "nitro_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The jugler tip.
            case Type.jugler:
                tipLabel.key = "jugler_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The firePS value uses the shorter fire_tutorial key.
            case Type.firePS:
                tipLabel.key = "fire_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The airBombZone tip.
            case Type.airBombZone:
                tipLabel.key = "airBombZone_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;

            // The shooter tip.
            case Type.shooter:
                tipLabel.key = "shooter_tutorial";
                tipLabel.SetText();

                if (tipLabel.transform.parent.gameObject.activeSelf) {
                    tipLabel.transform.parent.gameObject.SetActive(false);
                }

                tipLabel.transform.parent.gameObject.SetActive(true);
                break;
        }

        // This runs after the switch for every type, so the sequence moves forward even if a case
        // does nothing.
        GlobalManager.Instance.playerKnowledge++;
        GameManager.Instance.PlaySound("headPop");
    }
}
