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
    /// wait S | drag DX DY | key K | press Type.Method [args] | press Type#N.Method [args] | show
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
                    Press(words[1], words.Skip(2).ToArray());
                    break;
                case "show":
                    Console.WriteLine(Show());
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("Cannot do '" + _line + "': " + e.Message);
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
    /// What a button wired to Type.Method does: the handler is called on the first object holding a
    /// Type (the N-th with Type#N), shown first if it is hidden. Arguments are numbers, true or
    /// false, enum names, or a MESSAGE_TYPE name for a NotificationContent.
    /// </summary>
    public static object Press(string _target, params string[] _args)
    {
        string[] parts = _target.Split('.');
        string[] typeAndIndex = parts[0].Split('#');
        Type type = typeof(GameManager).Assembly.GetType(typeAndIndex[0]) ?? throw new ArgumentException("no script " + typeAndIndex[0]);
        int index = typeAndIndex.Length > 1 ? int.Parse(typeAndIndex[1]) - 1 : 0;
        var target = (Component)UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).Where(type.IsInstanceOfType).ElementAt(index);
        MethodInfo method = type.GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new ArgumentException("no handler " + _target);
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            t.gameObject.SetActive(true);
        }
        object[] values = method.GetParameters().Select((p, i) => i < _args.Length ? Convert(_args[i], p.ParameterType) : p.DefaultValue).ToArray();
        return method.Invoke(method.IsStatic ? null : target, values);
    }

    static object Convert(string _word, Type _type)
    {
        if (_type.IsEnum)
        {
            return Enum.Parse(_type, _word);
        }
        if (_type == typeof(NotificationContent))
        {
            return new NotificationContent((MESSAGE_TYPE)Enum.Parse(typeof(MESSAGE_TYPE), _word));
        }
        return System.Convert.ChangeType(_word, _type, CultureInfo.InvariantCulture);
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
        lines.Add("ball: " + (ball != null && ball.gameObject.activeInHierarchy ? ball.transform.position.ToString() : "none") + (GameManager.Instance.hand.gameObject.activeSelf ? ", hand shown" : string.Empty));
        lines.Add("camera: " + CameraManager.MainCamera.transform.position);
        lines.Add("time of day: " + TimeOfDayManager.CurrentTimeOfDayState + " " + TimeOfDayManager.Instance.TimeOfDayRemaped.ToString("0.000", CultureInfo.InvariantCulture)
            + ", platform colour " + ColorPaletteManager.Instance.materialGroups[0].materials[0].GetColor("_Color"));
        return string.Join(Environment.NewLine, lines);
    }
}
