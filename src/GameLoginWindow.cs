/*
 * Defines a login-reward window whose rewards are set in the inspector as LoginReward2 entries.
 * Each entry grants coins with a flying-coin effect, adds to every tool slot, or adds to one tool
 * slot, then shows a toast and saves.
 */
using EvsaRia;
using UnityEngine;
using UnityEngine.UI;


public class GameLoginWindow : GameLoginWindowBase<GameLoginWindow>
{
    [System.Serializable]
    public class LoginReward2 : LoginReward
    {
        public ItemType itemType;
        public int count;

        public override void SendReward() {
            var sd = SingleMono<GameManager>.Instance.saveData;
            if (itemType == ItemType.MoneyCoin) {
                // effectCount is count / 50, so 500 coins fly as 10 coin effects.
                sd.MoneyAddWithEffect(count, SaveData.MoneyEffect.FlyMoney, new SaveData.MoneyChangePara() { effectCount = count / 50 });
            }
            else if (itemType == ItemType.AllToolItem) {
                for (int i = 0; i < sd.ToolItemPackage.Length; i++) {
                    sd.ToolItemPackage[i] += count;
                }
            }
            else
                sd.ToolItemPackage[(int)itemType] += count;
            SingleMono<ShowInfo>.Instance.Show("领取成功");
            sd.Save();
        }
    }

    public LoginReward2[] loginRewards;
    protected override bool MainGroupManaged => false;

    public override LoginReward[] LoginRewards {
        get {
            return loginRewards;
        }
    }
}
