/*
 * Pages through the child objects of PagesObject, showing one at a time. page is 1-based, and the
 * previous and next buttons are hidden at the first and last page. Enabling the panel always
 * returns it to page 1.
 */
using UnityEngine;

public class MarketPanel : MonoBehaviour 
{
    public GameObject btnNext;
    public GameObject btnPrev;
    public GameObject PagesObject;

    private int page = 1;
    private System.Collections.Generic.List<GameObject> Pages;
    private void Awake()
    {
        // Pages are collected once, in child order, and that order is the paging order.
        Pages = new System.Collections.Generic.List<GameObject>();
        foreach (Transform item in PagesObject.transform)
        {
            Pages.Add(item.gameObject);
        }
    }
    public void OnEnable()
    {
        page = 1;
        Reset();
        Pages[page - 1].SetActive(true);
        btnPrev.SetActive(false);
        btnNext.SetActive(true);
    }
    private void Reset()
    {
        foreach(GameObject go in Pages)
        {
            go.SetActive(false);
        }
    }
    public void BtnNext()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");
        // With 3 pages, Next on page 2 goes to page 3 and hides Next. Next on page 3 returns
        // without changing anything.
        if (page == Pages.Count)
        {
            return;
        }
        page += 1;
        if(page == Pages.Count)
        {
            btnNext.SetActive(false);
        }
        Reset();
        Pages[page - 1].SetActive(true);
        btnPrev.SetActive(true);
    }
    public void BtnPrev()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");
        if (page == 1)
        {
            return;
        }
        page -= 1;
        if (page == 1)
        {
            btnPrev.SetActive(false);
        }
        Reset();
        Pages[page - 1].SetActive(true);
        btnNext.SetActive(true);
    }

}
