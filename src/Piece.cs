/*
 * Shows the crown child object once the piece is marked crowned; Update never hides it again.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
    public GameObject crown;
    public bool isCrowned;
    void Update()
    {
        if (isCrowned){
            crown.SetActive(true);
        }
        
    }
}
