/*
 * Slider callbacks for background music and sound effect volume. Each sets the matching Naninovel
 * volume, sets skip mode to Everything, and starts a settings save without awaiting it.
 */
using UnityEngine;
using UnityEngine.UI;
using Naninovel;

public class CustomSetting : MonoBehaviour
{
    GameObject bgmSlider;
    GameObject seSlider;

    public void SetBGM(float volume)
    {
        var audioManager = Engine.GetService<IAudioManager>();

        // volume is written unchanged, so the slider's range must already match what the audio
        // manager expects.
        Debug.Log("BGM2b = " + volume);

        //ボリューム調整
        audioManager.BgmVolume = volume;

        //既読無視オフ
        Engine.GetService<IScriptPlayer>().SkipMode = PlayerSkipMode.Everything; 

        //設定の保存
        Engine.GetService<IStateManager>().SaveSettingsAsync();
    }

    public void SetSE(float volume)
    {
        var audioManager = Engine.GetService<IAudioManager>();

        Debug.Log("SFX2b = " + volume);

        //ボリューム調整
        audioManager.SfxVolume = volume;

        //既読無視オフ
        Engine.GetService<IScriptPlayer>().SkipMode = PlayerSkipMode.Everything;

        //設定の保存
        Engine.GetService<IStateManager>().SaveSettingsAsync();
    }
}
