/*
 * Runs one rock-paper-scissors round at a time against the heroine. gameStart clears the previous
 * round, spawns the selection card and two letterboxes, tweens them in, and shows the heroine for
 * the current counter. A CardManager click calls result. result rolls the outcome first, then
 * chooses the opponent's hand to fit it, slides both cards in, and 1.5 s later hands off to a
 * draw, win or lose routine. A draw returns the selection card for another pick. A win or a loss
 * updates a counter and the G_WinCount variable, retracts the letterboxes, hides the heroine and
 * switches to a Naninovel script labelled with a counter. A win also sets winFlg, so the next
 * gameStart call plays the win view instead of a round.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Naninovel;
using UniRx.Async;

public class GameManager : MonoBehaviour
{
    //ゲームの状態
    bool gameStartFlg;
    /// <summary>
    /// Set by resultWin and cleared by winShow, so after a win gameStart alternates between the win
    /// view and a new round.
    /// </summary>
    bool winFlg;

    //自身の残機
    int playerZanki;

    //敵の残機　※デバッグ用
    public int targetZanki;

    //あいこ時のグー・チョキ・パーPrefab
    public GameObject prefabCard;

    //レターボックスPrefab
    public GameObject prefabLetterBox1;
    /// <summary>
    /// letterBox1 tweens to y 4.4 and letterBox2 to y -4.4 when a round opens; letterBoxBack moves
    /// them to 5.7 and -5.7.
    /// </summary>
    public GameObject prefabLetterBox2;

    //自身のグー・チョキ・パーPrefab
    public GameObject prefabPlayerCard;

    //敵のグー・チョキ・パーPrefab
    public GameObject prefabTargetCard;

    //残機Prefab
    public GameObject prefabZanki;

    //黒画背景
    public GameObject bkBlack;

    //グー・チョキ・パー用Srite
    public Sprite[] pList;
    /// <summary>
    /// Indexed by hand code 0 to 2, so each array needs at least three sprites ordered like
    /// CommonConst.
    /// </summary>
    public Sprite[] tList;

    //Tipsオブジェクト
    public GameObject tips;

    //あいこ時のグー・チョキ・パー
    GameObject card;

    //レターボックス
    GameObject letterBox1;
    GameObject letterBox2;

    //自身のグー・チョキ・パー
    GameObject playerCard;

    //敵のグー・チョキ・パー
    GameObject targetCard;

    //ヒロインオブジェクト
    GameObject transparentBackground;

    /// <summary>
    /// Both counters reset only here, once per component lifetime. targetZanki also picks the
    /// heroine's stage in CharacterViewManager.Show.
    /// </summary>
    void Start()
    {
        playerZanki = 3;
        targetZanki = 7;
        // The heroine controller is found by object name and reused by every later call.
        transparentBackground = GameObject.Find("TransparentBackground");
    }

    void Update()
    {

    }

    public void OnClickGameStart()
    {
        gameStart();
    }

    /// <summary>
    /// スマートフォン向けゲームスタート
    /// </summary>
    public void gameStart()
    {
        // Runs when the previous round ended in a win: it shows the win view and starts no new
        // round.
        if (winFlg)
        {
            winShow();
            return;
        }

        tips.SetActive(false);

        // Cards and letterboxes from the previous round are removed here; Destroy on a null field
        // is ignored on the first start.
        Destroy(card);
        Destroy(playerCard);
        Destroy(targetCard);
        Destroy(letterBox1);
        Destroy(letterBox2);

        gameStartFlg = true;

        //あいこ時のグー・チョキ・パーを生成
        card = Instantiate(prefabCard);

        //レターボックス生成
        letterBox1 = Instantiate(prefabLetterBox1);
        letterBox2 = Instantiate(prefabLetterBox2);

        //レターボックス移動
        letterBox1.transform.DOMove(new Vector2(0.0f, 4.4f), 0.5f);
        letterBox2.transform.DOMove(new Vector2(0.0f, -4.4f), 0.5f);

        //キャラクター初期化
        transparentBackground.GetComponent<HeroineMove>().RpsViewStart(targetZanki);

        //あいこ時のグー・チョキ・パーを画面右端に移動
        CardManager cardManager = card.GetComponent<CardManager>();
        // Locks the card's clicks until it reaches (3.7, 2.5) after 0.5 s; the completion callback
        // unlocks it.
        cardManager.animation = true;
        card.transform.DOMove(new Vector2(3.7f, 2.5f), 0.5f).OnComplete
        (
            () =>
            {
                cardManager.animation = false;
            }
        );
    }

    /// <summary>
    /// 勝利演出
    /// </summary>
    void winShow()
    {
        winFlg = false;

        //勝利誓い表示
        transparentBackground.GetComponent<HeroineMove>().ViewStart(targetZanki);
        tips.SetActive(true);
    }

    /// <summary>
    /// あいこ
    /// </summary>
    public void drawStart()
    {
        //あいこ時のグー・チョキ・パーを画面右端に移動
        CardManager cardManager = card.GetComponent<CardManager>();
        // Used after a draw. The card was sent to x 9 by result and comes back here with clicks
        // locked until it arrives.
        cardManager.animation = true;
        card.transform.DOMove(new Vector2(3.7f, 2.5f), 0.5f).OnComplete
        (
            () =>
            {
                cardManager.animation = false;
            }
        );
    }

    /// <summary>
    /// Called by CardManager with the player's hand code. The outcome is decided before the
    /// opponent's hand, and that hand is chosen to fit the outcome.
    /// </summary>
    public void result(int selectRPS)
    {
        int targetRPS = 0;
        int result = 0;

        // A draw's cards are removed before the next pick's are made.
        Destroy(playerCard);
        Destroy(targetCard);
        // Fresh player and opponent cards are made for each pick, so the tweens below never act on
        // a card from an earlier pick.
        playerCard = Instantiate(prefabPlayerCard);
        targetCard = Instantiate(prefabTargetCard);

        //勝敗時ランダムで演出を変更する
        switch (Random.Range(0, 10))
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                result = CommonConst.WIN;
                break;

            case 8:
                result = CommonConst.DRAW;
                break;

            case 9:
                result = CommonConst.LOSE;
                break;

            default:
                break;
        }

        // Example: the player picks GUU (1). A win makes the opponent CHOKI (0), a loss makes it
        // PAA (2), and a draw copies GUU.
        if (result == CommonConst.WIN)
        {
            if (selectRPS == CommonConst.RPS_CHOKI)
            {
                targetRPS = CommonConst.RPS_PAA;
            }
            else if (selectRPS == CommonConst.RPS_GUU)
            {
                targetRPS = CommonConst.RPS_CHOKI;
            }
            else if (selectRPS == CommonConst.RPS_PAA)
            {
                targetRPS = CommonConst.RPS_GUU;
            }
        }
        else if (result == CommonConst.LOSE)
        {
            if (selectRPS == CommonConst.RPS_CHOKI)
            {
                targetRPS = CommonConst.RPS_GUU;
            }
            else if (selectRPS == CommonConst.RPS_GUU)
            {
                targetRPS = CommonConst.RPS_PAA;
            }
            else if (selectRPS == CommonConst.RPS_PAA)
            {
                targetRPS = CommonConst.RPS_CHOKI;
            }
        }
        else if (result == CommonConst.DRAW)
        {
            targetRPS = selectRPS;
        }
        

        //あいこ時のグー・チョキ・パーを画面外に移動
        card.transform.DOMove(new Vector2(9f, 2.5f), 0.5f);
        rpsSet(selectRPS, targetRPS);
        // Each sequence gets its own 0.5 s delay, and reassigning seq does not stop the first one,
        // so both cards slide in together from 0.5 s to 1.0 s.
        var seq = DOTween.Sequence();
        seq.Append(targetCard.transform.DOMoveX(3.0f, 0.5f)).SetDelay(0.5f);
        seq = DOTween.Sequence();
        seq.Append(playerCard.transform.DOMoveX(-3.0f, 0.5f)).SetDelay(0.5f);

        // The sound is timed to the moment the cards start sliding.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            //グー・チョキ・パー出現音
            Engine.GetService<IAudioManager>().PlaySfxAsync("魔王魂 効果音 点火03");
        });

        // Fires 0.5 s after the slide-in ends. The lambda captures the local result, so later
        // picks cannot change which routine runs.
        DOVirtual.DelayedCall(1.5f, () =>
        {
            if (result == CommonConst.WIN)
            {
                resultWin();
            }
            if (result == CommonConst.LOSE)
            {
                resultLose();
            }
            if (result == CommonConst.DRAW)
            {
                resultDraw();
            }
        });
    }

    private void resultDraw()
    {
        var seq = DOTween.Sequence();
        // Both cards slide out to ±7.25 after a further 0.5 s delay.
        seq.Append(targetCard.transform.DOMoveX(7.25f, 0.5f)).SetDelay(0.5f);
        seq = DOTween.Sequence();
        seq.Append(playerCard.transform.DOMoveX(-7.25f, 0.5f)).SetDelay(0.5f);

        // drawStart runs 1.5 s later, after the slide-out has finished, and unlocks the selection
        // card when it returns.
        DOVirtual.DelayedCall(1.5f, () =>
        {
            //あいこ時のグー・チョキ・パーを戻す
            drawStart();
        });
    }

    private void resultWin()
    {
        var seq = DOTween.Sequence();
        seq.Append(targetCard.transform.DOMoveX(7.25f, 0.5f)).SetDelay(0.5f);
        seq = DOTween.Sequence();
        seq.Append(playerCard.transform.DOMoveX(-7.25f, 0.5f)).SetDelay(0.5f);
        // Example: 7 becomes 6, "6" is stored in G_WinCount, and the WinScript label "6" is read
        // when the delayed call runs.
        targetZanki--;

        Engine.GetService<ICustomVariableManager>().SetVariableValue("G_WinCount", targetZanki.ToString());

        DOVirtual.DelayedCall(1.5f, () =>
        {
            //レターボックスを戻す
            letterBoxBack();
            //Heroine非表示
            transparentBackground.GetComponent<HeroineMove>().hide();
            //あいこ勝利スクリプト呼び出し
            new SwitchToNovelMode { ScriptName = "WinScript", Label = targetZanki.ToString() }.ExecuteAsync().Forget();
        });

        // Set at once, before the delayed switch to novel mode, so the next gameStart call shows
        // the win view.
        winFlg = true;
    }

    private void resultLose()
    {
        var seq = DOTween.Sequence();
        seq.Append(targetCard.transform.DOMoveX(7.25f, 0.5f)).SetDelay(0.5f);
        seq = DOTween.Sequence();
        seq.Append(playerCard.transform.DOMoveX(-7.25f, 0.5f)).SetDelay(0.5f);
        // Only the player counter changes. G_WinCount is rewritten with the unchanged targetZanki,
        // and LoseScript is labelled by playerZanki, for example 3 becomes "2".
        playerZanki--;

        Engine.GetService<ICustomVariableManager>().SetVariableValue("G_WinCount", targetZanki.ToString());

        DOVirtual.DelayedCall(1.5f, () =>
        {
            //レターボックスを戻す
            letterBoxBack();
            //Heroine非表示
            transparentBackground.GetComponent<HeroineMove>().hide();
            //あいこ敗北スクリプト呼び出し
            new SwitchToNovelMode { ScriptName = "LoseScript", Label = playerZanki.ToString() }.ExecuteAsync().Forget();
        });
    }

    /// <summary>
    /// レターボックスを通常状態に戻す
    /// </summary>
    private void letterBoxBack()
    {
        letterBox1.transform.DOMove(new Vector2(0.0f, 5.7f), 0.5f);
        letterBox2.transform.DOMove(new Vector2(0.0f, -5.7f), 0.5f);
    }

    /// <summary>
    /// グー・チョキ・パー用Srite変更
    /// </summary>
    /// <param name="pResult">自身のグー、チョキ、パーを決める</param>
    /// <param name="tResult">敵のグー、チョキ、パーを決める</param>
    private void rpsSet(int pResult,  int tResult)
    {
        // Both indices must be hand codes 0 to 2; any other value throws IndexOutOfRangeException.
        playerCard.GetComponent<SpriteRenderer>().sprite = pList[pResult];
        targetCard.GetComponent<SpriteRenderer>().sprite = tList[tResult];
    }
}
