/*
 * Poses a rigged trombone-playing character from a pitch-like input value plus two oscillating
 * values, sway and bounce. Start picks the tube length, a looping body-yaw tween chosen by vibe
 * and player count, and the starting sway; trombone textures are fetched from a sibling object a
 * quarter second later. startPuppetBob launches the ping-pong tweens that write spinex and
 * bouncey, or doManualDance moves spinex directly. doPuppetControl reads those shared fields on
 * every call to set bone rotations, particle rates and tube position. The face material follows
 * outofbreath, shaking and estudious, but is only refreshed when applyFaceTex runs.
 */
using UnityEngine;

public class HumanPuppetController : MonoBehaviour
{
    /// <summary>
    /// Calmer vibe: Start gives a smaller initial sway, doPuppetControl narrows vp, and
    /// applyFaceTex picks head_def_es instead of head_def.
    /// </summary>
    public bool estudious;
    public float vibrato;

    /// <summary>
    /// When set, Start drives doPuppetControl from the mouse every 0.02 s and skips the
    /// single-player yaw tweens, and doPuppetControl leaves the parent position alone.
    /// </summary>
    public bool just_testing = false;
    /// <summary>
    /// Gates only the rainbow emission in doPuppetControl; stopParticleEffects zeroes the rainbow
    /// regardless.
    /// </summary>
    public bool show_rainbow = false;

    /// <summary>
    /// Head materials go into slot 1 of bodymesh in applyFaceTex; costume_alt replaces slot 0.
    /// </summary>
    public Material head_def;
    public Material head_def_es;
    public Material head_act;
    public Material head_oob;
    public Material costume_alt;

    public ParticleSystem p_rings;
    public ParticleSystem p_spit;
    public ParticleSystem p_rainbow;

    /// <summary>
    /// Phase accumulators in radians: sintimer advances 130 rad/s for the head shake, sintimer2 5
    /// rad/s for the out-of-breath wobble, and each resets to 0 once past 2π.
    /// </summary>
    private float sintimer;
    private float sintimer2;
    /// <summary>
    /// While true, doPuppetControl emits spit and rings and shakes the head, and applyFaceTex shows
    /// head_act.
    /// </summary>
    public bool shaking;
    /// <summary>
    /// Written by the bounce tween in startPuppetBob, from 0 to swayamount/4; it shifts the parent
    /// vertically and narrows the pelvis.
    /// </summary>
    private float bouncey;

    public GameObject p_parent;
    public GameObject p_pelvis;
    public GameObject p_spine;
    public GameObject p_spine_upper;
    public GameObject p_neck;
    public GameObject p_leftshoulder;
    public GameObject p_upperarm;
    /// <summary>
    /// Per-rig offsets (adj) added to arm angles and factors (mult) scaling how far normvp moves
    /// them in doPuppetControl.
    /// </summary>
    public float adj_upperarm;
    public float mult_upperarm;
    public GameObject p_lowerarm;
    public float adj_lowerarm = 0f;
    public float mult_lowerarm;
    public float adj_lowerarmZ = 0f;
    public float mult_lowerarmZ;
    public GameObject p_tube;

    /// <summary>
    /// Seconds of idle input left before doManualDance starts easing spinex back toward zero; any
    /// input resets it to 1.
    /// </summary>
    private float dancetimer = 1f;
    private float tempo = 999f;

    /// <summary>
    /// Read by setTextures; 8 selects the custom GlobalVariables materials instead of
    /// trombmaterials.
    /// </summary>
    public int trombone_texture_index = 0;

    public MeshRenderer bellmesh;
    public MeshRenderer tubemesh;
    public SkinnedMeshRenderer bodymesh;
    public float swayamount = 25f;

    /// <summary>
    /// Sway angle shared by Start, the sway tween, doManualDance and doPuppetControl; it turns the
    /// pelvis and upper spine.
    /// </summary>
    private float spinex = -25f;

    /// <summary>
    /// Yaw tween started in Start; stays null in multiplayer or when testing, so
    /// playCameraRotationTween then does nothing.
    /// </summary>
    private LTDescr camera_rotation_tween;

    /// <summary>
    /// Overwritten in Start with the placed height; multiplayer bounce is measured from it.
    /// </summary>
    public float orig_y_pos = -0.4f;

    public int numplayers = 1;

    /// <summary>
    /// Smoothed 0..1 form of vp that chases its target, so arms and tube lag behind the input.
    /// </summary>
    private float normvp = 0.5f;
    /// <summary>
    /// Base z of the tube; the long trombone uses 3.57 with z scale 2.75.
    /// </summary>
    private float tube_distance = 1.1f;

