/*
 * Drives a control-test pointer from the mouse while a test is active and slowly counter-rotates
 * two background shapes. startControlTest resets both rotations and the relative position and
 * enables the per-frame update; endControlTest disables it. Each frame turns mouse input into a
 * vertical offset: absolute mode uses the cursor's screen fraction, and relative mode accumulates
 * mouse deltas. The offset is optionally flipped and clamped, then applied directly or eased
 * toward.
 */
using UnityEngine;

public class TestControlScript : MonoBehaviour
{
    bool testing_movement = false;
    public GameObject pointer;
    /// <summary>
    /// Accumulated position for relative mode, held in 0..1 with 0.5 as centre; reset to centre on
    /// both start and end.
    /// </summary>
    private float mouse_rel_pos = 0.5f;

    /// <summary>
    /// Values 0 and 1 read the vertical axis, 2 and 3 the horizontal axis; modes 1 and 2 also
    /// invert the result.
    /// </summary>
    public int mousecontrolmode;
    private float vbounds = 165f;
    public int mouse_movementmode;
    private float outerbuffer = 15f;
    private float zeroxpos = 30f;
    private float vsensitivity = -350f;
    public float sensitivity = 0.0f;
    public float mouse_smoothing = 0.0f;
    private int dotsize = 60;

    public GameObject bgtri1;
    public GameObject bgtri2;

    public void startControlTest()
    {
    
        bgtri1.transform.localEulerAngles = new Vector3(0, 0, 45);
        bgtri2.transform.localEulerAngles = new Vector3(0, 0, 45);
        mouse_rel_pos = 0.5f;
        testing_movement = true;
    }

    public void endControlTest()
    {
        testing_movement = false;
        mouse_rel_pos = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        if (testing_movement)
        {
            testMovement();
        }
    }

    void testMovement()
    {
        // The shapes turn at 1.5 and -1.1 degrees per second, so they drift in opposite
        // directions.
        bgtri1.transform.localEulerAngles = new Vector3(0, 0, bgtri1.transform.localEulerAngles.z + 
            (Time.deltaTime * 1.5f));
        bgtri2.transform.localEulerAngles = new Vector3(0, 0, bgtri2.transform.localEulerAngles.z - 
            (Time.deltaTime * 1.1f));

        float useval = 0f;
        // Any other movement mode leaves useval at 0, which holds the pointer at y 0.
        if (mouse_movementmode == 0) //abs
        {
            Vector3 raw_pos = Input.mousePosition;
            if (mousecontrolmode == 0 || mousecontrolmode == 1) // mouse up down
            {
                useval = raw_pos.y / Screen.height;
            }
            else if (mousecontrolmode == 2 || mousecontrolmode == 3) // mouse left right
            {
                useval = raw_pos.x / Screen.width;
            }

            //clamp between 0 and 1 because of measurement adjustment when in forced fullscreen
            if(useval < 0f)
            {
                useval = 0f;
            }
            else if(useval > 1f)
            {
                useval = 1f;
            }

            useval -= 0.5f;
            // The centred value spans -0.5..0.5 and is scaled by 1.3*(0.2*sensitivity+0.8);
            // sensitivity 1 gives 1.3, so the top of the screen maps to 0.65.
            useval *= 1.3f * (sensitivity * 0.2f + 0.8f);

        }
        else if (mouse_movementmode == 1) // rel
        {
            if (mousecontrolmode == 0 || mousecontrolmode == 1) // mouse up down
            {
                mouse_rel_pos += Input.GetAxis("Mouse Y") * 0.01f * sensitivity;
            }
            else if (mousecontrolmode == 2 || mousecontrolmode == 3) // mouse left right
            {
                mouse_rel_pos += Input.GetAxis("Mouse X") * 0.01f * sensitivity;
            }

            //clamp between 0 and 1
            if (mouse_rel_pos < 0)
            {
                mouse_rel_pos = 0;
            }
            else if (mouse_rel_pos > 1)
            {
                mouse_rel_pos = 1;
            }

            // Relative mode skips the 1.3 scaling, so its range stays -0.5..0.5, which is at most
            // 175 in y after multiplying by vsensitivity.
            useval = mouse_rel_pos;
            useval -= 0.5f;

        }

        //flip
        if (mousecontrolmode == 1 || mousecontrolmode == 2)
        {
            useval *= -1f;
        }

        // vsensitivity is negative, so without the flip a higher cursor moves the pointer down:
        // 0.65 becomes y = -227.5.
        Vector3 pos = new Vector3(zeroxpos, useval * vsensitivity, 0);

        // The limit is vbounds+outerbuffer = 180, so the -227.5 above is held at -180.
        if (pos.y > vbounds + outerbuffer)
        {
            pos.y = vbounds + outerbuffer;
        }
        else if (pos.y < -vbounds - outerbuffer)
        {
            pos.y = -vbounds - outerbuffer;
        }

        //smoothing
        if (mouse_smoothing > 0.0f)
        {
            Vector3 currpos = pointer.transform.localPosition; //currentpos
            // Smoothing 0 gives 0.7, and each unit lowers it by 0.0066 (50 gives 0.37); this is
            // the share of the remaining gap covered per step.
            float smoothval = 0.7f - (mouse_smoothing * 0.0066f);
            Vector3 dif = (pos - currpos) * smoothval;
            // The step is scaled by deltaTime*100 capped at 1, so at 100 fps or slower the full
            // share applies and faster frame rates take proportionally less.
            pointer.transform.localPosition = currpos + (dif * Mathf.Clamp((Time.deltaTime * 100), 0f, 1f));
        }
        else
        {
            pointer.transform.localPosition = new Vector3(zeroxpos, pos.y, 0);
        }

    }
}
