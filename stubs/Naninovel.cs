// Stand-in for the Naninovel engine: its services keep the settings the game's scripts set, and print
// what a player would see or hear (a sound effect, a story script started, a variable set, settings
// saved). The story scripts and sounds themselves are content this project does not hold.
using System.Globalization;
using UniRx.Async;

namespace Naninovel
{
    public enum PlayerSkipMode
    {
        ReadOnly,
        Everything,
    }

    public interface IAudioManager
    {
        float BgmVolume { get; set; }
        float SfxVolume { get; set; }
        UniTask PlaySfxAsync(string path);
    }

    public interface IScriptPlayer
    {
        PlayerSkipMode SkipMode { get; set; }
        UniTask PlayAsync(string scriptName, string label);
    }

    public interface ITextPrinterManager
    {
        float BaseRevealSpeed { get; set; }
    }

    public interface IStateManager
    {
        UniTask SaveSettingsAsync();
    }

    public interface ICustomVariableManager
    {
        void SetVariableValue(string name, string value);
    }

    public static class Engine
    {
        static Services services = new Services();

        /// <summary>Starts the engine afresh, as at the game's start.</summary>
        public static void Initialize() => services = new Services();

        public static T GetService<T>() where T : class => services as T;
    }

    class Services : IAudioManager, IScriptPlayer, ITextPrinterManager, IStateManager, ICustomVariableManager
    {
        public float BgmVolume { get; set; } = 1f;
        public float SfxVolume { get; set; } = 1f;
        public PlayerSkipMode SkipMode { get; set; }
        public float BaseRevealSpeed { get; set; } = 1f;

        public UniTask PlaySfxAsync(string path)
        {
            Print("sfx " + path + " at volume " + SfxVolume.ToString(CultureInfo.InvariantCulture));
            return default;
        }

        public UniTask PlayAsync(string scriptName, string label)
        {
            Print("script " + scriptName + " from label " + label);
            return default;
        }

        public UniTask SaveSettingsAsync()
        {
            Print("settings saved");
            return default;
        }

        public void SetVariableValue(string name, string value) => Print("variable " + name + " = " + value);

        static void Print(string line) => System.Console.WriteLine("Naninovel: " + line);
    }
}
