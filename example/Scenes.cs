/*
 * Builds each named scene in code. Host sets Build as Engine.BuildScene, and Engine.Frame calls it
 * when a scene load is pending. Each builder makes GameObjects through Make and its helpers, adds
 * the game's behaviours and fills their public fields with other objects built here, so those
 * references are in place when Start runs later in the same frame. Objects made inactive get no
 * Start or Update until a script activates them. Toggles is the only shared state: MakeToggle
 * fills it, and Host's toggle command looks up the handler to call after flipping isOn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes MainMenu, SelectMode and Game in code, as the Unity editor's scene files would:
/// the objects each scene's scripts use, their public fields set. No art.
/// </summary>
public static class Scenes
{
    /// <summary>The handler each scene wires to a Toggle, as its On Value Changed event would.</summary>
    public static readonly Dictionary<Toggle, Action> Toggles = new Dictionary<Toggle, Action>();

    /// <summary>
    /// An unknown name throws ArgumentException only after Engine.Frame has already removed the old
    /// scene's top-level objects.
    /// </summary>
    public static void Build(string sceneName)
    {
        // The table is cleared first, so handlers for toggles of an earlier scene do not stay
        // behind; only SelectMode adds entries.
        Toggles.Clear();
        switch (sceneName)
        {
            case "MainMenu":
                BuildMainMenu();
                break;
            case "SelectMode":
                BuildSelectMode();
                break;
            case "Game":
                BuildGame();
                break;
            default:
                throw new ArgumentException("no scene " + sceneName);
        }
    }

    private static void BuildMainMenu()
    {
        var canvas = Make("MainMenuCanvas");
        var menu = canvas.AddComponent<MainMenuCanvas>();
        menu.AboutDialog = Dialog<AboutDialogBehaviour>("AboutDialog", canvas, "About");
        menu.MessageDialog = Dialog<MessageDialogBehaviour>("MessageDialog", canvas, "News in this version");
        menu.RateNagDialog = Dialog<RateNagDialogBehaviour>("RateNagDialog", canvas, "Rate the game?");
        menu.StarburstImage = Make("Starburst", canvas).AddComponent<Image>();
        menu.DebugText = MakeText("DebugText", canvas, "");
        menu.SignInButton = Make("SignInButton", canvas);
        menu.OnlineButton = Make("OnlineButton", canvas);
        // The stars sit at x -300 and 300, and each is told its side through MakeStar.
        menu.ShootingStarLeft = MakeStar("ShootingStarLeft", -300, false);
        menu.ShootingStarRight = MakeStar("ShootingStarRight", 300, true);

        var sign = Make("Sign");
        var animation = sign.AddComponent<MenuSignAnimationBehaviour>();
        animation.Image = Make("SignImage", sign);
        // The clicked image starts hidden, while the plain image is shown.
        animation.ClickedImage = Make("SignClickedImage", sign, false);
        // Only logs, so the host's output shows when the sign animation has ended.
        animation.AnimationFinished += (sender, e) => Engine.Log("sign animation finished");
    }

    private static void BuildSelectMode()
    {
        var canvas = Make("SelectModeCanvas");
        canvas.AddComponent<MenuCanvasBehaviour>().PreviousScene = "MainMenu";
        // One button per ModeType value, named after it (NormalButton, TimeButton, BonusButton),
        // so a new enum member also gets a button leading to Game.
        foreach (ModeType modeType in Enum.GetValues(typeof(ModeType)))
        {
            var button = Make(modeType + "Button", canvas).AddComponent<MenuButtonBehaviour>();
            button.TargetScene = "Game";
            button.ModeType = modeType;
        }

        // The dialog starts inactive, and its toggles are inactive in the hierarchy until it is
        // shown.
        var options = Make("OptionsDialog", canvas, false);
        var dialog = options.AddComponent<OptionsDialogBehavior>();
        // The method groups bind to this dialog instance, so the host's toggle command calls that
        // instance's handler.
        dialog.PostScoreToggle = MakeToggle("PostScoreToggle", options, dialog.TogglePostScoreChanged);
        dialog.SoundToggle = MakeToggle("SoundToggle", options, dialog.ToggleSoundChanged);

        var highscore = Make("Highscore", canvas);
        highscore.AddComponent<HighscoreBehaviour>().HighscoreText = highscore.AddComponent<Text>();
    }

    private static void BuildGame()
    {
        var camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        // GameBehaviour sits on the camera object, next to the Camera and AudioSource added just
        // before it.
        var game = camera.AddComponent<GameBehaviour>();

        game.CoinGameBack = Make("CoinGameBack");
        var coin = Make("Coin");
        coin.AddComponent<CoinBehaviour>();
        coin.AddComponent<Rigidbody2D>();
        // Engine.Prefab takes the template coin out of the scene, so the template itself never
        // gets Start or Update; the columns receive the same template.
        game.CoinPrefab = Engine.Prefab(coin);

        // The array length sets the number of scoring slots and diode sets. Index i is cast to
        // SlotType, so the five entries line up with Slot1 to Slot5.
        var values = new[] { 1, 3, 7, 2, 1 };
        var slots = new List<GameObject>();
        game.BonusSlots = new GameObject[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            // x = -1.6 + 0.8i gives -1.6, -0.8, 0, 0.8 and 1.6 at y -2.6. The diodes reuse the
            // slot's x and sit higher, at y -2.3.
            var slot = Make("Slot" + (i + 1), null, true, -1.6f + 0.8f * i, -2.6f).AddComponent<SlotSensorBehaviour>();
            slot.SlotType = (SlotType)i;
            slot.Value = values[i];
            slots.Add(slot.gameObject);

            game.BonusSlots[i] = Make("Diodes" + (i + 1), null, true, slot.transform.position.x, -2.3f);
            var diodes = game.BonusSlots[i].AddComponent<SlotDiodesBehaviour>();
            diodes.SlotType = (SlotType)i;
            diodes.WhiteDiodes = new[] { Make("White1", game.BonusSlots[i], false), Make("White2", game.BonusSlots[i], false), Make("White3", game.BonusSlots[i], false) };
            diodes.GreenDiode = Make("Green", game.BonusSlots[i], false);
            diodes.GreenHitDiodes = Make("GreenHit", game.BonusSlots[i], false);
        }
        // The return slots are appended after the scoring ones, so Slots holds nine entries, with
        // the scoring slots at indexes 0 to 4 in order.
        slots.Add(MakeSlot("ReturnLeft", s => s.IsLeftReturn = true));
        slots.Add(MakeSlot("ReturnRight", s => s.IsRightReturn = true));
        slots.Add(MakeSlot("ReturnLeftFull", s => s.IsLeftReturnFull = true));
        slots.Add(MakeSlot("ReturnRightFull", s => s.IsRightReturnFull = true));
        game.Slots = slots.ToArray();

        game.Pins = new GameObject[3];
        for (int i = 0; i < game.Pins.Length; i++)
        {
            game.Pins[i] = Make("Pin" + (i + 1));
            game.Pins[i].AddComponent<PinBehaviour>();
        }

        game.CoinColumns = new GameObject[14];
        for (int i = 0; i < game.CoinColumns.Length; i++)
        {
            // Columns 1 to 7 start at -2.1 and columns 8 to 14 at 0.3, each 0.3 apart: i=6 gives
            // -0.3 and i=7 gives 0.3, which leaves a gap in the middle.
            var column = game.CoinColumns[i] = Make("CoinColumn" + (i + 1), null, true, (i < 7 ? -2.1f : 0.3f) + 0.3f * (i % 7), 0.5f);
            var behaviour = column.AddComponent<CoinColumnBehaviour>();
            behaviour.CoinPrefab = game.CoinPrefab;
            behaviour.Coins = MakeStack(column, 12);
            behaviour.CoinColumnTop = MakeColumnTop(column);
        }
        // The return columns sit outside both groups, at x ±2.4, and hold 4 coins instead of 12.
        game.CoinColumnReturnLeft = MakeReturnColumn("CoinColumnReturnLeft", -2.4f, game.CoinPrefab);
        game.CoinColumnReturnRight = MakeReturnColumn("CoinColumnReturnRight", 2.4f, game.CoinPrefab);

        game.BottomSensor = Make("BottomSensor");
        game.BottomSensor.AddComponent<BottomSensorBehaviour>();
        game.MissSensors = new[] { Make("MissSensor") };
        game.MissSensors[0].AddComponent<MissSensorBehaviour>();

        game.Force = Make("Force", null, true, 2.2f, -3.4f);
        var force = game.Force.AddComponent<ForceBehaviour>();
        force.ForceTop = Make("ForceTop", game.Force);
        force.RedButtonOn = Make("RedButtonOn", game.Force, false);
        // The red button gets only a collider; no field keeps it.
        Make("RedButton", game.Force).AddComponent<Collider2D>();

        game.Front = Make("Front");
        game.FrontBonus = Make("FrontBonus");

        game.ButtonPanel = Make("ButtonPanel", null, true, 0, -4.2f);
        var buttons = game.ButtonPanel.AddComponent<ButtonPanelBehaviour>();
        buttons.RestartButtonOn = MakeButton("RestartButton", game.ButtonPanel, -1f);
        buttons.BackButtonOn = MakeButton("BackButton", game.ButtonPanel, 0f);
        buttons.MenuButtonOn = MakeButton("MenuButton", game.ButtonPanel, 1f);

        // It is made with a RectTransform rather than through Make, so it gets no parent, position
        // or active setting here.
        game.ScorePanel = new GameObject("ScorePanel", typeof(RectTransform));
        game.ScorePanel.AddComponent<ScorePanelBehaviour>().ScoreText = MakeText("ScoreText", game.ScorePanel, "000");
        game.TimeCoinsPanel = new GameObject("TimeCoinsPanel", typeof(RectTransform));
        game.TimeCoinsPanel.AddComponent<TimeCoinsPanelBehaviour>().DisplayText = MakeText("CoinsText", game.TimeCoinsPanel, "");

        // The dialog starts inactive; its children are created active, so they show as soon as the
        // dialog is activated.
        game.GameOverDialog = Make("GameOverDialog", null, false);
        var gameOver = game.GameOverDialog.AddComponent<GameOverBehaviour>();
        gameOver.ScoreText = MakeText("GameOverScoreText", game.GameOverDialog, "");
        gameOver.HighText = MakeText("HighText", game.GameOverDialog, "");
        gameOver.ModeText = MakeText("ModeText", game.GameOverDialog, "");
        gameOver.FailedText = MakeText("FailedText", game.GameOverDialog, "");
        gameOver.HighscoreImage = Make("NewHighscoreImage", game.GameOverDialog).AddComponent<Image>();
        gameOver.ScorePanel = Make("GameOverScorePanel", game.GameOverDialog);
        gameOver.HighPanel = Make("GameOverHighPanel", game.GameOverDialog);
        gameOver.ScorePostedPanel = Make("ScorePostedPanel", game.GameOverDialog);
        gameOver.SignInPanel = Make("SignInPanel", game.GameOverDialog);
        MakeText("SignInText", gameOver.SignInPanel, "Sign in to post scores");

        game.Tutorial = Make("Tutorial", null, false);
        var tutorial = game.Tutorial.AddComponent<TutorialBehaviour>();
        tutorial.Image = Make("TutorialImage", game.Tutorial);
        tutorial.BonusImage = Make("TutorialBonusImage", game.Tutorial);

        game.BonusSound = new AudioClip("BonusSound");
        game.ClickSound = new AudioClip("ClickSound");
        game.CoinSound = new AudioClip("CoinSound");
        game.CoinDelayedSound = new AudioClip("CoinDelayedSound");
        game.FinishedSound = new AudioClip("FinishedSound");
        game.TapSound = new AudioClip("TapSound");
        game.PlingSound = new AudioClip("PlingSound");

        // Driven by no script of the game; here to be clicked.
        var score = Make("Score").AddComponent<ScoreBehaviour>();
        score.Text = MakeText("ScoreValue", score.gameObject, "0");
        score.TextShadow = MakeText("ScoreShadow", score.gameObject, "0");
        score.Pluss = MakeText("ScorePluss", score.gameObject, "+");
        var time = Make("TimeBar").AddComponent<TimeBehaviour>();
        time.TimeFinished += (sender, e) => Engine.Log("time finished");
        // It is made with a RectTransform and parented by hand, because Make adds no
        // RectTransform.
        time.Foreground = new GameObject("TimeForeground", typeof(RectTransform));
        time.Foreground.transform.parent = time.transform;
        time.ForegroundDisabled = Make("TimeDisabled", time.gameObject, false);
        var fade = Make("FadeText").AddComponent<FadeTextBehaviour>();
        fade.TheText = MakeText("FadeTextText", fade.gameObject, "Bonus!");
        // The text object is hidden, while FadeText itself stays active.
        fade.TheText.gameObject.SetActive(false);
    }

    /// <summary>
    /// With the defaults, an object is top-level, active and at the origin. The parent is set
    /// before the position, so x and y are positions in the world.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = new Vector3(x, y, 0);
        // SetActive runs last. Passing false keeps the object out of Engine.Frame's Start and
        // Update until a script activates it.
        gameObject.SetActive(active);
        return gameObject;
    }

    private static Text MakeText(string name, GameObject parent, string text)
    {
        var component = Make(name, parent).AddComponent<Text>();
        component.text = text;
        return component;
    }

    /// <summary>
    /// Returns the dialog's GameObject, not the T component. The object starts inactive and has a
    /// child label named after it with "Text" appended, for example AboutDialogText.
    /// </summary>
    private static GameObject Dialog<T>(string name, GameObject parent, string text) where T : MonoBehaviour, new()
    {
        var dialog = Make(name, parent, false);
        dialog.AddComponent<T>();
        MakeText(name + "Text", dialog, text);
        return dialog;
    }

    private static GameObject MakeStar(string name, float x, bool isRightSide)
    {
        var star = Make(name, null, true, x, 0);
        // Alpha 0 makes the star start out invisible.
        star.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        star.AddComponent<MenuShootingStarBehaviour>().IsRightSide = isRightSide;
        return star;
    }

    private static Toggle MakeToggle(string name, GameObject parent, Action changed)
    {
        var toggle = Make(name, parent).AddComponent<Toggle>();
        // Assigning by indexer means a second call for the same toggle replaces its handler
        // instead of throwing.
        Toggles[toggle] = changed;
        return toggle;
    }

    /// <summary>
    /// A return slot is a top-level object at the origin. Its SlotType and Value keep their
    /// defaults; only the flag that setup sets tells it apart.
    /// </summary>
    private static GameObject MakeSlot(string name, Action<SlotSensorBehaviour> setup)
    {
        var slot = Make(name).AddComponent<SlotSensorBehaviour>();
        setup(slot);
        return slot.gameObject;
    }

    private static GameObject[] MakeStack(GameObject column, int count)
    {
        var coins = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Only the last coin starts active: a count of 12 gives Coin1 to Coin11 hidden and
            // Coin12 shown. The names repeat in every column.
            coins[i] = Make("Coin" + (i + 1), column, i == count - 1);
        }
        return coins;
    }

    private static GameObject MakeColumnTop(GameObject column)
    {
        // The top is named after its column, for example CoinColumn1Top.
        var top = Make(column.name + "Top", column);
        top.AddComponent<CoinColumnTopBehaviour>();
        return top;
    }

    private static GameObject MakeReturnColumn(string name, float x, GameObject coinPrefab)
    {
        var column = Make(name, null, true, x, 0.5f);
        var behaviour = column.AddComponent<CoinColumnReturnBehaviour>();
        behaviour.CoinPrefab = coinPrefab;
        behaviour.Coins = MakeStack(column, 4);
        behaviour.CoinColumnTop = MakeColumnTop(column);
        return column;
    }

    private static GameObject MakeButton(string name, GameObject panel, float x)
    {
        // The clickable collider sits at the given x and at the panel's y (-4.2). Only the
        // inactive "On" object is returned, for example RestartButtonOn.
        Make(name, panel, true, x, panel.transform.position.y).AddComponent<Collider2D>();
        return Make(name + "On", panel, false);
    }
}
