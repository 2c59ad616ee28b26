/*
 * Places the heroine object and lets the player drag it vertically. RpsViewStart parks it at
 * (-2.5, -6) for a round. ViewStart puts it at y 6.1 and, after 1.5 s, tweens it to -6.1 over 3 s,
 * blocking input meanwhile. Each drag moves it by the pointer's vertical change since the last
 * event, clamped to ±6.1. After that tween, one right-click hides it and opens Win2Script labelled
 * with GameManager's counter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UniRx.Async;

public class HeroineMove : MonoBehaviour, IDragHandler, IPointerClickHandler, IBeginDragHandler
{
    //ドラッグ開始地点
    Vector3 pos;

    public GameObject heroine;

    //オート演出中の移動上限値
    private float maxmin = 6.1f;

    //タップ無効（演出）
    bool animation;

    //途離れる〜あいこになるまで右クリック無効
    bool rightClick;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// タップ無関係で非表示
    /// </summary>
    public void hide()
    {
        heroine.SetActive(false);
    }

    public void RpsViewStart(int n)
    {
        heroine.GetComponent<CharacterViewManager>().Show(n);
        // This local pos shadows the drag field, so the stored drag position is untouched.
        Vector3 pos = heroine.transform.position;
        pos.x = -2.5f;
        pos.y = -6.0f;
        heroine.transform.position = pos;
        heroine.SetActive(true);
    }

    /// <summary>
    /// ヒロインオートスタート演出
    /// </summary>
    public void ViewStart(int n)
    {
        heroine.GetComponent<CharacterViewManager>().Show(n);
        Vector3 pos = heroine.transform.position;
        pos.y = maxmin;
        heroine.transform.position = pos;
        heroine.SetActive(true);
        // Blocks drag and click until the tween's completion callback runs.
        animation = true;

        heroine.transform
        .DOMoveY(-maxmin, 3)
        .SetEase(Ease.InOutCubic) //オートスクロールの演出を待つ
        .SetDelay(1.5f)
        .OnComplete
        (
            () =>
            {
                animation = false;
                // Armed only by a finished ViewStart tween and cleared on use, so each win view
                // accepts one right-click.
                rightClick = true;
            }
        );
    }
    //ドラッグスタート時処理
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (animation)
        {
            return;
        }

        //ドラッグを開始した位置を取得
        pos = Camera.main.ScreenToWorldPoint(eventData.position);
        //位置情報のzを０にする
        pos.z = 0.0f;
        // Only pos.y is read later, so zeroing x and z has no effect on movement.
        pos.x = 0.0f;
    }

    //ドラッグ時処理
    public void OnDrag(PointerEventData eventData)
    {
        if (animation)
        {
            //演出中もドラッグ位置を更新（演出後に続けたドラッグで古い位置を使わない）
            pos = Camera.main.ScreenToWorldPoint(eventData.position);
            return;
        }

        //ヒロインが表示されていない場合処理なし
        if (!heroine.activeSelf)
        {
            return;
        }

        //マウスの位置座標取得
        var mousePos = Camera.main.ScreenToWorldPoint(eventData.position);
        //位置情報を０にする
        mousePos.z = 0;
        mousePos.x = 0;

        // Example: the previous y is 1.0 and the pointer is now at 1.4, so mousePos.y is 0.4 and
        // the heroine rises 0.4. x is zeroed, so there is no horizontal movement.
        mousePos.y -= pos.y;

        //移動先指定
        Vector3 heroinePosition = heroine.transform.position + mousePos;

        // The ±6.1 bounds match the start and end points of the ViewStart tween.
        if (maxmin < heroinePosition.y)
        {
            heroinePosition.y = maxmin;
        }
        if (-maxmin > heroinePosition.y)
        {
            heroinePosition.y = -maxmin;
        }
        //heroineを移動させる
        heroine.transform.position = heroinePosition;
        Debug.Log("y = " + heroine.transform.position);


        //ドラッグ位置を修正
        pos = Camera.main.ScreenToWorldPoint(eventData.position);
    }

    //ドラッグ終了時処理
    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (animation)
        {
            return;
        }

        //ヒロインが表示されていない場合処理なし
        if (!heroine.activeSelf)
        {
            return;
        }

        int button = eventData.pointerId;

        // -2 is the id Unity's pointer input module gives the right mouse button; other buttons
        // fall through and do nothing.
        if (button == -2)
        {
            if (!rightClick)
            {
                return;
            }

            rightClick = false;
            heroine.SetActive(false);
            // Reads the counter from the GameManager found by object name so the script label
            // matches the current stage.
            GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            new SwitchToNovelMode { ScriptName = "Win2Script", Label = gameManager.targetZanki.ToString()}.ExecuteAsync().Forget();
        }
    }

}
