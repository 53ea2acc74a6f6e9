// The host example: does the engine's part. It builds the scenes (Scenes.cs), runs frames of
// 1/60 s, hands the user's typed mouse and keyboard commands to the stand-in and prints what
// the screen would show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0);
        Engine.Frame(); // the first frame runs before the user can type
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Execute(line));
    }

    public static void Start(int scene)
    {
        // The player's Documents folder, where the game keeps its profiles.
        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
        Scenes.Register();
        SceneManager.LoadScene(scene);
    }

    public static void Frames(float seconds)
    {
        int count = (int)Math.Round(seconds / Time.deltaTime);
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
    }

    private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return string.Empty;
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : string.Empty;
        try
        {
            switch (words[0])
            {
                case "wait": Frames(F(words[1])); return string.Empty;
                case "show": return Show();
                case "load": SceneManager.LoadScene(int.Parse(words[1])); break;
                case "set": Scenes.Overrides[words[1]] = words[2]; return string.Empty;
                case "mouse": Pointer(new Vector3(F(words[1]), F(words[2]), 0)); break;
                case "tile":
                    Pointer(Camera.main.WorldToScreenPoint(new Vector3(F(words[1]) - 10, F(words[2]) - 7, 0)));
                    break;
                case "down": Input.SetMouseButton(int.Parse(words[1]), true); break;
                case "up": Input.SetMouseButton(int.Parse(words[1]), false); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
                case "click": case "enter": case "exit":
                    {
                        GameObject target = GameObject.Find(words[1]);
                        if (target == null) return "no active object " + words[1] + "\n";
                        PointerOn(target, words[0]);
                        break;
                    }
                case "type":
                    {
                        InputField field = GameObject.Find(words[1])?.GetComponent<InputField>();
                        if (field == null) return "no active input field " + words[1] + "\n";
                        string text = rest.Substring(words[1].Length).Trim();
                        field.text = text;
                        field.onEndEdit.Invoke(text);
                        break;
                    }
                case "slide":
                    {
                        Slider slider = GameObject.Find(words[1])?.GetComponent<Slider>();
                        if (slider == null) return "no active slider " + words[1] + "\n";
                        slider.value = F(words[2]);
                        break;
                    }
                default: return "unknown command: " + line + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "cannot read: " + line + "\n";
        }
        Engine.Frame();
        return string.Empty;
    }

    private static void Pointer(Vector3 position)
    {
        Input.mousePosition = position;
        if (EventSystem.current != null) EventSystem.current.pointerOverObject = false;
    }

    private static void PointerOn(GameObject target, string action)
    {
        EventSystem events = EventSystem.current;
        var data = new PointerEventData(events) { position = target.transform.position };
        Input.mousePosition = target.transform.position;
        events.pointerOverObject = action != "exit";
        foreach (EventTrigger trigger in target.GetComponents<EventTrigger>())
        {
            if (action == "exit") trigger.OnPointerExit(data);
            else trigger.OnPointerEnter(data);
            if (action == "click") trigger.OnPointerDown(data);
        }
        if (action != "click") return;
        Selectable selectable = target.GetComponent<Selectable>();
        if (selectable != null && selectable.interactable) events.currentSelectedGameObject = target;
        Button button = target.GetComponent<Button>();
        if (button != null && button.interactable) button.onClick.Invoke();
        Toggle toggle = target.GetComponent<Toggle>();
        if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
    }

    private static bool IsTile(GameObject go) { return go.tag == "Tile" || go.GetComponent<EditorTile>() != null; }

    public static string Show()
    {
        var output = new StringBuilder();
        output.AppendLine("scene " + Engine.CurrentScene);
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.alpha > 0) output.AppendLine("panel " + go.name);
        }
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null) output.AppendLine("text " + go.name + ": " + text.text);
        }
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy && !IsTile(g) && !(g.transform.parent != null && IsTile(g.transform.parent.gameObject))))
        {
            Image image = go.GetComponent<Image>();
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            if (image == null && renderer == null) continue;
            Sprite sprite = image != null ? image.sprite : renderer.sprite;
            Color color = image != null ? image.color : renderer.color;
            if (sprite != null || color != Color.white)
                output.AppendLine("image " + go.name + ": " + (sprite == null ? "-" : sprite.name) + " " + color);
        }
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            InputField field = go.GetComponent<InputField>();
            if (field != null) output.AppendLine("input " + go.name + ": " + field.text);
        }
        foreach (GameObject go in Engine.SceneObjects())
        {
            AudioSource source = go.GetComponent<AudioSource>();
            if (source != null && source.isPlaying) output.AppendLine("sound " + go.name + ": " + source.clip.name);
        }
        Camera camera = Camera.main;
        if (camera != null) output.AppendLine("camera " + camera.orthographicSize.ToString("0.00", CultureInfo.InvariantCulture) + " " + camera.transform.position);
        foreach (string name in new[] { "musicVolume", "soundEffectsVolume" })
            if (Scenes.Mixer.GetFloat(name, out float value)) output.AppendLine("mixer " + name + " = " + value.ToString("0.00", CultureInfo.InvariantCulture));
        var board = new char[15, 20];
        bool hasBoard = false;
        foreach (GameObject go in Engine.SceneObjects())
        {
            if (!IsTile(go)) continue;
            int x = (int)Math.Round(go.transform.position.x + 10), y = (int)Math.Round(go.transform.position.y + 7);
            if (x < 0 || y < 0 || x >= 20 || y >= 15) continue;
            Sprite sprite = go.GetComponent<SpriteRenderer>().sprite;
            board[y, x] = sprite == null || string.IsNullOrEmpty(sprite.name) ? '.' : sprite.name[0];
            hasBoard = true;
        }
        if (hasBoard)
        {
            for (int y = 14; y >= 0; y--)
            {
                for (int x = 0; x < 20; x++) output.Append(board[y, x] == '\0' ? '.' : board[y, x]);
                output.AppendLine();
            }
        }
        return output.ToString();
    }
}
