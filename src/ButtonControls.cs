/*
 * Toggles main-menu sections: Levels, Settings, Help and Store each flip their own flag, clear the
 * other three, and pass the result to ShowPS. ShowPS either puts a new PS instance under the
 * button found by that name and shows the matching sub-item, or removes the underline and hides
 * every sub-item. menusubitems is indexed 0 Levels, 1 Settings, 2 Help, 3 Store.
 */
using UnityEngine;

public class ButtonControls : MonoBehaviour
{
    [SerializeField] public GameObject PS;
    private bool levelclick, storeclick, settingsclick, helpclick;
    [SerializeField] private GameObject[] menusubitems;

    private void Start()
    {
        ResetMenuLayout();
    }

    public void ResetMenuLayout()
    {
        levelclick = false;
        storeclick = false;
        settingsclick = false;
        helpclick = false;
        
        HideMenuItems(null);
    }

    public void Play()
    {
        ResetMenuLayout();

        ShowPS("Play", true, null);
    }

    public void Levels()
    {
        storeclick = false;
        settingsclick = false;
        helpclick = false;

        // Clicking the same button a second time flips the flag back to false, which closes that
        // section.
        levelclick = !levelclick;

        ShowPS("Levels", levelclick, menusubitems[0]);
    }

    public void Store()
    {
        levelclick = false;
        settingsclick = false;
        helpclick = false;

        storeclick = !storeclick;

        ShowPS("Store", storeclick, menusubitems[3]);
    }

    public void Settings()
    {
        levelclick = false;
        storeclick = false;
        helpclick = false;

        settingsclick = !settingsclick;

        ShowPS("Settings", settingsclick, menusubitems[1]);
    }

    public void Help()
    {
        levelclick = false;
        storeclick = false;
        settingsclick = false;

        helpclick = !helpclick;

        ShowPS("Help", helpclick, menusubitems[2]);
    }

    private void ShowPS(string btn, bool state, GameObject item)
    {
        if (state)
        {
            // The old underline is removed before the new one is made, so switching sections moves
            // the underline instead of adding a second.
            DestroyUnderline();

            var button = GameObject.Find(btn);
            var underline = Instantiate(PS);

            // Passing false keeps the prefab's local layout relative to the button instead of its
            // world position.
            underline.transform.SetParent(button.transform, false);
            HideMenuItems(item);
        }
        else
        {
            DestroyUnderline();
        }
    }

    public void DestroyUnderline()
    {
        var underline = GameObject.FindGameObjectWithTag("buttonPSUI");
        if (underline != null) Destroy(underline);

        HideMenuItems(null);
    }

    private void HideMenuItems(GameObject subitem)
    {
        for (var i = 0; i < menusubitems.Length; i++) menusubitems[i].SetActive(false);

        if (subitem == null) return;

        subitem.SetActive(true);
    }
}
