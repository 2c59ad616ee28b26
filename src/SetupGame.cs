/*
 * At scene start, sets Naninovel skip mode to Everything and the base text reveal speed to 0.9. It
 * then switches to novel mode at the inspector's Prologue label in ScriptName, without awaiting.
 */
using UnityEngine;
using Naninovel;
using UniRx.Async;

public class SetupGame : MonoBehaviour
{
    public bool loadFlg;

    public string ScriptName;
    public string Prologue;

    void Start()
    {
        NaninovelInitial();
    }

    private void NaninovelInitial()
    {
        //基本設定
        ////既読無視オフ
        Engine.GetService<IScriptPlayer>().SkipMode = PlayerSkipMode.Everything;
        ////会話速度初期化
        Engine.GetService<ITextPrinterManager>().BaseRevealSpeed = 0.9f;

        ////プロローグ起動
        new SwitchToNovelMode { ScriptName = ScriptName, Label = Prologue}.ExecuteAsync().Forget();
    }
}
