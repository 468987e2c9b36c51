/*
 * Moves a UI dot up and down from player 0's two analog sticks, and from gyro tilt when a
 * DualShock 4 was found at start. Start looks up the player and the controller extension, and
 * Update reads both every frame. The two button actions only write log messages. A coroutine can
 * also poll Unity's joystick name list once a second and log when pads connect or disconnect.
 */
using System.Collections;
using UnityEngine;
using Steamworks;
using Rewired;
using Rewired.ControllerExtensions;

public class ControllerManager : MonoBehaviour
{
    bool gamepadConnected;
    bool gyroEnabled;
    private Gyroscope m_Gyro;
    public RectTransform dot_rect;
    DualShock4Extension ds4;
    bool has_ds4;

    Player player;

    void Start()
    {

        player = ReInput.players.GetPlayer(0);
        // Each joystick overwrites ds4 and has_ds4, so with several pads only the last one in the
        // list decides whether gyro input is used.
        foreach(Joystick j in player.controllers.Joysticks)
        {
            Debug.Log(j.name);
            ds4 = j.GetExtension<DualShock4Extension>();
            if (ds4 == null)
            {
                has_ds4 = false;
            } else
            {
                has_ds4 = true;
            }
        }


    }

    void Update()
    {
        float gyro_y = 0f;
        if (has_ds4)
        {
            Quaternion orient = ds4.GetOrientation();

            // Orientation x of 0.05 puts the dot 60 units below centre; this offset is
            // added to the stick position later in the same frame.
            gyro_y = orient.x * -1200f;
        }

        if (player.GetButtonDown("Toot"))
        {
            Debug.Log("Toot!");
        }
        if (player.GetButtonDown("ResetGyro"))
        {
            Debug.Log("Reset!");
        }
        float left_y = player.GetAxis("LeftStickY");
        float right_y = player.GetAxis("RightStickY");

        // X stays at 60. Y is the sum of both sticks at 90 units each plus the gyro offset; for
        // example, left 1, right 0.5 and no gyro gives 135.
        dot_rect.anchoredPosition = new Vector2(60f, left_y * 90f + right_y * 90f + gyro_y);


    }

    IEnumerator CheckForGamepads()
    {
        while (true)
        {
            string[] joystickNames = Input.GetJoystickNames();

            if (joystickNames.Length > 0)
            {
                // gamepadConnected makes the log fire only when the state changes, not on every
                // one-second poll.
                if (!gamepadConnected)
                {
                    gamepadConnected = true;
                    Debug.Log("Gamepad connected!");
                    foreach (string j in joystickNames)
                    {
                        Debug.Log("Connected Gamepad Name: " + j);
                    }
                }
                
            }
            else
            {
                if (gamepadConnected)
                {
                    gamepadConnected = false;
                    Debug.Log("Gamepad disconnected!");
                }
            }

            // Wait for a second before checking again
            yield return new WaitForSeconds(1f);
        }
    }



}
