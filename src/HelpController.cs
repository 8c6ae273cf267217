/*
 * Pages through help panels with the Previous and Next buttons, showing one entry of content at a
 * time with a title for each page. Previous is hidden on page 0 and Next on page 4. Page 2 runs a
 * looping slideshow: the image fills to 1, holds for interval seconds, empties, then moves to the
 * next sprite and description. ShowHideContent stops every coroutine, so leaving page 2 ends the
 * slideshow.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpController : MonoBehaviour
{
    [SerializeField]TextMeshProUGUI Title;
    [SerializeField]GameObject[] DefensesDesc;
    [SerializeField]GameObject BtnPre, BtnNext;
    [SerializeField] GameObject[] content;
    [SerializeField] Image DefensesImage;
    [SerializeField] Sprite[] DefensesSprites;
    [SerializeField] float interval;
    /// <summary>
    /// count indexes the current slideshow sprite and description; id is the page on show.
    /// </summary>
    int count, id;
    private void Start()
    {

        Title.text = "STORY";
        BtnPre.SetActive(false);
        ShowHideContent();

    }


    public void Next()
    {
        id++;
        if (id > content.Length) id = content.Length;
        HelpDisplay();
        
    }
    public void Previous()
    {
        id--;
        if (id <0) id =0;
        HelpDisplay();

    }

    void HelpDisplay()
    {
        switch (id)
        {
            case 0:
                ShowHideContent();
                BtnPre.SetActive(false);
                BtnNext.SetActive(true);
                Title.text = "STORY";
                break;
            case 1:
                ShowHideContent();
                BtnPre.SetActive(true);
                BtnNext.SetActive(true);
                Title.text = "CONTROLS";
                break;
            case 2:
                ShowHideContent();
                BtnPre.SetActive(true);
                BtnNext.SetActive(true);
                Title.text = "INTERACTIONS";
                DefensesImage.fillAmount = 0;
                StartCoroutine(SlideShowAnimation(0.5f, 1));
                break;
            case 3:
                ShowHideContent();
                BtnPre.SetActive(true);
                BtnNext.SetActive(true);
                Title.text = "SKILLS";
                break;
            case 4:
                ShowHideContent();
                BtnNext.SetActive(false);
                Title.text = "AIM";
                break;
        }
    }

    void ShowHideContent()
    {
        StopAllCoroutines();
        for (int i = 0; i < content.Length; i++) content[i].SetActive(false);
        content[id].SetActive(true);
    }


    IEnumerator SlideShowAnimation(float duration,float fillamount)
    {
        float percent = 0;
        while (percent < 1)
        {
            // Unscaled time keeps the fill moving even when the time scale is zero.
            percent += Time.unscaledDeltaTime / duration;
            DefensesImage.fillAmount = Mathf.Lerp(DefensesImage.fillAmount, fillamount, percent);
            yield return null;
        }
        // A fill above 0.95 counts as full, so the image holds and then empties; otherwise it has
        // just emptied, so it refills and the next defence is shown.
        if (DefensesImage.fillAmount > 0.95f)
        {
            yield return new WaitForSeconds(interval);
            StartCoroutine(SlideShowAnimation(0.5f, 0));
        }
        else
        {
            StartCoroutine(SlideShowAnimation(0.5f, 1));
            DefensesSection();
        }

    }
    void DefensesSection()
    {
        count++;
        // Wraps count back to 0 after the last sprite, so with 3 sprites the order runs 1, 2, 0,
        // 1. DefensesDesc needs at least as many entries as DefensesSprites.
        if (count >=DefensesSprites.Length)count = 0;
        for (int i = 0; i < DefensesDesc.Length; i++) DefensesDesc[i].SetActive(false);
        DefensesImage.sprite = DefensesSprites[count];
        DefensesDesc[count].SetActive(true);
    }
}
