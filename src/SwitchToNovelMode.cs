using Naninovel;
using UniRx.Async;

/// <summary>
/// ノベルモードへ切り替え: Naninovel's script player plays script ScriptName from label Label.
/// </summary>
public class SwitchToNovelMode
{
    public string ScriptName;
    public string Label;

    public UniTask ExecuteAsync()
    {
        return Engine.GetService<IScriptPlayer>().PlayAsync(ScriptName, Label);
    }
}
