// The host's part that the Unity engine plays in the game: builds the objects of the game's scene
// with the project's components, runs frames, and reads typed commands that stand for the player's
// input.
using System;
using System.Globalization;
using Naninovel;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Game
{
    /// <summary>
    /// One frame of simulated time; the wait command turns seconds into a count of these frames, so
    /// 0.5 s is 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Printed at start, for an unknown command, for a known command with the wrong number of
    /// words, and when a number fails to parse.
    /// </summary>
    const string Usage = "commands: start | enter, exit or click guu, choki or paa | bgm V | se V | novel"
        + " | drag X1 Y1 X2 Y2 | leftclick | rightclick | flash SPEED | flashend | wait SECONDS | look | quit";

    public static void Main()
    {
        Load();
        Console.WriteLine(Usage);
        string line;
        // Ends when input runs out, since ReadLine gives null, or on quit with any spaces around
        // it.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Command(line);
            }
            catch (FormatException)
            {
                // Number throws this for text that is not an invariant-culture float, such as 0,4;
                // no other exception is caught, so any other exception ends Main.
                Console.WriteLine(Usage);
            }
        }
    }

    /// <summary>Builds the game's scene and runs its first frame.</summary>
    public static void Load()
    {
        // Resets the Naninovel services, so volumes and skip mode from an earlier Load do not
        // carry over; the tests call Load once per test.
        Engine.Initialize();

        var gameManagerObject = Make("GameManager", null, 0f, 0f);
        var gameManager = gameManagerObject.AddComponent<GameManager>();

        // Card, both letter boxes and the player and target cards are prefabs: they are never
        // passed to UnityPlayer.Load, so they stay out of the scene until Instantiate copies them,
        // and commands find the copies by their (Clone) names.
        var card = Make("Card", null, 9f, 2.5f);
        var cardManager = card.AddComponent<CardManager>();
        cardManager.guu = Make("guu", card.transform, -1.5f, 0f, "guu");
        cardManager.choki = Make("choki", card.transform, 0f, 0f, "choki");
        cardManager.paa = Make("paa", card.transform, 1.5f, 0f, "paa");
        // Enumerating a Transform gives its direct children, here the three hands; the tests
        // expect this 0.3 scale before any hover.
        foreach (Transform hand in card.transform)
        {
            hand.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }
        gameManager.prefabCard = card;
        gameManager.prefabLetterBox1 = Make("LetterBox1", null, 0f, 5.7f, "letterbox");
        gameManager.prefabLetterBox2 = Make("LetterBox2", null, 0f, -5.7f, "letterbox");
        gameManager.prefabPlayerCard = Make("PlayerCard", null, -7.25f, 0f);
        gameManager.prefabPlayerCard.AddComponent<SpriteRenderer>();
        gameManager.prefabTargetCard = Make("TargetCard", null, 7.25f, 0f);
        gameManager.prefabTargetCard.AddComponent<SpriteRenderer>();
        // Each list gets its own three sprites.
        gameManager.pList = Hands();
        gameManager.tList = Hands();
        gameManager.tips = Make("Tips", null, 0f, 0f, "tips");

        var transparentBackground = Make("TransparentBackground", null, 0f, 0f);
        var heroine = Make("Heroine", transparentBackground.transform, -2.5f, -6f);
        heroine.AddComponent<CharacterViewManager>();
        transparentBackground.AddComponent<HeroineMove>().heroine = heroine;
        // Each string is one part group: its first name becomes the group object under the heroine
        // and the rest become parts inside it, so ch and sw are groups with no parts.
        foreach (var group in new[] { "bo bo1a bo1b bo2", "br br1 br2 br4 br5", "ch", "cl cl1 cl2 cl3 cl4 cl5 cl6 cl7", "ey ey1 ey6", "mo mo1 mo2 mo3 mo4 mo5", "sw" })
        {
            var names = group.Split(' ');
            var groupObject = Make(names[0], heroine.transform, 0f, 0f);
            for (int i = 1; i < names.Length; i++)
            {
                Make(names[i], groupObject.transform, 0f, 0f);
            }
        }
        // ha sits directly under the heroine and has no parts of its own.
        Make("ha", heroine.transform, 0f, 0f);

        var flash = Make("Flash", null, 0f, 0f, "white");
        flash.AddComponent<FlashController>();
        var setting = Make("Setting", null, 0f, 0f);
        setting.AddComponent<CustomSetting>();
        var novelTestButton = Make("NovelTestButton", null, 0f, 0f);
        novelTestButton.AddComponent<NovelTestButton>().gameManager = gameManagerObject;
        var setupGameObject = Make("SetupGame", null, 0f, 0f);
        var setupGame = setupGameObject.AddComponent<SetupGame>();
        setupGame.ScriptName = "MainScript";
        setupGame.Prologue = "Prologue";

        // Only these roots form the scene; the heroine and the card hands come in as their
        // children. Loading also drops any tweens left from an earlier Load.
        UnityPlayer.Load(gameManagerObject, gameManager.tips, transparentBackground, flash, setting, novelTestButton, setupGameObject);
        // This first frame runs Start on the active behaviours; the tests expect the prologue
        // script to have been started by the time Load returns.
        UnityPlayer.Frame(FrameTime);
    }

    static GameObject Make(string name, Transform parent, float x, float y, string sprite = null)
    {
        var gameObject = new GameObject(name, parent);
        // localPosition is relative to the parent, so the hands sit at x -1.5, 0 and 1.5 from the
        // card.
        gameObject.transform.localPosition = new Vector3(x, y);
        if (sprite != null)
        {
            gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        }
        return gameObject;
    }

    // Blank placeholders for the hands' art, in choki, guu, paa order.
    static Sprite[] Hands() => new[] { new Sprite { name = "choki" }, new Sprite { name = "guu" }, new Sprite { name = "paa" } };

    /// <summary>Carries out one typed command.</summary>
    public static void Command(string line)
    {
        // Runs of spaces count as one separator and edge spaces are dropped, so no word is empty;
        // a blank line gives no words and takes the empty case.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "start":
                Find<GameManager>("GameManager").OnClickGameStart();
                break;
            // A known verb whose when guard fails on the word count falls through to default and
            // prints Usage.
            case "enter" when words.Length == 2:
            case "exit" when words.Length == 2:
            case "click" when words.Length == 2:
                // Only the instantiated copy of the card prefab is in the scene, so before start
                // there is none.
                var card = GameObject.Find("Card(Clone)");
                // Builds the handler name from verb and hand, for example click guu gives
                // onClickGuu; GetMethod without binding flags sees only public methods, and an
                // unknown hand gives null and prints Usage.
                var handler = typeof(CardManager).GetMethod("on" + Title(words[0]) + Title(words[1]));
                if (card == null || handler == null)
                {
                    Console.WriteLine(card == null ? "no cards on screen" : Usage);
                    break;
                }
                // Invoked with no arguments, so the handler must take none.
                handler.Invoke(card.GetComponent<CardManager>(), null);
                break;
            case "bgm" when words.Length == 2:
                Find<CustomSetting>("Setting").SetBGM(Number(words[1]));
                break;
            case "se" when words.Length == 2:
                Find<CustomSetting>("Setting").SetSE(Number(words[1]));
                break;
            case "novel":
                Find<NovelTestButton>("NovelTestButton").OnClickNovelStart();
                break;
            case "drag" when words.Length == 5:
                var heroineMove = Find<HeroineMove>("TransparentBackground");
                // Both positions are screen pixels; one drag command gives one begin event and one
                // move event, with no end event.
                heroineMove.OnBeginDrag(new PointerEventData { position = new Vector2(Number(words[1]), Number(words[2])) });
                heroineMove.OnDrag(new PointerEventData { position = new Vector2(Number(words[3]), Number(words[4])) });
                break;
            case "leftclick":
                // Unity's mouse pointer ids are -1 for the left button and -2 for the right.
                Find<HeroineMove>("TransparentBackground").OnPointerClick(new PointerEventData { pointerId = -1 });
                break;
            case "rightclick":
                Find<HeroineMove>("TransparentBackground").OnPointerClick(new PointerEventData { pointerId = -2 });
                break;
            case "flash" when words.Length == 2:
                Find<FlashController>("Flash").FlashStart(Number(words[1]));
                break;
            case "flashend":
                Find<FlashController>("Flash").FlashEnd();
                break;
            case "wait" when words.Length == 2:
                // Rounds seconds to whole frames: 0.55 gives 33 frames, 0.005 gives 0, and a
                // negative value runs none.
                for (int frames = (int)Math.Round(Number(words[1]) / FrameTime); frames > 0; frames--)
                {
                    UnityPlayer.Frame(FrameTime);
                }
                break;
            case "look":
                // Parents are listed before their children; inactive objects and everything under
                // them are left out.
                foreach (var gameObject in UnityPlayer.ActiveObjects())
                {
                    var position = gameObject.transform.position;
                    var scale = gameObject.transform.localScale;
                    var renderer = gameObject.GetComponent<SpriteRenderer>();
                    // Invariant formatting with up to two decimals, for example Heroine at (-2.5,
                    // -6) scale 1; objects without a SpriteRenderer get no sprite part.
                    Console.WriteLine(FormattableString.Invariant($"{gameObject.name} at ({position.x:0.##}, {position.y:0.##}) scale {scale.x:0.##}")
                        + (renderer == null ? "" : FormattableString.Invariant($" sprite {renderer.sprite?.name ?? "none"} alpha {renderer.color.a:0.##}")));
                }
                break;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }

    /// <summary>
    /// The named object must be active, since GameObject.Find returns null otherwise; this call
    /// then throws NullReferenceException, which Main does not catch.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Capitalises the first letter only, so paa gives Paa; callers pass split words, which are
    /// never empty.
    /// </summary>
    static string Title(string word) => char.ToUpperInvariant(word[0]) + word.Substring(1);
}
