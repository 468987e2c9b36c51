/*
 * Drops a fixed set of confetti sprites from above the view, moving them each frame while
 * confetti_on is set. setUpConfetti must run once to create numconfetti pieces from three prefabs.
 * startConfetti or doConfettiBurst then starts the fall, and the burst first re-randomizes every
 * piece. With looping_anim set, pieces that pass the bottom respawn at the top; otherwise each is
 * switched off and counted, and movement stops when all have landed. Per-piece speeds are stored
 * on each piece's ConfettiController.
 */
using UnityEngine;

public class ConfettiMaker : MonoBehaviour
{
    public GameObject conf1;
    public GameObject conf2;
    public GameObject conf3;

    /// <summary>
    /// These hold 100 slots, so numconfetti can be at most 100.
    /// </summary>
    private GameObject[] allconfs = new GameObject[100];
    private ConfettiController[] allconfcs = new ConfettiController[100];
    public int numconfetti = 50;
    public GameObject confholder;
    public Color[] confcolors = new Color[3];

    public bool looping_anim = true;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Only sets the flag that Update checks; the pieces must already exist from setUpConfetti.
    /// </summary>
    public void startConfetti()
    {
        confetti_on = true;
    }

    public void setUpConfetti()
    {
        confetti_finished = 0;
        for (int i = 0; i < numconfetti; i++)
        {
            // Random.Range with int arguments excludes the upper bound, giving 0, 1 or 2 with
            // equal chance, one for each prefab.
            int randomSelect = Mathf.FloorToInt(Random.Range(0, 3));
            GameObject selectedConfetti;
            if (randomSelect == 0)
            {
                selectedConfetti = Instantiate(conf1, new Vector3(0, 0, 0), Quaternion.identity, confholder.transform);
            }
            else if (randomSelect == 1)
            {
                selectedConfetti = Instantiate(conf2, new Vector3(0, 0, 0), Quaternion.identity, confholder.transform);
            }
            else
            {
                selectedConfetti = Instantiate(conf3, new Vector3(0, 0, 0), Quaternion.identity, confholder.transform);
            }
            allconfs[i] = selectedConfetti;
            ConfettiController cc = selectedConfetti.transform.GetComponent<ConfettiController>();
            allconfcs[i] = cc;
            // First placement adds a random extra height, so the first wave arrives staggered
            // rather than in one line.
            initializeConfetti(i, true);
            selectedConfetti = null;
        }
    }

    public void doConfettiBurst()
    {

        for (int i = 0; i < numconfetti; i++)
        {
            initializeConfetti(i, true);
        }
        confetti_finished = 0;
        startConfetti();
    }

    /// <summary>
    /// Gives piece i a random color, fall speed, spin, sway phase and flip rate, and puts it above
    /// the view. Fall speed is 1.3 to 3.3 units per second when looping and 2.8 to 4.8 when not.
    /// Spin is -7.5 to 7.5, multiplied by 60 into degrees per second in moveConfetti, and the flip
    /// rate is 0.5 to 5.5 scale units per second.
    /// </summary>
    private void initializeConfetti(int i, bool firsttime)
    {
        GameObject targconf = allconfs[i];
        targconf.SetActive(true);
        ConfettiController cc = allconfcs[i];
        SpriteRenderer sr = targconf.GetComponent<SpriteRenderer>();
        int targColor = Random.Range(0, confcolors.Length);
        sr.color = confcolors[targColor];
        float addYspeed = 1;

        if (!looping_anim)
        {
            addYspeed = 2.5f;
        }

        float ys = (Random.value + 0.15f) * 2 + addYspeed;
        cc.ys = ys;
        float rs = (Random.value - 0.5f) * 15;
        cc.rs = rs;
        float sincounter = Random.value * 2 * Mathf.PI;
        cc.sincounter = sincounter;
        float flips = (Random.value + 0.1f) * 5;
        cc.flips = flips;
        cc = null;

        // x spans -9 to 9. y starts at 5.25, the mirror of the -5.25 bottom line, plus up to 10
        // more on a first placement; respawned pieces re-enter at exactly 5.25.
        float xsView = Random.value * 18 - 9;
        float ysView = 5.25f;
        if (firsttime)
        {
            ysView += Random.value * 10;
        }
        targconf.transform.localScale = new Vector3(1.25f, 1.25f, 0);
        targconf.transform.localPosition = new Vector3(xsView, ysView, 0);
    }

    private int confetti_finished;
    private bool confetti_on;
    /// <summary>
    /// Each frame, every active piece falls by ys times deltaTime, sways by the sine of a phase
    /// that gains 2 radians per second, rotates, and flips by shrinking and growing its y scale.
    /// </summary>
    private void moveConfetti()
    {
        for (int i = 0; i < numconfetti; i++)
        {
            GameObject targconf = allconfs[i];
            if (targconf.activeSelf)
            {
                ConfettiController cc = allconfcs[i];
                float yp = targconf.transform.localPosition.y;
                float ydiff = cc.ys * Time.deltaTime;
                cc.sincounter = cc.sincounter + Time.deltaTime * 2;
                if (cc.sincounter > 2 * Mathf.PI) { cc.sincounter = 0; }

                targconf.transform.localPosition = new Vector3(targconf.transform.localPosition.x + Mathf.Sin(cc.sincounter) * Time.deltaTime, yp - ydiff, targconf.transform.localPosition.z);
                targconf.transform.Rotate(new Vector3(0.0f, 0.0f, cc.rs * Time.deltaTime * 60));
                // The flip bounces y scale between about 0.05 and 1.25 by reversing flips at each
                // end. The 1.55 width set at the low end lasts one frame, since this line rewrites
                // x to 1.25 on the next.
                targconf.transform.localScale = new Vector3(1.25f, targconf.transform.localScale.y - cc.flips * Time.deltaTime, 1.0f);
                if (targconf.transform.localScale.y < 0.05f)
                {
                    targconf.transform.localScale = new Vector3(1.55f, 0.06f, 0);
                    cc.flips *= -1;
                }
                else if (targconf.transform.localScale.y > 1.25f)
                {
                    targconf.transform.localScale = new Vector3(1.25f, 1.24f, 0);
                    cc.flips *= -1;
                }



                // Below -5.25, a looping piece respawns at once. A one-shot piece is switched off
                // and counted, and the activeSelf check skips it until the next burst.
                if (targconf.transform.localPosition.y < -5.25f && looping_anim)
                {
                    initializeConfetti(i, false);
                }
                else if (targconf.transform.localPosition.y < -5.25f && !looping_anim)
                {
                    targconf.SetActive(false);
                    confetti_finished++;
                    // doConfettiBurst resets this count, so each burst ends on its own count.
                    if (confetti_finished >= numconfetti)
                    {
                        Debug.Log("confetti done!");
                        confetti_on = false;
                    }
                }
                cc = null;
            }
            targconf = null;

        }
    }
    // Update is called once per frame
    void Update()
    {
        if (confetti_on)
        {
            moveConfetti();
        }
    }
}
