using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the engine's player does for the game, and no more: load the main scene, run frames of
/// game time, and turn typed commands into input, button presses and a look at the screen.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60f;
    static int heard;

    /// <summary>
    /// Registers the main scene and the empty ones the game switches to, and loads the main scene.
    /// </summary>
    public static void Start()
    {
        EngineHost.RegisterScene("Main", MainScene.Build);
        foreach (string empty in new[] { "BallSelect", "PaletteSelect", "ResetScene" })
        {
            EngineHost.RegisterScene(empty, () => { });
        }
        heard = 0;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        Frames(1);
    }

    public static void Frames(int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            EngineHost.RunFrame(FrameTime);
        }
    }

    public static void Wait(float _seconds)
    {
        Frames((int)Math.Round(_seconds / FrameTime));
    }

    /// <summary>
    /// wait S | drag DX DY | key K | press Type.Method | press Type#N.Method | show
    /// </summary>
    public static void Command(string _line)
    {
        string[] words = _line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "drag":
                    Drag(Number(words[1]), Number(words[2]));
                    break;
                case "key":
                    Input.SetKey(words[1], true);
                    Frames(1);
                    Input.SetKey(words[1], false);
                    break;
                case "press":
                    Press(words[1]);
                    break;
                case "show":
                    Console.WriteLine(Show());
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is TargetInvocationException)
        {
            Console.WriteLine("Cannot do '" + _line + "': " + (e.InnerException ?? e).Message);
        }
    }

    static float Number(string _word)
    {
        return float.Parse(_word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Press mid-screen, move by (DX, DY) pixels over ten frames, release. Screen y points up.
    /// </summary>
    public static void Drag(float _dx, float _dy)
    {
        var start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.mousePosition = start;
        Input.SetMouseButton(0, true);
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = start + new Vector3(_dx, _dy, 0) * (i / 10f);
            Frames(1);
        }
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    /// <summary>
    /// What a button of the scene wired to Type.Method does: the handler is called on the first
    /// object holding a Type (the N-th with Type#N). A button that is hidden or not interactable
    /// cannot be pressed.
    /// </summary>
    public static void Press(string _target)
    {
        string[] parts = _target.Split('#', '.');
        string handler = parts[0] + "." + parts[parts.Length - 1];
        if (!MainScene.Buttons.TryGetValue(handler, out string field))
        {
            throw new ArgumentException("no button is wired to it");
        }
        Type type = typeof(GameManager).Assembly.GetType(parts[0]);
        int index = parts.Length > 2 ? int.Parse(parts[1]) - 1 : 0;
        Component target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).Where(type.IsInstanceOfType).ElementAtOrDefault(index)
            ?? throw new ArgumentException("there is no such button");
        object holder = field == string.Empty ? target : type.GetField(field).GetValue(target);
        GameObject button = holder as GameObject ?? ((Component)holder).gameObject;
        Selectable selectable = button.GetComponent<Selectable>();
        CanvasGroup group = button.GetComponent<CanvasGroup>();
        if (!button.activeInHierarchy || (selectable != null && !selectable.interactable) || (group != null && !group.interactable))
        {
            throw new ArgumentException("that button is not shown or not interactable");
        }
        MethodInfo method = type.GetMethod(parts[parts.Length - 1]);
        method.Invoke(target, method.GetParameters().Select(p => p.DefaultValue).ToArray());
    }

    /// <summary>
    /// A scale of zero or a CanvasGroup at alpha 0 hides what it holds.
    /// </summary>
    static bool Visible(Transform _t)
    {
        for (; _t != null; _t = _t.parent)
        {
            CanvasGroup group = _t.GetComponent<CanvasGroup>();
            if (_t.localScale.x == 0f || _t.localScale.y == 0f || (group != null && group.alpha <= 0f))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every shown text, the ball and the camera, the time of day and the platform colour.
    /// </summary>
    public static string Show()
    {
        var lines = UnityEngine.Object.FindObjectsOfType<Text>()
            .Where(t => !string.IsNullOrEmpty(t.text) && Visible(t.transform))
            .Select(t => "  " + (t.transform.parent != null ? t.transform.parent.name + "/" : string.Empty) + t.name + ": " + t.text.Replace("\n", " | ")).ToList();
        Ball ball = UnityEngine.Object.FindObjectOfType<Ball>();
        string face = ball != null ? ball.ballName + " " + ball.ballImages.First(i => i.gameObject.activeSelf).name : string.Empty;
        lines.Add("ball: " + (ball != null && ball.gameObject.activeInHierarchy ? ball.transform.position + " " + face : "none") + (GameManager.Instance.hand.gameObject.activeSelf ? ", hand shown" : string.Empty));
        lines.Add("camera: " + CameraManager.MainCamera.transform.position + ", cover " + MainMenu.Instance.backgroundObject.material.GetFloat("_Alpha").ToString("0.00", CultureInfo.InvariantCulture)
            + ", level chunks " + LevelGenManager.AllLevelChunks.Count(c => c != null));
        AudioSource effects = AudioManager.Instance.effectsSource;
        lines.Add("heard since the last show: " + string.Join(" ", effects.played.Skip(heard).Select(c => c.name)));
        heard = effects.played.Count;
        lines.Add("time of day: " + TimeOfDayManager.CurrentTimeOfDayState + " " + TimeOfDayManager.Instance.TimeOfDayRemaped.ToString("0.000", CultureInfo.InvariantCulture)
            + ", platform colour " + ColorPaletteManager.Instance.materialGroups[0].materials[0].GetColor("_Color"));
        return string.Join(Environment.NewLine, lines);
    }
}
