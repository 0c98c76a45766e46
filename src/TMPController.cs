/*
 * Forwards a UI button click to the board so it restarts the game.
 */
using UnityEngine;

public class TMPController : MonoBehaviour
{
    public manageBoard board;
    
    public void ButtonClick() {
        board.restart();
    }
}
