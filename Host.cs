// The start: a console host that does the engine's part. It builds the scene that the engine's
// editor would hold, sends the scripts Awake, Start and Update, turns typed lines into clicks and
// button presses, and draws the board as text.
using System;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Host
{
    static manageBoard board;
    static inputHandler input;
    static TMPController restartButton;
    static TextMeshProUGUI turnText;
    static TextMeshProUGUI winText;

    public static void Main()
    {
        Build();
        Console.Write(Draw());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Handle(line);
            Console.Write(Draw());
        }
    }

    /// <summary>
    /// Lays a new scene: camera, prefabs, board, restart screen, texts, input and restart button;
    /// then sends Awake and Start. Returns the board.
    /// </summary>
    public static manageBoard Build()
    {
        GameObject.scene.Clear();
        board = new GameObject("Board").AddComponent<manageBoard>();
        board.Size = 1;
        board.xOffset = board.yOffset = -3.5f;
        // Screen point x y lands on square x,y.
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(board.xOffset, board.yOffset, -10);

        board.tile = prefab("Tile");
        board.tile.AddComponent<Renderer>();
        // The tile is spawned at scale Size/4.1, so this box covers its whole square.
        board.tile.AddComponent<BoxCollider2D>().size = new Vector2(4.1f, 4.1f);
        board.p1PiecePrefab = piecePrefab("Piecep1");
        board.p2PiecePrefab = piecePrefab("Piecep2");

        board.restartScreen = new GameObject("Restart Screen");
        board.restartScreen.SetActive(false);
        winText = text("Win Text", board.restartScreen);
        turnText = text("Turn Text", null);
        turnText.text = "Player 1 turn";
        serialize("turnText", turnText);
        serialize("winText", winText);

        input = new GameObject("Input").AddComponent<inputHandler>();
        input.Logic = board;
        restartButton = new GameObject("Restart Button").AddComponent<TMPController>();
        restartButton.board = board;

        Send("Awake");
        Send("Start");
        return board;
    }

    // "x y" clicks that screen point, "restart" and "quit" press those buttons; then Update is sent.
    public static void Handle(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (line.Trim() == "restart")
        {
            restartButton.ButtonClick();
        }
        else if (line.Trim() == "quit")
        {
            input.QuitApplication();
        }
        else if (words.Length == 2 && float.TryParse(words[0], out float x) && float.TryParse(words[1], out float y))
        {
            Mouse.current.position.value = new Vector2(x, y);
            foreach (InputActionPhase phase in Enum.GetValues<InputActionPhase>())
            {
                input.OnClick(new InputAction.CallbackContext { phase = phase });
            }
        }
        Send("Update");
    }

    // Calls the named message on the scripts of active objects in the scene.
    static void Send(string message)
    {
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }
    }

    // Rows from y 7 down: . white, # black, * yellow, x and o the players' pieces, X and O crowned.
    static string Draw()
    {
        var screen = new StringBuilder();
        for (int y = board.boardSize - 1; y >= 0; y--)
        {
            screen.Append(y);
            for (int x = 0; x < board.boardSize; x++)
            {
                screen.Append(' ').Append(square(x, y));
            }
            screen.AppendLine();
        }
        screen.AppendLine("  0 1 2 3 4 5 6 7").AppendLine(turnText.text);
        if (board.restartScreen.activeSelf)
        {
            screen.AppendLine(winText.text);
        }
        return screen.ToString();
    }

    static char square(int x, int y)
    {
        for (int player = 1; player <= 2; player++)
        {
            GameObject piece = GameObject.Find($"Piecep{player}_{x}_{y}");
            if (piece)
            {
                return (piece.transform.GetChild(0).gameObject.activeSelf ? "XO" : "xo")[player - 1];
            }
        }
        Color color = GameObject.Find($"Tile_{x}_{y}").GetComponent<Renderer>().material.color;
        return color == Color.yellow ? '*' : color == Color.white ? '.' : '#';
    }

    static GameObject prefab(string name)
    {
        var g = new GameObject(name);
        GameObject.scene.Remove(g);
        return g;
    }

    // A piece prefab: a Piece, a 2D collider and an inactive crown as child 0.
    static GameObject piecePrefab(string name)
    {
        GameObject piece = prefab(name);
        var crown = new GameObject("Crown");
        crown.transform.SetParent(piece.transform);
        crown.SetActive(false);
        piece.AddComponent<Piece>().crown = crown;
        piece.AddComponent<BoxCollider2D>();
        return piece;
    }

    static TextMeshProUGUI text(string name, GameObject parent)
    {
        var g = new GameObject(name);
        if (parent) g.transform.SetParent(parent.transform);
        return g.AddComponent<TextMeshProUGUI>();
    }

    // Sets a [SerializeField] field of the board, as the editor does.
    static void serialize(string field, object value)
    {
        typeof(manageBoard).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(board, value);
    }
}
