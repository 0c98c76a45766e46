/*
 * Tests play the game through the console host's scene, the way a player would. Each test object
 * calls Host.Build, which empties the static scene and lays a fresh one, so every test starts from
 * the starting board. Clicks go in as screen points through Host.Handle, and results are read back
 * by finding objects named Tile_x_y and Piecep{player}_x_y and checking tile colours, crowns, the
 * texts and the board's counts.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The game and its rules played through the host's own scene; one class, since the scene is shared.
public class GameTests
{
    readonly manageBoard board = Host.Build();

    /// <summary>
    /// The camera sits at the board offset and Size is 1, so screen point (x, y) hits the centre of
    /// square x,y; Handle sends OnClick in every phase and then Update.
    /// </summary>
    static void click(int x, int y) => Host.Handle($"{x} {y}");

    // The win text is found while the restart screen shows it.
    static string winText => GameObject.Find("Win Text").GetComponent<TextMeshProUGUI>().text;

    static string turnText => GameObject.Find("Turn Text").GetComponent<TextMeshProUGUI>().text;

    // The yellow squares, as "x,y" in x then y order.
    static string highlighted()
    {
        // x is the outer loop, so a piece at 1,2 gives "0,3 2,3".
        return string.Join(" ", from x in Enumerable.Range(0, 8) from y in Enumerable.Range(0, 8)
            where GameObject.Find($"Tile_{x}_{y}").GetComponent<Renderer>().material.color == Color.yellow
            select $"{x},{y}");
    }

    // Puts a piece of the player, made from the board's prefab, on the square.
    void place(int player, int x, int y)
    {
        // The world position uses the same offset and Size as the camera mapping, so clicking x y
        // reaches this piece; Instantiate also copies the crown child and points the copy's crown
        // field at it.
        GameObject piece = UnityEngine.Object.Instantiate(player == 1 ? board.p1PiecePrefab : board.p2PiecePrefab,
            new Vector3(board.xOffset + x * board.Size, board.yOffset + y * board.Size, -0.1f), Quaternion.identity);
        // The copy keeps the prefab's name, and Find and the host's drawing look pieces up only by
        // this name.
        piece.name = $"Piecep{player}_{x}_{y}";
    }

    /// <summary>
    /// Child 0 is the crown that the host's piece prefab carries, inactive until the piece is
    /// crowned.
    /// </summary>
    static bool crownShows(string piece) => GameObject.Find(piece).transform.GetChild(0).gameObject.activeSelf;

    /// <summary>
    /// Destroy takes the object out of the scene, so Find no longer returns it and tests on it read
    /// false.
    /// </summary>
    static void remove(string name) => UnityEngine.Object.Destroy(GameObject.Find(name));

    static void assertStartingBoard()
    {
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                // Squares where x+y is odd are dark: 1,0 is dark and 0,0 is white.
                bool dark = (x + y) % 2 == 1;
                Assert.Equal(dark ? Color.black : Color.white, GameObject.Find($"Tile_{x}_{y}").GetComponent<Renderer>().material.color);
                // Player 1 holds the dark squares of rows 0 to 2 and player 2 those of rows 5 to
                // 7, four per row, twelve each.
                Assert.Equal(dark && y <= 2, (bool)GameObject.Find($"Piecep1_{x}_{y}"));
                Assert.Equal(dark && y >= 5, (bool)GameObject.Find($"Piecep2_{x}_{y}"));
            }
        }
    }

    [Fact]
    public void SetUpLaysTilesAndTwelvePiecesEach()
    {
        assertStartingBoard();
        Assert.Equal(24, UnityEngine.Object.FindObjectsOfType<Piece>().Length);
    }

    [Fact]
    public void ClickActsOnStartedOnlyAndOnTheNearestObject()
    {
        inputHandler input = GameObject.Find("Input").GetComponent<inputHandler>();
        Mouse.current.position.value = new Vector2(1, 2);
        input.OnClick(new InputAction.CallbackContext { phase = InputActionPhase.Performed });
        input.OnClick(new InputAction.CallbackContext { phase = InputActionPhase.Canceled });
        Assert.Equal("", highlighted());
        // Only the Started phase acts; it selects the piece at 1,2. Screen point 9,9 is off the
        // board, hits no collider, and leaves the highlights as they are.
        input.OnClick(new InputAction.CallbackContext { phase = InputActionPhase.Started });
        Assert.Equal("0,3 2,3", highlighted());
        click(9, 9);
        Assert.Equal("0,3 2,3", highlighted());
    }

    [Fact]
    public void SelectingHighlightsOnlyThePiecesOfThePlayerOnTurn()
    {
        click(0, 5);
        Assert.Equal("", highlighted());
        // From 7,2 only 6,3 is on the board.
        click(7, 2);
        Assert.Equal("6,3", highlighted());
        click(5, 5);
        Assert.Equal("", highlighted());
        Assert.Equal("Player 1 turn", turnText);
        Assert.True(board.isP1Turn);
    }

    [Fact]
    public void HighlightsSkipHeldSquaresAndBadCaptureLandings()
    {
        // The step squares 2,3 and 4,3 are held; jumping the opponent at 2,3 lands on the empty
        // 1,4, and the own piece at 4,3 is not jumped.
        place(2, 2, 3);
        place(1, 4, 3);
        click(3, 2);
        Assert.Equal("1,4", highlighted());
        place(2, 0, 3);
        place(2, 3, 4);
        // Both steps are held; one jump would land off the board, and the one over 2,3 lands on
        // the held 3,4.
        click(1, 2);
        Assert.Equal("", highlighted());
    }

    [Fact]
    public void MovingRebuildsThePieceAndPassesTheTurn()
    {
        click(1, 2);
        click(2, 3);
        Assert.True(GameObject.Find("Piecep1_2_3"));
        Assert.False(GameObject.Find("Piecep1_1_2"));
        Assert.Equal("Player 2 turn", turnText);
        click(4, 5);
        click(3, 4);
        Assert.True(GameObject.Find("Piecep2_3_4"));
        Assert.Equal("Player 1 turn", turnText);
    }

    [Fact]
    public void CaptureRemovesTheJumpedPieceAndTheCapturerMovesAgain()
    {
        // Player 1 steps 1,2 to 2,3, player 2 steps 4,5 to 3,4, then player 1 jumps from 2,3 over
        // 3,4 onto the freed 4,5.
        foreach (int[] square in new[] { new[] { 1, 2 }, new[] { 2, 3 }, new[] { 4, 5 }, new[] { 3, 4 }, new[] { 2, 3 }, new[] { 4, 5 } })
        {
            click(square[0], square[1]);
        }
        Assert.True(GameObject.Find("Piecep1_4_5"));
        Assert.False(GameObject.Find("Piecep2_3_4"));
        Assert.Equal(11, board.p2Count);
        Assert.Equal(12, board.p1Count);
        Assert.Equal("Player 1 turn", turnText);
    }

    [Fact]
    public void FarRowsCrownAndTheCrownMovesBackwardsWithThePiece()
    {
        // These squares are cleared so each side can step onto its far row: 0,7 for player 1 and
        // 1,0 for player 2.
        remove("Piecep2_1_6");
        remove("Piecep2_0_7");
        remove("Piecep1_0_1");
        remove("Piecep1_1_0");
        place(1, 1, 6);
        place(2, 0, 1);
        click(1, 6);
        click(0, 7);
        Assert.True(crownShows("Piecep1_0_7"));
        click(0, 1);
        click(1, 0);
        Assert.True(GameObject.Find("Piecep2_1_0").GetComponent<Piece>().isCrowned);
        click(0, 7);
        Assert.Equal("1,6", highlighted());
        click(1, 6);
        Assert.True(crownShows("Piecep1_1_6"));

        // A double jump, back and then forward, takes both jumped pieces, for either player.
        remove("Piecep2_5_6");
        // Setting the turn directly leaves the turn text as it was.
        board.isP1Turn = true;
        click(1, 6);
        // From the crowned 1,6: a step back to 0,7, a jump over 2,5 to 3,4, and a second jump over
        // 4,5 to 5,6.
        Assert.Equal("0,7 3,4 5,6", highlighted());
        click(5, 6);
        Assert.False(GameObject.Find("Piecep2_2_5") || GameObject.Find("Piecep2_4_5"));
        Assert.Equal(10, board.p2Count);
        remove("Piecep1_3_2");
        remove("Piecep1_5_0");
        board.isP1Turn = false;
        click(1, 0);
        click(5, 0);
        Assert.False(GameObject.Find("Piecep1_2_1") || GameObject.Find("Piecep1_4_1"));
        Assert.Equal(10, board.p1Count);
    }

    [Fact]
    public void TheLastCaptureShowsEachSidesWinText()
    {
        place(2, 4, 3);
        // A count of one makes this single capture the last one.
        board.p2Count = 1;
        click(3, 2);
        click(5, 4);
        Assert.True(board.restartScreen.activeSelf);
        Assert.Equal("Player 1 wins", winText);

        Host.Handle("restart");
        place(1, 3, 4);
        board.isP1Turn = false;
        board.p1Count = 1;
        click(2, 5);
        click(4, 3);
        Assert.True(board.restartScreen.activeSelf);
        Assert.Equal("Player 2 wins", winText);
    }

    [Fact]
    public void RestartLaysAFreshBoardForPlayerOne()
    {
        click(1, 2);
        click(2, 3);
        // The count and the restart screen are set by hand so that restart is seen to reset them.
        board.p1Count = 3;
        board.restartScreen.SetActive(true);
        Host.Handle("restart");
        assertStartingBoard();
        Assert.Equal(24, UnityEngine.Object.FindObjectsOfType<Piece>().Length);
        Assert.False(board.restartScreen.activeSelf);
        Assert.True(board.isP1Turn);
        Assert.Equal("Player 1 turn", turnText);
        Assert.Equal(12, board.p1Count);
        Assert.Equal(12, board.p2Count);
    }
}