    /// <summary>
    /// Replaced by the array from TromboneTextureRefs in setTextures; until then every entry is
    /// null.
    /// </summary>
    private Material[] trombmaterials = new Material[8];

    /// <summary>
    /// Overrides shaking in applyFaceTex; in doPuppetControl it flattens sway and bounce, pins
    /// normvp near 0.8–0.9 and adds a slow spine wobble.
    /// </summary>
    public bool outofbreath = false;

    // Start is called before the first frame update
    void Start()
    {
        numplayers = GlobalVariables.numplayers;

        // gets texture info
        Invoke("setTextures", 0.25f);

        // The else-if tests the same flag, so exactly one branch runs.
        if (!GlobalVariables.show_long_trombone)
        {
            tube_distance = 1.1f;
            p_tube.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (GlobalVariables.show_long_trombone)
        {
            tube_distance = 3.57f;
            p_tube.transform.localScale = new Vector3(1f, 1f, 2.75f);
        }

        if (just_testing) { // this is for testing in the editor
            // Calls testMovement every 0.02 s, starting after 0.5 s.
            InvokeRepeating("testMovement", 0.5f, 0.02f);
        }

        // if you have chosen the default vibe
        if (just_testing == false && GlobalVariables.chosen_vibe == 0 && GlobalVariables.numplayers == 1) {
            estudious = false;
            // Yaws p_parent between 10 and -48 degrees, 7 s each way, back and forth forever.
            camera_rotation_tween = LeanTween.value(10f, -48f, 7f).setLoopPingPong().setEaseInOutQuart().setOnUpdate((float val) => {
                p_parent.transform.localEulerAngles = new Vector3(0f, val, 0f);
            });
        }
        else if (just_testing == false && GlobalVariables.chosen_vibe == 1 && GlobalVariables.numplayers == 1) { // if you have chosen the estudious vibe
            estudious = true;
            // The estudious vibe swings only 10 degrees, -38 to -48.
            camera_rotation_tween = LeanTween.value(-38f, -48f, 7f).setLoopPingPong().setEaseInOutQuart().setOnUpdate((float val) => {
                p_parent.transform.localEulerAngles = new Vector3(0f, val, 0f);
            });
        }
        else if (GlobalVariables.numplayers > 1)
        {
            // Multiplayer gets a fixed -22 degree yaw and no tween.
            camera_rotation_tween = null;
            p_parent.transform.localEulerAngles = new Vector3(0f, -22f, 0f);
        }

        // apply face texture
        applyFaceTex();

        // Sets the first lean: swayamount 25 gives -1.75 when estudious or -25 otherwise; manual
        // dance starts upright.
        if (estudious && GlobalVariables.localsave.manual_dance == false)
        {
            spinex = swayamount * -0.07f;                
        }
        else if (estudious == false && GlobalVariables.localsave.manual_dance == false)
        {
            spinex = swayamount * -1f;
        }
        else if (GlobalVariables.localsave.manual_dance == true)
        {
            spinex = 0f; // stand up straight for manual dance
        }

        orig_y_pos = p_parent.transform.localPosition.y;
        // With vp 0 the target normvp is 0.5, or 0.55 when estudious, so the rig is posed before
        // any input.
        doPuppetControl(0);
    }

    /// <summary>
    /// Pauses or resumes the Start yaw tween; no effect when none exists.
    /// </summary>
    public void playCameraRotationTween(bool play)
    {
        if (camera_rotation_tween != null)
        {
            if (play == true)
            {
                camera_rotation_tween.resume();
            }
            else
            {
                camera_rotation_tween.pause();
            }
        }
    }

    /// <summary>
    /// Takes the materials from the TromboneTextureRefs on the first child of this object's parent,
    /// then reapplies trombone and face materials using the stored texture index.
    /// </summary>
    void setTextures()
    {
        TromboneTextureRefs refs = gameObject.transform.parent.gameObject.transform.GetChild(0).GetComponent<TromboneTextureRefs>();
        trombmaterials = refs.trombmaterials;

        applyTromboneTexture(trombone_texture_index);
        applyFaceTex();
    }

    /// <summary>
    /// Any index other than 0 counts as estudious.
    /// </summary>
    public void setVibe(int vibe_index) // estudious or not
    {
        if (vibe_index == 0) // default, no estudious
        {
            estudious = false;
        }
        else // estudious
        {
            estudious = true;
        }
        applyFaceTex();
    }

    /// <summary>
    /// Edits a copy of bodymesh.materials and writes the whole array back, since changing the
    /// returned array alone leaves the renderer untouched. In slot 1 out of breath wins over
    /// shaking, which wins over the vibe default.
    /// </summary>
    public void applyFaceTex()
    {
        Material[] mm = bodymesh.materials;

        if (outofbreath == true)
        {
            mm[1] = head_oob;
        }
        else if (shaking == true)
        {
            mm[1] = head_act;
        }
        else if (shaking == false)
        {
            if (estudious == false)
            {
                mm[1] = head_def;
            }
            else
            {
                mm[1] = head_def_es;
            }
        }

        // christmas shtuff
        if (GlobalVariables.chosen_track == "jinglebells" || GlobalVariables.chosen_track == "silentnight" || GlobalVariables.chosen_track == "otennenbaum" || GlobalVariables.chosen_track == "godrymg")
            // only applies to christmas tracks
        {
            // Slot 0 costume is swapped for the listed tracks and not reset anywhere in this
            // class.
            mm[0] = costume_alt;
        }

        bodymesh.materials = mm;
    }

    /// <summary>
    /// Starts the looping tweens feeding spinex and bouncey; the vibe and manual-dance scaling is
    /// applied to the swayamount field itself.
    /// </summary>
    public void startPuppetBob(float tempo)
    {
        if (GlobalVariables.chosen_vibe == 1)
        {
            swayamount *= 0.07f;
        }
        else if (GlobalVariables.chosen_vibe == 0 && GlobalVariables.localsave.manual_dance)
        {
            swayamount *= 0.5f;
        }

        // Turbo doubles tempo; otherwise a practicemode below 1 slows it proportionally. Tempo 120
        // gives a sway half-period of 30/120 = 0.25 s, and turbo makes it 0.125 s.
        if (GlobalVariables.turbomode)
        {
            tempo *= 2f;
        }
        else if (GlobalVariables.practicemode < 1f)
        {
            tempo *= GlobalVariables.practicemode;
        }

        // In manual dance spinex comes from doManualDance instead, so no sway tween starts.
        if (GlobalVariables.localsave.manual_dance == false)
        {
            LeanTween.value(-swayamount, swayamount, 30f / tempo).setLoopPingPong().setEaseInOutQuad().setOnUpdate((float val) =>
            {
                spinex = val;
            });
        }

        // Bounce uses half the sway period, from 0 to a quarter of swayamount: 25 gives 0..6.25.
        LeanTween.value(0, swayamount / 4f, 30f / tempo * 0.5f).setLoopPingPong().setEaseInOutQuad().setOnUpdate((float val) =>
        { 
            bouncey = val;
        });

    }

    /// <summary>
    /// Adds input straight to spinex, clamped to ±50. After 1 s of |danceamt| under 0.1, spinex
    /// decays by half its value per second: at 40 it loses 20*deltaTime that frame.
    /// </summary>
    public void doManualDance(float danceamt) // int from -1 fully left to 1 fully right
    {
        if (Mathf.Abs(danceamt) < 0.1f)
        {
            dancetimer -= Time.deltaTime;
            if (dancetimer <= 0f)
            {
                // Held at 0 so decay continues on every idle frame until input resets it.
                dancetimer = 0f;

                float diffx = spinex - (spinex * 0.5f);
                spinex -= diffx * Time.deltaTime;
            }
        }
        else
        {
            dancetimer = 1f;
            spinex += danceamt;

            if (spinex > 50f)
            {
                spinex = 50f;
            }
            else if (spinex < -50f)
            {
                spinex = -50f;
            }
        }
    }

    /// <summary>
    /// Only stores the index; setTextures reads it.
    /// </summary>
    public void setTromboneTex(int texindex)
    {
        trombone_texture_index = texindex;
    }

    /// <summary>
    /// Indices 0–7 pick from trombmaterials; 8 builds arrays from the three custom GlobalVariables
    /// materials.
    /// </summary>
    public void applyTromboneTexture(int texindex)
    {
        if (texindex != 8)
        {
            tubemesh.material = trombmaterials[texindex];
            bellmesh.material = trombmaterials[texindex];

            // Below index 6 the bell's first slot gets trombmaterials[1] and the rest the chosen
            // one, so index 3 on a two-slot bell gives {m1, m3}; indices 6 and 7 fill every slot
            // with the chosen material.
            Material[] tt = new Material[bellmesh.materials.Length];
            for (int i = 0; i < bellmesh.materials.Length; i++)
            {
                if (i == 0 && texindex < 6)
                {
                    tt[i] = trombmaterials[1];
                }
                else
                {
                    tt[i] = trombmaterials[texindex];
                }
            }

            bellmesh.materials = tt;
        }
        else
        {
            //custom trombone texture
            if (GlobalVariables.localsave.chosen_pattern == 0)
            {
                // Pattern 0 uses two custom materials; any other pattern adds custom_material_03
                // as an extra slot on both meshes.
                bellmesh.materials = new Material[2]
                {
                    GlobalVariables.custom_material_02,
                    GlobalVariables.custom_material_01,
                };

                tubemesh.materials = new Material[1]
                {
                    GlobalVariables.custom_material_01
                };
            }
            else
            {
                bellmesh.materials = new Material[3]
                {
                    GlobalVariables.custom_material_02,
                    GlobalVariables.custom_material_01,
                    GlobalVariables.custom_material_03
                };

                tubemesh.materials = new Material[2]
                {
                    GlobalVariables.custom_material_01,
                    GlobalVariables.custom_material_03
                };
            }
        }
    }

    /// <summary>
    /// Clamps vp to ±1, smooths it into normvp, and maps normvp onto spine, neck, shoulder and arm
    /// angles and tube z. Estudious compresses vp: 1 becomes 0.55 and -1 becomes -0.35.
    /// </summary>
    public void doPuppetControl(float vp) // 'vibrato' from -1 up to 1 (default is -0.3 to 0.3)
    {
        if (vp > 1f)
        {
            vp = 1f;
        }
        else if (vp < -1f)
        {
            vp = -1f;
        }

        if (estudious)
        {
            vp *= 0.45f;
            vp += 0.1f;
        }

        // 130 rad/s is about 20 head-shake cycles per second.
        sintimer += Time.deltaTime * 130f;
        if (sintimer > Mathf.PI * 2f)
        {
            sintimer = 0f;
        }

        sintimer2 += Time.deltaTime * 5f;
        if (sintimer2 > Mathf.PI * 2f)
        {
            sintimer2 = 0f;
        }


        float newheadrot = 0f;

        // EmissionModule is a struct that forwards to its particle system, so setting rateOverTime
        // on these locals changes the systems.
        ParticleSystem.EmissionModule emod_spit = p_spit.emission;
        ParticleSystem.EmissionModule emod_rings = p_rings.emission;
        ParticleSystem.EmissionModule emod_rainbow = p_rainbow.emission;
        if (shaking)
        {
            // apply particles
            emod_spit.rateOverTime = 20f;
            // With reduced flashing only spit is turned on; rings and rainbow keep their previous
            // rate.
            if (GlobalVariables.localsettings.acc_reduceflashing == false)
            {
                emod_rings.rateOverTime = 10f;
                if (show_rainbow == true)
                {
                    emod_rainbow.rateOverTime = 30f;
                }                
            }
            
            // Head roll of up to ±0.89 degrees, also added to the lower arm so the hand follows
            // the head.
            newheadrot = Mathf.Sin(sintimer) * 0.89f;
        }
        else if (shaking == false)
        {
            emod_spit.rateOverTime = 0f;
            emod_rings.rateOverTime = 0f;
            if (show_rainbow == true)
            {
                emod_rainbow.rateOverTime = 0f;
            }
        }        

        // Maps vp -1..1 to 0..1, so vp 0.3 gives 0.65; normvp then closes 10*deltaTime of the gap
        // per call, about a sixth at 60 fps.
        float newnormvp = (vp + 1f) * 0.5f; // current value of vp * 0.5f numbers go 0 to 1
        normvp += (newnormvp - normvp) * Time.deltaTime * 10f;

        // do human puppet control
        if (outofbreath == true)
        {
            // Pins sway and bounce to 0 and squeezes normvp into 0.8..0.9; the next call smooths
            // onward from that squeezed value.
            spinex = 0f;
            bouncey = 0f;

            normvp *= 0.1f;
            normvp += 0.8f;
        }

        // set main position
        if (just_testing == false)
        {
            // Single player uses a fixed position, raised by bounce from y -0.4; multiplayer keeps
            // x and z and lowers it from orig_y_pos. bouncey 6.25 moves it by 0.0375.
            if (numplayers == 1)
            {
                p_parent.transform.localPosition = new Vector3(0.7f, (bouncey * 0.006f) - 0.4f, 1.3f);
            }
            else
            {
                p_parent.transform.localPosition = new Vector3(p_parent.transform.localPosition.x, orig_y_pos - (bouncey * 0.006f), p_parent.transform.localPosition.z);
            }
        }
        

        // spine x is the lerp from left swaying to right swaying done in the StartPuppetBob
        // bouncey is the lerp from down bouncing to up bouncing done in the StartPuppetBob
        // normvp = the end of the trombone goes down and up given the current value of 'vp'
        p_pelvis.transform.localEulerAngles = new Vector3(-90f - (spinex * 0.04f), spinex * 0.04f, 90f);
        // Pelvis narrows as bounce rises: bouncey 6.25 gives x scale 0.975.
        p_pelvis.transform.localScale = new Vector3(1f - (bouncey * 0.004f), 1f, 1f);

        if (outofbreath)
        {
            // Slow ±5 and ±7 degree spine wobble while out of breath.
            float valll = Mathf.Sin(sintimer2);
            p_spine.transform.localEulerAngles = new Vector3(0f, 0f, 10f + (normvp * -30f) + valll * 5f);
            p_spine_upper.transform.localEulerAngles = new Vector3(spinex * 0.35f, spinex * 0.5f, 10f + (normvp * -30f) + valll * 7f);
        }
        else                                                                                                   
        {                                                                                                     // base angular offset
            // normvp 0 leans the spine to 15 degrees and 1 to -15; the upper spine also takes 35%
            // and 50% of spinex on x and y.
            p_spine.transform.localEulerAngles = new Vector3(0f, 0f, 15f + (normvp * -30f));
            p_spine_upper.transform.localEulerAngles = new Vector3(spinex * 0.35f, spinex * 0.5f, 15f + (normvp * -30f));
        }

        if (outofbreath)
        {
            // Out of breath zeroes newheadrot, so neither neck nor lower arm gets the shake.
            float newdump = 0f;
            newheadrot = 0f;
            p_neck.transform.localEulerAngles = new Vector3(newdump, 0f, 20f + (normvp * -40f));
        }
        else
        {
            p_neck.transform.localEulerAngles = new Vector3(newheadrot, 0f, 20f + (normvp * -40f));

        }
        // Shoulder x goes from 58 at normvp 0 to 24 at 1.
        p_leftshoulder.transform.localEulerAngles = new Vector3(58f + (normvp * -34f), -83.4f, -166.8f);

        p_upperarm.transform.localEulerAngles = new Vector3(adj_upperarm + 5f - (normvp * 5f * mult_upperarm), 35f + (normvp * 13f), 23f - (7f * normvp));

        // lowerarm is complex as it has to mimic the motion of the neck and upper arm and the arm needs to sway
        // 17 to 90 mimics upperarm
        // arm sway is baked into neckrot (newheadrot)        
        p_lowerarm.transform.localEulerAngles = new Vector3(17f + adj_lowerarm + (normvp * 67f * mult_lowerarm), 90f - (20f * normvp) + newheadrot, 65f + adj_lowerarmZ - (normvp * 5f * mult_lowerarmZ));

        // trombone swings up and down
        p_tube.transform.localPosition = new Vector3(0.164f, -0.374f, tube_distance + 1.5f * normvp);
    }


    /// <summary>
    /// Zeroes all three emission rates, rainbow included whatever show_rainbow is; particles
    /// already emitted live out their lifetime.
    /// </summary>
    public void stopParticleEffects()
    {
        ParticleSystem.EmissionModule emod_spit = p_spit.emission;
        ParticleSystem.EmissionModule emod_rings = p_rings.emission;
        ParticleSystem.EmissionModule emod_rainbow = p_rainbow.emission;

        emod_spit.rateOverTime = 0f;
        emod_rings.rateOverTime = 0f;
        emod_rainbow.rateOverTime = 0f;
    }

    /// <summary>
    /// Maps mouse height to vp, from -1.375 at the bottom to 1.375 at the top, and poses only while
    /// the left button is held; doPuppetControl clamps the excess.
    /// </summary>
    private void testMovement()
    {
        // vp is from -1 up to 1 (default is -0.3 to 0.3)
        // mouse up and down from -1 up to 1

        float yy = Input.mousePosition.y / Screen.height;
        // Keeps a pointer outside the window within 0..1.
        if (yy < 0f)
        {
            yy = 0f;
        }
        else if (yy > 1f)
        {
            yy = 1f;
        }

        yy -= 0.5f;
        yy *= 2.75f;

        if (Input.GetMouseButton(0))
        {
            doPuppetControl(yy);
        }
    }
}
