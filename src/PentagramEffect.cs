/*
 * Plays a timed summoning cutscene that ends by revealing an unlockable through csc. doAnim starts
 * a chain of Invoke calls: animpt1, animpt2 at 3 s (which shows the pentagram), hidePenta 5 s
 * later, shrinkBall 5 s after that, endAnim after 2.01 s and killAnim after 0.75 s. LeanTween
 * drives the motion and fades in between. Start puts every piece into the hidden state the chain
 * builds from, Update spins the background while the pentagram is active, and acc_reduceflashing
 * softens the flashes and the spin throughout.
 */
using UnityEngine;
using UnityEngine.UI;

public class PentagramEffect : MonoBehaviour
{
    public CardSceneController csc;

    public Animator demonanims1;
    public Animator demonanims2;

    public GameObject pentagram;

    public UnlockableBall ubc;

    public GameObject spinbg;
    SpriteRenderer spinbgsprite;

    bool tick = false;

    /// <summary>
    /// Degrees per frame added to spinbg's rotation in Update; animpt1 resets it to 0.
    /// </summary>
    float spinspeed = 0;

    /// <summary>
    /// Perlin noise input for flicker, advanced by 8 per second.
    /// </summary>
    float pcounter;

    public GameObject demonbody2;
    public GameObject demonbody1;

    public SpriteRenderer pglow;
    public SpriteRenderer pshape;
    public SpriteRenderer pentagramburst;

    public ParticleSystem p1;
    public ParticleSystem p2;
    public ParticleSystem ppuff;

    public GameObject ball;

    public GameObject chest;

    /// <summary>
    /// Hidden starting state: transparent sprites, zero particle emission, inactive bodies, chest
    /// and pentagram, and the ball moved out to local y 200.
    /// </summary>
    void Start()
    {
        demonbody2.transform.localPosition = new Vector3(0, 1.04f, 0);

        pshape.color = new Color(0, 0, 0, 0);
        pglow.color = new Color(1, 1, 1, 0);

        spinbgsprite = spinbg.GetComponent<SpriteRenderer>();
        spinbgsprite.color = new Color(1, 0, 0, 0);

        // Ultrawide screens get a larger spinning background.
        if (GlobalVariables.ultrawidescreen)
        {
            spinbg.transform.localScale = new Vector3(6.5f, 6.5f, 1);
        }

        spinbg.SetActive(false);

        var p1_rate = p1.emission;
        var p2_rate = p2.emission;

        p1_rate.rateOverTime = 0;
        p2_rate.rateOverTime = 0;

        demonbody1.SetActive(false);
        demonbody2.SetActive(false);

        chest.SetActive(false);

        var ppuffrate = ppuff.emission;
        ppuffrate.rateOverTime = 0;

        ball.transform.localPosition = new Vector3(0, 200, 0);

        pentagramburst.color = new Color(1, 1, 1, 0);

        pentagram.SetActive(false);
    }

    public void doAnim()
    {
        animpt1();
    }

    void animpt1()
    {
        spinspeed = 0;
        spinbgsprite.color = new Color(1, 0, 0, 0);
        spinbg.transform.localPosition = new Vector3(0, 0, 0.2f);

        demonbody1.SetActive(true);

        pentagram.SetActive(true);

        demonanims1.Play("SummonFace1", 1);

        // The glow makes one full clockwise turn every 3 s, looping, while fading in over 6 s.
        LeanTween
            .rotateAroundLocal(pglow.gameObject, new Vector3(0, 0, 1), -360, 3)
            .setEaseLinear()
            .setLoopClamp();

        LeanTween.value(0, 1, 6)
            .setEaseInOutQuad()
            .setOnUpdate((float val) =>
            {
                pglow.color = new Color(1, 1, 1, val);
            });

        // animpt2 fires halfway through that fade.
        Invoke("animpt2", 3);
    }

