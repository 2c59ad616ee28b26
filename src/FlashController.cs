using UnityEngine;

/// <summary>
/// White flash that fades out by itself each frame after FlashStart.
/// </summary>
public class FlashController : MonoBehaviour
{
    //画像情報
    SpriteRenderer img;

    //フェード速度
    float coefficient = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        //画像情報を取得
        img = GetComponent<SpriteRenderer>();
        //透明な状態にする
        img.color = Color.clear;
    }

    // Update is called once per frame
    void Update()
    {
        //Color.Lerp(A, B, t)で徐々に透明に近づける
        img.color = Color.Lerp(img.color, Color.clear, Time.deltaTime * coefficient);
    }

    /// <summary>
    /// フラッシュを開始する
    /// </summary>
    public void FlashStart(float coefficient = 1.0f)
    {
        // The given speed stays in effect for later flashes until FlashStart is called again.
        this.coefficient = coefficient;

        //白色にする
        img.color = new Color(1, 1, 1, 1f);
    }

    public void FlashEnd()
    {
        //透明にする
        img.color = Color.clear;
    }
}
