/*
 * Coin counter that registers with GameManager and listens for money changes. A plain change
 * rewrites the text and shakes it, while a FlyMoney change spawns coins that fly to effectPosB and
 * count the text up as each one arrives.
 */
using EvsaRia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Money : MonoBehaviour
{
    Animator ani;
    RectTransform rt;
    public Transform LD, RU;
    Vector2 xRange, yRange;
    private void Start() {
        rt = GetComponent<RectTransform>();
        SingleMono<GameManager>.Instance.moneyUIs.Add(this);
        ani = GetComponent<Animator>();
        SingleMono<GameManager>.Instance.saveData.MoneyChange += SaveData_MoneyChange;
        // LD and RU world positions bound the random start area for coins that have no beginPos.
        xRange = new Vector2(LD.position.x, RU.position.x);
        yRange = new Vector2(LD.position.y, RU.position.y);

    }

    private void OnEnable() {
        text.text = SingleMono<GameManager>.Instance.saveData.Money.ToString();
    }

    public Text text;
    public GameObject moneyEffect;
    public Transform effectPosB;

    public float during = 0.5f;
    float effectDelta = 0.2f;
    private void SaveData_MoneyChange(int change, SaveData.MoneyEffect useEffect, SaveData.MoneyChangePara paras) {
        if (!gameObject.activeInHierarchy)
            return;
        // Flags are tested bitwise, so FlyMoney wins when combined with others; NoShock only
        // matters on the direct path.
        if ((useEffect & SaveData.MoneyEffect.FlyMoney) == SaveData.MoneyEffect.FlyMoney) {
            StartCoroutine(FlyMoneyProcess(paras, change));
        }
        else {
            if ((useEffect & SaveData.MoneyEffect.NoShock) != SaveData.MoneyEffect.NoShock) {
                Shock();
            }
            text.text = SingleMono<GameManager>.Instance.saveData.Money.ToString();
        }
    }

    IEnumerator FlyMoneyProcess(SaveData.MoneyChangePara paras, int change) {
        int rBegin = SingleMono<GameManager>.Instance.saveData.Money;
        int lBegin = rBegin - change;
        // Treats the balance as already including change. With balance 1000, change 500 and 10
        // effects, the coins show 550, 600 and so on, and the last shows 1000 to absorb any
        // remainder. add is at least 1.
        int add = change / paras.effectCount;
        if (add < 1)
            add = 1;
        for (int i = 0; i < paras.effectCount; i++) {
            var posA = paras.beginPos == null ? new Vector3(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y), transform.position.z) : paras.beginPos.Value;
            if (paras.beginPosIsScreenPos)
                RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, posA, SingleMono<GameManager>.Instance.camUI, out posA);
            StartCoroutine(FlyCoinProcess(i + 1 == paras.effectCount ? rBegin : lBegin + add * (i + 1), posA));
            yield return new WaitForSeconds(effectDelta);
        }
    }

    IEnumerator FlyCoinProcess(int rValue, Vector3 posA) {
        var posB = effectPosB.position;
        var ins = Instantiate(moneyEffect, transform);
        ins.transform.localScale = Vector3.one;
        ins.transform.position = posA;
        ins.SetActive(true);
        float t = 0;
        while (t < during) {
            yield return null;
            t += Time.deltaTime;
            // Vector3.Lerp clamps t / during to 1, so the last frame lands on posB.
            ins.transform.position = Vector3.Lerp(posA, posB, t / during);
        }
        Destroy(ins);
        text.text = rValue.ToString();
        Shock();
    }


    public void Shock() {
        ani.Play("Process");
    }

}
