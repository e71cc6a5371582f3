using UnityEngine;

/// <summary>
/// The player's controls, read once a frame: A/D and W/S move, J attack, K block (held) and
/// counter (pressed), L charge (held), U ki, I teleport. Taps count on the frame they happen.
/// </summary>
public class InputManager
{
    public float moveX;
    public float moveY;
    public bool attack;
    public bool blockHold;
    public bool blockPress;
    public bool charge;
    public bool ki;
    public bool teleport;

    public void UpdateInput()
    {
        moveX = (Input.GetKey(KeyCode.D) ? 1f : 0f) - (Input.GetKey(KeyCode.A) ? 1f : 0f);
        moveY = (Input.GetKey(KeyCode.W) ? 1f : 0f) - (Input.GetKey(KeyCode.S) ? 1f : 0f);
        attack = Input.GetKeyDown(KeyCode.J);
        blockHold = Input.GetKey(KeyCode.K);
        blockPress = Input.GetKeyDown(KeyCode.K);
        charge = Input.GetKey(KeyCode.L);
        ki = Input.GetKeyDown(KeyCode.U);
        teleport = Input.GetKeyDown(KeyCode.I);
    }
}