    void animpt2()
    {
        spinbg.SetActive(true);
        LeanTween.alpha(spinbg, 0.5f, 10);

        demonbody1.SetActive(false);

        demonbody2.SetActive(true);

        // The second body replaces the first at y 3.3 and springs from 0.4 to 0.6 height in 0.2 s.
        demonbody2.transform.localPosition = new Vector3(0, 3.3f, 0);

        demonanims2.Play("SummonEyeLift", 1);
        demonanims2.Play("SummonArmRaise", 2);

        demonbody2.transform.localScale = new Vector3(0.6f, 0.4f, 1);
        LeanTween.scaleY(demonbody2, 0.6f, 0.2f).setEaseInOutQuart();

        showPenta();
        Invoke("hidePenta", 5);
    }

    void showPenta()
    {
        pcounter = 0;
        tick = true;

        // With reduced flashing, the glow is faded back out over 4 s instead of staying lit.
        if (GlobalVariables.localsettings.acc_reduceflashing)
        {
            LeanTween.value(1, 0, 4)
                .setEaseInOutQuad()
                .setOnUpdate((float val) =>
                {
                    pglow.color = new Color(1, 1, 1, val);
                });
        }
        LeanTween
         .rotateAroundLocal(pshape.gameObject, new Vector3(0, 0, 1), -360, 1)
         .setEaseLinear()
         .setLoopClamp();

        // val goes from 0 to 100 over 4 s, so pshape's alpha reaches 0.9, p1 reaches 20 particles
        // per second and p2 reaches 25.
        LeanTween.value(0, 100, 4)
            .setEaseInOutQuad()
            .setOnUpdate((float val) =>
            {
                pshape.color = new Color(1, 0, 0.4f, val * 0.009f);

                var p1_rate = p1.emission;
                var p2_rate = p2.emission;

                p1_rate.rateOverTime = val * 0.2f;
                p2_rate.rateOverTime = val * 0.25f;
            });
    }

    void hidePenta()
    {
        pentagramburst.transform.localPosition = new Vector3(0, 0, 0);

        // The white burst flash is skipped under reduced flashing.
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            pentagramburst.color = new Color(1, 1, 1, 1);
            LeanTween.alpha(pentagramburst.gameObject, 0, 0.25f);
        }

        pcounter = 0;
        tick = false;

        // demonbg moves less (-70 instead of -110) when testScreenRatio returns 1610.
        if (GlobalVariables.testScreenRatio() == 1610)
        {
            LeanTween.moveLocalY(csc.demonbg, -70, 4).setEaseInOutQuint();
        }
        else
        {
            LeanTween.moveLocalY(csc.demonbg, -110, 4).setEaseInOutQuint();
        }

        LeanTween.moveLocalY(demonbody2, -5, 4).setEaseInOutQuint();

        // The colour tweens from animpt1 and showPenta have already ended by now (at 6 s and 7 s,
        // against 8 s here), so clearing the colours here is final.
        pshape.color = new Color(0, 0, 0, 0);
        pglow.color = new Color(0, 0, 0, 0);

        var p1_rate = p1.emission;
        var p2_rate = p2.emission;

        p1_rate.rateOverTime = 0;
        p2_rate.rateOverTime = 0;

        ppuff.transform.localPosition = new Vector3(0, 0, 0);

        // A 2000-per-second puff runs for 0.15 s until stopPuff zeroes it, giving a short burst.
        var ppuffrate = ppuff.emission;
        ppuffrate.rateOverTime = 2000;
        ppuff.Play();

        Invoke("stopPuff", 0.15f);

        ubc.unShrinkBall();

        // The ball appears at the origin and rises to y 4 with spinbg over 4 s; shrinkBall fires
        // one second after that.
        ball.transform.localPosition = new Vector3(0, 0, 0);

        LeanTween.moveLocalY(spinbg, 4, 4).setEaseInOutQuart();
        LeanTween.moveLocalY(ball, 4, 4).setEaseInOutQuart();

