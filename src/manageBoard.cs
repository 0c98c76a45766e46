using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class manageBoard : MonoBehaviour
{
    // initialize necessary variables

    public int boardSize = 8;
    public float xOffset;
    public float yOffset;
    public float Size;



    // Starting positions of the first player's and the second player's pieces

    // Each entry is an {x, y} board position. A piece that reaches the opposite side of the board
    // will be crowned.
    int[,] p1Pieces = new int[,] {{1,0},{3,0},{5,0},{7,0},{0,1},{2,1},{4,1},{6,1},{1,2},{3,2},{5,2},{7,2}}; 
    int[,] p2Pieces = new int[,] {{1,6},{3,6},{5,6},{7,6},{0,7},{2,7},{4,7},{6,7},{0,5},{2,5},{4,5},{6,5}};


    // Prefabs for pieces and board tiles
    public GameObject tile;
    public GameObject p1PiecePrefab;
    public GameObject p2PiecePrefab;



    public bool isP1Turn = true;
    public int p2Count = 12;
    GameObject selectedPiece = null;
    List<GameObject> boardObjects = new List<GameObject>();

    public GameObject crown;
    public int p1Count = 12;
    
    public GameObject restartScreen;
    [SerializeField] private TextMeshProUGUI turnText;
    [SerializeField] private TextMeshProUGUI winText;
    
    void Start(){
        //initialize board
        setupBoard();
    }
    
    public void restart(){
        restartScreen.SetActive(false);
        //Destroy current game objects and set variables back to initial
        DestroyAllBoardObjects();
        selectedPiece = null;
        isP1Turn = true;
        // Both players start with 12 pieces, matching the 12 entries in each start array.
        p1Count = p2Count = 12;
        turnText.text = "Player 1 turn";
        crown = null;
        setupBoard();
    }
    private void DestroyAllBoardObjects()
    {
        // Destroy all board objects
        foreach (GameObject boardObject in boardObjects)
        {
            // Also destroys spawned pieces, since those are added to the same list.
            Destroy(boardObject);
        }

        // Clear the list of board objects
        boardObjects.Clear();
    }
    public void setupBoard(){
        // Create tile for each game tile
        for (int i = 0; i < boardSize; i++){
            for (int j = 0;j < boardSize; j++){
                spawnTile(i,j);
            }
        }
        // Set up pieces on the board for player 1 and 2
        spawnPieces(p1Pieces, p1PiecePrefab, 1);
        spawnPieces(p2Pieces, p2PiecePrefab, 2);
    }

    private void spawnPieces(int[,] piecePositions, GameObject piecePrefab, int player){
        //Spawn a piece on the board for given series of positions
        for (int j = 0; j < piecePositions.GetLength(0); j++){
            int x = piecePositions[j,0];
            int y = piecePositions[j, 1];
            // Pieces sit at z -0.1, in front of the tiles at z 0, so a click ray hits the piece
            // first.
            Vector3 position = new Vector3(xOffset+x*Size,yOffset+y*Size, -0.1f);
            GameObject piece = Instantiate(piecePrefab,position,Quaternion.identity);
            piece.transform.localScale = new Vector3(Size/2f,Size/2f,1);
            if (player == 1) {
                piece.name = $"Piecep1_{x}_{y}";
            } else if (player == 2) {
                piece.name = $"Piecep2_{x}_{y}";
            }
            boardObjects.Add(piece);
        }
    }
    public void spawnTile(int x, int y){
        // Spawn a tile based on its position and name it 
        Vector3 position = new Vector3(xOffset + x*Size, yOffset+y*Size,0);
        GameObject newTile = Instantiate(tile,position,Quaternion.identity);
        // Tile scale is Size/4.1, while pieces use Size/2, so both scale with the board spacing.
        newTile.transform.localScale = new Vector3(Size/4.1f,Size/4.1f,1); 
        // Tiles where (x+y) is even are white; resetTileColors uses the same rule to restore them.
        newTile.GetComponent<Renderer>().material.color = (x+y) %2 == 0 ? Color.white: Color.black;
        newTile.name = $"Tile_{x}_{y}";
        boardObjects.Add(newTile);
    }
    /// <summary>
    /// All board state is read from object names: "Tile_x_y", "Piecep1_x_y" and "Piecep2_x_y".
    /// Renaming either scheme breaks selection, movement and capture lookups.
    /// </summary>
    public void handleClicks(GameObject clickedObject){
        UnityEngine.Debug.Log(clickedObject.name);
        // Check if its a game piece or empty tile for movement possibilities
        if (clickedObject.name.StartsWith("Piece")) {
            if ((isP1Turn && clickedObject.name.Contains("p1")) || (!isP1Turn && clickedObject.name.Contains("p2"))){
                // Show piece possibilities if clicked on own player piece
                selectedPiece = clickedObject;
                showValidMoves(selectedPiece);
            }
        } else if (clickedObject.name.StartsWith("Tile")) {
            // A tile counts as a legal destination only while it is yellow, so every highlight
            // must come from showValidMoves and be cleared by resetTileColors.
            if (clickedObject.GetComponent<Renderer>().material.color == Color.yellow) {
                // Check if tile is highlighted for piece movement
                string[] tileNameParts = clickedObject.name.Split('_');
                string[] pieceNameParts = selectedPiece.name.Split("_");

                int x = int.Parse(tileNameParts[1]);
                int pieceX = int.Parse(pieceNameParts[1]);

                int y = int.Parse(tileNameParts[2]);
                int pieceY = int.Parse(pieceNameParts[2]);

                int deltaX = pieceX - x;
                int deltaY = pieceY - y;

                // remove a jumped opponent piece
                if (isP1Turn){
                    
                    if (deltaX == 2 || deltaX == -2){
                        GameObject p2Piece = GameObject.Find($"Piecep2_{x + (deltaX / 2)}_{y + (deltaY / 2)}");
                        if (p2Piece != null)
                        {
                            Destroy(p2Piece);
                            // Sets the turn to the opponent here, and the flip below sets it back,
                            // so the capturing player moves again after a jump.
                            isP1Turn = false;
                            p2Count -= 1;
                        }
                    } else if (deltaX == 4 || deltaX == -4){
                        // A crowned piece's double jump goes back and then forward, over two
                        // pieces on the row behind it.
                        Destroy(GameObject.Find($"Piecep2_{x + deltaX / 4}_{y - 1}"));
                        Destroy(GameObject.Find($"Piecep2_{x + 3 * deltaX / 4}_{y - 1}"));
                        isP1Turn = false;
                        p2Count -= 2;
                    }
                    // The new piece is spawned before the crown lookup, because the Find below
                    // looks for it by its new name.
                    spawnPiece(clickedObject, p1PiecePrefab, 1, selectedPiece.GetComponent<Piece>().isCrowned);
                    // Player 1 crowning
                    if (y == 7){
                        crown = GameObject.Find($"Piecep1_{x}_{y}").transform.GetChild(0).gameObject;
                        crown.SetActive(true);
                        GameObject.Find($"Piecep1_{x}_{y}").GetComponent<Piece>().isCrowned = true;
                    }
                } else {
                    if (deltaX == 2 || deltaX == -2){
                        GameObject p1Piece = GameObject.Find($"Piecep1_{x + (deltaX / 2)}_{y + (deltaY / 2)}");
                        if (p1Piece != null)
                        {
                            Destroy(p1Piece);
                            isP1Turn = true;
                            p1Count -= 1;
                        }
                    } else if (deltaX == 4 || deltaX == -4){
                        Destroy(GameObject.Find($"Piecep1_{x + deltaX / 4}_{y + 1}"));
                        Destroy(GameObject.Find($"Piecep1_{x + 3 * deltaX / 4}_{y + 1}"));
                        isP1Turn = true;
                        p1Count -= 2;
                    }
                    spawnPiece(clickedObject, p2PiecePrefab, 2, selectedPiece.GetComponent<Piece>().isCrowned);
                    // Player 2 crowning
                    if (y == 0){
                        crown = GameObject.Find($"Piecep2_{x}_{y}").transform.GetChild(0).gameObject;
                        crown.SetActive(true);
                        GameObject.Find($"Piecep2_{x}_{y}").GetComponent<Piece>().isCrowned = true;
                    }
                }
                // The moved piece is rebuilt at the destination rather than moved, so its name
                // stays in step with its position; the old object is then removed.
                Object.Destroy(selectedPiece); // delete piece
                isP1Turn = !isP1Turn; // change player
            }
            // Runs after any tile click, so clicking an unhighlighted tile also clears the current
            // highlights.
            resetTileColors();
            if (p1Count == 0){
                restartScreen.SetActive(true);
                winText.text = "Player 2 wins";
            }
            if (p2Count == 0){
                restartScreen.SetActive(true);
                winText.text = "Player 1 wins";
            }
            // Change turn after changing piece location
            if (isP1Turn){
                turnText.text = "Player 1 turn";
            } else {
                turnText.text = "Player 2 turn";
            }
        }
    }
    private void spawnPiece(GameObject clickedObject, GameObject piecePrefab, int player,bool isCrowned = false){
        //Spawn a piece on the clicked tile
        string[] tileNameParts = clickedObject.name.Split("_");
        int x = int.Parse(tileNameParts[1]);
        int y = int.Parse(tileNameParts[2]);
        Vector3 position = new Vector3(xOffset+x*Size,yOffset+y*Size, -0.1f);
        GameObject piece = Instantiate(piecePrefab,position,Quaternion.identity);
        piece.transform.localScale = new Vector3(Size/2f,Size/2f,1);
        if (player == 1) {
            piece.name = $"Piecep1_{x}_{y}";
        } else if (player == 2) {
            piece.name = $"Piecep2_{x}_{y}";
        }
        piece.GetComponent<Piece>().isCrowned = isCrowned;
        boardObjects.Add(piece);
    }
    public void showValidMoves(GameObject piece)
    {
        // Get piece's current position
        string[] pieceNameParts = piece.name.Split("_");
        int currentX = int.Parse(pieceNameParts[1]);
        int currentY = int.Parse(pieceNameParts[2]);

        resetTileColors();

        // With a direction of +1 or -1, the same offsets serve both players; crowned pieces also
        // try -direction.
        int direction = piece.name.Contains("p1") ? 1 : -1; // Player 1 moves up (1), Player 2 moves down (-1)

        // First possible movement
        highlightMove(currentX + 1, currentY + direction);
        highlightMove(currentX - 1, currentY + direction);
        if (piece.GetComponent<Piece>().isCrowned) {
            highlightMove(currentX + 1, currentY - direction);
            highlightMove(currentX - 1, currentY - direction);
            // Here crowned is true, so the backward jumps are checked as well, and one more
            // forward jump is checked from each backward landing square.
            checkCaptureMove(currentX, currentY,direction, true);
        }

        // Second possible movement (Capture Moves)
        checkCaptureMove(currentX, currentY, direction);
    }

    private void resetTileColors()
    {
        // Reset each tile color to default color
        for (int i = 0; i < boardSize; i++)
        {
            for (int j = 0; j < boardSize; j++)
            {
                GameObject.Find($"Tile_{i}_{j}").GetComponent<Renderer>().material.color = (i + j) % 2 == 0 ? Color.white : Color.black;
            }
        }
    }

    /// <summary>
    /// Highlights landing squares two steps away that lie over a square holding an opposing piece,
    /// but only when the landing square is on the board and empty.
    /// </summary>
    private void checkCaptureMove(int x, int y, int direction, bool crowned = false)
    {
        // Check Single jump for piece capture
        if (!isTileEmpty(x + 1, y + direction, false) && isTileEmpty(x + 2, y + 2 * direction))
        {
            // The Find cannot return null here, because isTileEmpty already confirmed the tile
            // exists.
            Renderer renderer = GameObject.Find($"Tile_{x + 2}_{y + 2 * direction}").GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.material.color = Color.yellow; // Highlight capture move
            }
        }

        if (!isTileEmpty(x - 1, y + direction, false) && isTileEmpty(x - 2, y + 2 * direction))
        {
            Renderer renderer = GameObject.Find($"Tile_{x - 2}_{y + 2 * direction}").GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.material.color = Color.yellow; // Highlight capture move
            }
        }

        // If crowned, allow backward capture movement and double jump capture movement
        if (crowned)
        {
            if (!isTileEmpty(x + 1, y - direction, false) && isTileEmpty(x + 2, y - 2 * direction))
            {
                Renderer renderer = GameObject.Find($"Tile_{x + 2}_{y - 2 * direction}").GetComponent<Renderer>();
                if (renderer != null)
                {
                    renderer.material.color = Color.yellow; // Highlight backward capture
                    // The nested call does not pass crowned, so the chained check covers only
                    // forward jumps.
                    checkCaptureMove(x + 2, y - 2 * direction, direction);
                }
            }

            if (!isTileEmpty(x - 1, y - direction, false) && isTileEmpty(x - 2, y - 2 * direction))
            {
                Renderer renderer = GameObject.Find($"Tile_{x - 2}_{y - 2 * direction}").GetComponent<Renderer>();
                if (renderer != null)
                {
                    renderer.material.color = Color.yellow; // Highlight backward capture
                    checkCaptureMove(x - 2, y - 2 * direction, direction);
                }
            }
        }
    }

    private void highlightMove(int x, int y)
    {
        if (isTileEmpty(x, y))
        {
            Renderer renderer = GameObject.Find($"Tile_{x}_{y}").GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.material.color = Color.yellow; // Highlight Possible option
            }
        }
    }

    /// <summary>
    /// With includeOwnPieces true, the result means the square exists and holds no piece. With it
    /// false, it means the square exists and holds no opponent piece, so !result is true for an
    /// opponent or for an off-board square.
    /// </summary>
    private bool isTileEmpty(int x, int y, bool includeOwnPieces = true)
    {
        // Check empty tile or opponent piece
        if (GameObject.Find($"Tile_{x}_{y}") != null) {
            if (includeOwnPieces) {
                return (GameObject.Find($"Piecep1_{x}_{y}") == null
                && GameObject.Find($"Piecep2_{x}_{y}") == null);
            } else {
                if (isP1Turn) {
                    return GameObject.Find($"Piecep2_{x}_{y}") == null;
                } else {
                    return GameObject.Find($"Piecep1_{x}_{y}") == null;
                }
            }
        } else {
            // Off-board coordinates count as not empty, so moves never land outside the board.
            return false;
        }
    }

    private bool isOpponentPiece(int x, int y)
    {
        // if there is a piece on the given position
        GameObject piece = GameObject.Find($"Piece_{x}_{y}");
        return piece != null && ((selectedPiece.name.Contains("p1") && piece.name.Contains("p2")) ||
               (selectedPiece.name.Contains("p2") && piece.name.Contains("p1")));
    }

}
