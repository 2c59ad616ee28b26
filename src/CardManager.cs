/*
 * Makes three hand cards react to the pointer and forwards a click to the scene's GameManager.
 * Entering a card scales it from 0.3 to 0.35 and plays a sound, and leaving it scales it back.
 * Clicking passes that card's hand code to GameManager.result. The public animation flag is shared
 * with GameManager and locks input. Each click sets it, and GameManager clears it only when its
 * drawStart or gameStart tween finishes, so a second click during a round is ignored.
 */
using UnityEngine;
using Naninovel;
using DG.Tweening;

public class CardManager : MonoBehaviour
{
    public GameObject guu;
    public GameObject choki;
    public GameObject paa;
    public bool animation;

    /// <summary>
    /// グーカードポインターオーバー
    /// </summary>
    public void onEnterGuu()
    {
        // 0.35 is the hovered scale; the matching exit handler restores the resting 0.3.
        guu.transform.localScale = new Vector2(0.35f, 0.35f);

        //クリック音
        Engine.GetService<IAudioManager>().PlaySfxAsync("魔王魂 効果音 スイッチ01");
    }

    /// <summary>
    /// チョキカードポインターオーバー
    /// </summary>
    public void onEnterChoki()
    {
        choki.transform.localScale = new Vector2(0.35f, 0.35f);

        //クリック音
        Engine.GetService<IAudioManager>().PlaySfxAsync("魔王魂 効果音 スイッチ01");
    }

    /// <summary>
    /// パーカードポインターオーバー
    /// </summary>
    public void onEnterPaa()
    {
        paa.transform.localScale = new Vector2(0.35f, 0.35f);

        //クリック音
        Engine.GetService<IAudioManager>().PlaySfxAsync("魔王魂 効果音 スイッチ01");
    }

    /// <summary>
    /// グーカードポインター外れ
    /// </summary>
    public void onExitGuu()
    {
        guu.transform.localScale = new Vector2(0.3f, 0.3f);
    }

    /// <summary>
    /// チョキカードポインター外れ
    /// </summary>
    public void onExitChoki()
    {
        choki.transform.localScale = new Vector2(0.3f, 0.3f);
    }

    /// <summary>
    /// パーカードポインター外れ
    /// </summary>
    public void onExitPaa()
    {
        paa.transform.localScale = new Vector2(0.3f, 0.3f);
    }

    /// <summary>
    /// グー選択
    /// </summary>
    public void onClickGuu()
    {
        // Rejects the click while the card is tweening or a pick is already being resolved.
        if (animation)
        {
            return;
        }

        // Set before forwarding so repeated clicks in the same round do nothing until
        // GameManager's tween completion clears it.
        animation = true;

        result(CommonConst.RPS_GUU);
    }

    /// <summary>
    /// チョキ選択
    /// </summary>
    public void onClickChoki()
    {
        if (animation)
        {
            return;
        }

        animation = true;

        result(CommonConst.RPS_CHOKI);
    }

    /// <summary>
    /// パー選択
    /// </summary>
    public void onClickPaa()
    {
        if (animation)
        {
            return;
        }

        animation = true;

        result(CommonConst.RPS_PAA);
    }

    /// <summary>
    /// Shared by all three click handlers. selectRPS is a CommonConst hand code from 0 to 2.
    /// </summary>
    private void result(int selectRPS)
    {
        // Looks the manager up by object name on every call, so the scene needs an object named
        // "GameManager" carrying that component.
        GameObject.Find("GameManager").GetComponent<GameManager>().result(selectRPS);

        //クリック音
        Engine.GetService<IAudioManager>().PlaySfxAsync("魔王魂 効果音 システム17");
    }
}
