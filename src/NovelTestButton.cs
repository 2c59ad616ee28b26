/*
 * Button handler that switches Naninovel to novel mode at the "Test" label of "TestScript",
 * without awaiting.
 */
using Naninovel;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Async;

public class NovelTestButton : MonoBehaviour
{
    public string ScriptName = "TestScript";
    public string Label = "Test";

    public GameObject gameManager;

    public void OnClickNovelStart()
    {
        new SwitchToNovelMode { ScriptName = "TestScript", Label = "Test" }.ExecuteAsync().Forget();
    }
}
