/*
 * Lets the player pick how many of one item to buy at a fixed unit price, keeps the count text,
 * total-price text and slider in step, and on Buy charges the coins and passes the count to the
 * caller's callback.
 */
using UnityEngine;
using EvsaRia;
using UnityEngine.UI;
using System;

public class BuySureUI : GameWindowBase<BuySureUI>
{
    public Action<int> BuyFin;
    int Price;
    int Count;



    public Text ShowNumberText;
    public Text ShowPriceAllText;
    public Slider slider;

    protected override bool MainGroupManaged => false;

    public void ShowSureUI(int price,Action<int> buyFin)
    {
        BuyFin = buyFin;
        Price = price;
        ShowNumber(1);
        GetComponentInChildren<Slider>(true).value = 1;
        Show();
    }
    public void ShowNumberAdd()
    {
        ShowNumber(Count + 1);
    }
    public void ShowNumberReduce()
    {
        ShowNumber(Count - 1);
    }
    /// <summary>
    /// Truncates v to an int and clamps it to 1..50; for example 57.8 becomes 57, then 50, and the
    /// total shows 50 * Price, while 0 or a negative value becomes 1.
    /// </summary>
    public void ShowNumber(float v)
    {
        Count = (int)v;
        if (Count > 50)
        {
            Count = 50;
        }
        if (Count < 1)
        {
            Count = 1;
        }
   
        ShowNumberText.text=Count.ToString("0");
        ShowPriceAllText.text = (Count * Price).ToString("0");
        slider.value = Count;
   

    }
    /// <summary>
    /// The window closes whether or not the purchase went through, and BuyFin runs only after the
    /// money has been deducted.
    /// </summary>
    public void Buy()
    {
        SaveData2 sd = SingleMono<GameManager>.Instance.saveData;
        int price = Count * Price;
        if (sd.Money<price)
        {
            SingleMono<ShowInfo>.Instance.Show("金币不足");
        }
        else
        {
            sd.MoneyAddWithEffect(-price);
            BuyFin?.Invoke(Count);
        }
        Close();
    }

    [ContextMenu(nameof(TestShow))]
    public void TestShow()
    {
        ShowSureUI(100, null);
        
    }
    [ContextMenu(nameof(TestClose))]
    public void TestClose()
    {
        Close();

    }
}
