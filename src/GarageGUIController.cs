/*
 * Switches the garage shop widgets between states on request: car locked or unlocked, selected or
 * not, a part for sale or installed. It also writes price, money and message texts. A money update
 * with a colour tints the money text for one second and then restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GarageGUIController : MonoBehaviour
{


    public GameObject selectBtn;
    public GameObject selectLbl;
    public GameObject priceLbl;
    public GameObject buyBtn;
    public GameObject lockIcon;
    public GameObject dialogBuying;
    public GameObject dialogBuyingPart;
    public GameObject dialogNoMoney;
    public GameObject dialogFreeCoins;
    public GameObject dialogShowVideo;
    public GameObject dialogTimeRemain;
    public GameObject dialogNoConnection;
    public GameObject dialogNoVideo;

    public GameObject partPriceLbl;
    public GameObject partBuyBtn;
    public GameObject partInstalledLbl;

    public Text message;
    private string prefacePrice = "price : ";
    
    public Text moneyTxt;
    private Color moneyColor;
    private bool moneyHighlighted;
    

    /// <summary>
    /// Locked shows price, buy button and lock icon; unlocked shows only the select button. The
    /// selected label stays hidden until CarSelected.
    /// </summary>
    public void CarLocked(bool locked)
    {
        selectBtn.SetActive(!locked);
        selectLbl.SetActive(false);
        priceLbl.SetActive(locked);
        buyBtn.SetActive(locked);
        lockIcon.SetActive(locked);
    }

    public void SetPrice(int price)
    {
        // Prefixes the number, so 250 displays as "price : 250".
        priceLbl.GetComponent<Text>().text = prefacePrice + price;
    }

    public void CarSelected(bool selected)
    {
        selectBtn.SetActive(!selected);
        selectLbl.SetActive(selected);
    }

    public void ShowDialogNoVideo()
    {
        dialogNoVideo.SetActive(true);
    }

    public void ShowDialogFreeCoins()
    {
        dialogFreeCoins.SetActive(true);
    }

    public void ShowMoney(string message)
    {
        moneyTxt.text = message;
    }

    public void ShowMoney(string message, Color clr)
    {
        moneyTxt.text = message;
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("ChangeColor", clr);
    }

    IEnumerator ChangeColor(Color clr)
    {
        // A second call before the first has finished keeps the colour from before the first.
        if (!moneyHighlighted)
        {
            moneyColor = moneyTxt.color;
            moneyHighlighted = true;
        }
        moneyTxt.color = clr;
        yield return new WaitForSeconds(1.0f);
        moneyTxt.color = moneyColor;
        moneyHighlighted = false;
    }

    /// <summary>
    /// Hides the car purchase widgets only; the part widgets are left as they are.
    /// </summary>
    public void DisabledAll()
    {
        selectBtn.SetActive(false);
        selectLbl.SetActive(false);
        priceLbl.SetActive(false);
        buyBtn.SetActive(false);
        lockIcon.SetActive(false);
    }

    /// <summary>
    /// Price and buy button are shown together with the installed label hidden; ShowInstalled does
    /// the reverse.
    /// </summary>
    public void ShowPartPrice(string price)
    {
        partPriceLbl.SetActive(true);
        partPriceLbl.GetComponent<Text>().text = prefacePrice + price;
        partBuyBtn.SetActive(true);
        partInstalledLbl.SetActive(false);
    }

    public void ShowInstalled()
    {
        partPriceLbl.SetActive(false);
        partBuyBtn.SetActive(false);
        partInstalledLbl.SetActive(true);
    }

    public void ShowMessage(string msg)
    {
        message.text = msg;
    }
}
