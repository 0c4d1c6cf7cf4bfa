/*
 * Checks typed redemption codes against CodeStrs entries: a prefix selects the entry, a numeric
 * suffix within its range validates it, and each prefix pays its coin reward once.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class GameCodeWindowBase<T> : GameWindowBase<T> where T : GameCodeWindowBase<T>
{
    [Serializable]
    public class CodeStr
    {
        public string head;
        public Vector2Int range;
        public int moneyReward;
    }
    public abstract CodeStr[] CodeStrs { get; }

    public void EnterCode(InputField text)
    {
        string input = text.text;
        var sample = CodeStrs[0];
        int headLength = sample.head.Length;
        // The expected length always follows the first entry: head "AB" with range.y 500 expects 2
        // + 3 = 5 characters, so every entry must share that layout.
        int codeLength = headLength + sample.range.y.ToString().Length;
        if (input.Length == 0)
        {
            SingleMono<ShowInfo>.Instance.Show("请输入兑换码");
            return;
        }
        if (input.Length != codeLength)
        {
            SingleMono<ShowInfo>.Instance.Show("兑换码错误");
            return;
        }
        string inHead = input.Substring(0, headLength);
        // The first entry with a matching head wins.
        var codeStr = CodeStrs.FirstOrDefault(q => q.head == inHead);
        if (codeStr == null)
        {
            SingleMono<ShowInfo>.Instance.Show("兑换码错误");
            return;
        }
        int number;
        if (!int.TryParse(input.Substring(headLength), out number))
        {
            SingleMono<ShowInfo>.Instance.Show("兑换码错误");
            return;
        }
        // Both range ends are allowed.
        if (number > codeStr.range.y || number < codeStr.range.x)
        {
            SingleMono<ShowInfo>.Instance.Show("兑换码错误");
            return;
        }
        var sd = SingleMono<GameManager>.Instance.saveData;
        // Use is tracked per head, so a second valid code with the same prefix is refused.
        if (sd.secretCodeUsed.Contains(inHead))
        {
            SingleMono<ShowInfo>.Instance.Show("已使用该类型兑换码");
            return;
        }
        sd.secretCodeUsed.Add(inHead);
        sd.MoneyAddWithEffect(codeStr.moneyReward, EvsaRia.SaveData.MoneyEffect.FlyMoney, new EvsaRia.SaveData.MoneyChangePara() { effectCount = codeStr.moneyReward / 50 });
        sd.Save();
        SingleMono<ShowInfo>.Instance.Show(string.Format("取得了{0}金币", codeStr.moneyReward));
    }
}