        Invoke("shrinkBall", 5);
    }

    void shrinkBall()
    {
        // The burst and the puff sit at y 3.75 and y 4, where the ball stopped.
        pentagramburst.transform.localPosition = new Vector3(0, 3.75f, 0);
        if (!GlobalVariables.localsettings.acc_reduceflashing)
        {
            pentagramburst.color = new Color(1, 1, 1, 1);
            LeanTween.alpha(pentagramburst.gameObject, 0, 0.25f);
        }

        LeanTween.alpha(spinbg, 0, 0.1f);

        ubc.shrinkBall();

        ppuff.transform.localPosition = new Vector3(0, 4, 0);

        var ppuffrate = ppuff.emission;
        ppuffrate.rateOverTime = 2000;
        ppuff.Play();

        Invoke("stopPuff", 0.15f);

        chest.SetActive(true);
        // Clears any chest tweens left from a previous run before resetting the chest tiny at (0,
        // 4, -4).
        LeanTween.cancel(chest);
        chest.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
        chest.transform.localPosition = new Vector3(0, 4, -4);
        chest.transform.localEulerAngles = new Vector3(0, 0, 0);

        // Rocks between 0° and 45° around Z indefinitely until killAnim cancels it. Over 2 s the
        // chest also spins three turns around Y, grows to 2 and drops to y 3.4.
        LeanTween.rotateZ(chest, 45, 1).setEaseInOutQuart().setLoopPingPong();

        LeanTween.rotateAroundLocal(chest, new Vector3(0, 1, 0), 1080, 2).setEaseOutQuint();
        LeanTween.scale(chest, new Vector3(2, 2, 2), 2).setEaseOutQuint();
        LeanTween.moveLocalY(chest, 3.4f, 2).setEaseOutQuint();

        // Fires 0.01 s after the 2 s tweens finish.
        Invoke("endAnim", 2.01f);
    }

    void endAnim()
    {
        // The chest grows to 3 and flies to y 12 while spinning three more turns in 0.3 s.
        LeanTween.scale(chest, new Vector3(3, 3, 3), 0.3f).setEaseOutQuint();
        LeanTween.moveLocal(chest, new Vector3(0, 12, -4), 0.3f).setEaseInQuint();
        LeanTween.rotateAroundLocal(chest, new Vector3(0, 1, 0), 1080, 0.3f).setEaseInQuint();

        csc.showUnlockable();
        Invoke("killAnim", 0.75f);
    }

    void killAnim()
    {
        spinbg.SetActive(false);

        // Cancelling stops the endless ping-pong rotation before the chest is hidden.
        LeanTween.cancel(chest);
        chest.SetActive(false);
        demonbody1.SetActive(false);
        demonbody2.SetActive(false);

        pentagram.SetActive(false);
    }

    void stopPuff()
    {
        var ppuffrate = ppuff.emission;
        ppuffrate.rateOverTime = 0;
    }

    void Update()
    {
        if (pentagram.activeSelf)
        {
            // Rotation is applied per frame, so its rate depends on frame rate. spinspeed changes
            // by -0.38 per second, giving -1.9° per frame after 5 s, or by -0.01 per second with
            // reduced flashing.
            spinbg.transform.localEulerAngles = new Vector3(0, 0, spinbg.transform.localEulerAngles.z + spinspeed);

            if (!GlobalVariables.localsettings.acc_reduceflashing)
            {
                spinspeed -= Time.deltaTime * 0.38f;
            }
            else
            {
                spinspeed -= Time.deltaTime * 0.01f;
            }
        }

    }

    void flicker()
    {
        pcounter += Time.deltaTime * 8;

        // Perlin noise times 0.6 gives a red glow alpha of up to about 0.6 that wavers as pcounter
        // advances.
        float val = Mathf.PerlinNoise(pcounter, pcounter) * 0.6f;
        Color col = new Color(1, 0, 0, val);

        pglow.color = col;
    }
}
