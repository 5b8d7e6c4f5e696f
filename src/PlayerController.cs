using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game state that the other scripts share.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public Camera playerCamera;
    public int regularResources;

    private readonly Dictionary<string, bool> gameKeys = new Dictionary<string, bool>();

    private void Awake()
    {
        Instance = this;
    }

    public void SetGameKey(string key, bool value)
    {
        gameKeys[key] = value;
    }

    public bool GetKeyValue(string key)
    {
        // A key that was never set reads false.
        return gameKeys.TryGetValue(key, out bool value) && value;
    }

    public Vector2 WorldToCanvasPoint(Vector3 worldPoint)
    {
        // The prompts' canvas is anchored at the centre of the screen.
        Vector3 screenPoint = playerCamera.WorldToScreenPoint(worldPoint);
        return new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f);
    }
}
