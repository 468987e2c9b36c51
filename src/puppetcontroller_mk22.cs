/*
 * Poses a trombone-playing puppet from a slide value each time doPuppetControl is called, layered
 * with looping LeanTween motions. Start pulls the material set from TromboneTextureRefs on the
 * parent's first child, applies textureindex and starts a bell swing. startPuppetBob adds a bob
 * and a sway whose speed follows the tempo, and the sway feeds sbone_rotatexval into the per-call
 * pose. setTromboneTex only stores the index, so applyTromboneTexture must be called for the
 * change to show.
 */
using UnityEngine;

public class puppetcontroller_mk22: MonoBehaviour
{
    public int textureindex = 0;
    private float tempo = 60f;

    public GameObject p_sbone;
    public GameObject p_bbone;
    public GameObject p_tube;
    public GameObject p_head;
    public GameObject p_r_arm;
    public GameObject p_r_forearm;
    public GameObject p_l_arm;
    public MeshRenderer bellmesh;
    public MeshRenderer tubemesh;
    Material[] trombmaterials = new Material[5];
    float sbone_rotatexval = 0f;

    private float sintimer;
    public  bool shaking = false;

    // Start is called before the first frame update
    void Start()
    {
        TromboneTextureRefs trefs = transform.parent.GetChild(0).GetComponent<TromboneTextureRefs>();
        trombmaterials = trefs.trombmaterials;
        trefs = null;

        applyTromboneTexture(textureindex);

        sbone_rotatexval = -7f;

        // Bell bone yaw runs from 0 to -65 degrees over 6 seconds and back, repeating forever.
        LeanTween.value(0f, -65f, 6f)
           .setLoopPingPong()
           .setEaseInOutQuart()
           .setOnUpdate((float val) =>
           {
               p_bbone.transform.localEulerAngles = new Vector3(-90f, val, 0f);
           });
    }

    public void startPuppetBob(float t)
    {
        tempo = t;

        // At tempo 120, the bob takes 0.0625 seconds each way and the sway below takes 0.25
        // seconds.
        LeanTween.value(0f, 0.02f, (30f / tempo) * 0.25f)
               .setLoopPingPong()
               .setEaseInOutQuint()
               .setOnUpdate((float val) =>
               {
                   p_bbone.transform.localPosition = new Vector3(0f, val, 0f);
               });

        LeanTween.value(-12f, 12f, 30f / tempo)
           .setLoopPingPong()
           .setEaseInOutQuad()
           .setOnUpdate((float val) =>
           {
               sbone_rotatexval = val;
           });
    }

    public void setTromboneTex(int texindex)
    {
        textureindex = texindex;
        return;
    }

    public void applyTromboneTexture(int texindex)
    {
        tubemesh.material = trombmaterials[texindex];
        bellmesh.material = trombmaterials[texindex];
    }

    public void doPuppetControl(float vp)
    {
        // Clamped to -1..1 so the angle and offset formulas below stay between their endpoints.
        if (vp > 1.0f)
        {
            vp = 1f;
        }
        else if (vp < -1.0f)
        {
            vp = -1f;
        }

        // Advances 110 radians per second and wraps to 0 past 2π; it drives a 1 degree head shake
        // only while shaking is set.
        sintimer += Time.deltaTime * 110f;
        if (sintimer > Mathf.PI * 2)
        {
            sintimer = 0.0f;
        }

        float sintimer_final = 0f;
        if (shaking)
        {
            sintimer_final = Mathf.Sin(sintimer) * 1f;
        }

        // Maps vp from -1..1 to 0..1; vp 0 gives 0.5, which puts the tube at z 2.04.
        float vp_normalized = (vp + 1) * 0.5f;
        p_sbone.transform.localEulerAngles = new Vector3(sbone_rotatexval, 0f, vp * 30f);
        p_head.transform.localEulerAngles = new Vector3(0f, sintimer_final, vp * 15f);
        p_tube.transform.localPosition = new Vector3(0.164f, -0.374f, 1.2f + 1.68f * vp_normalized);
        p_r_arm.transform.localEulerAngles = new Vector3(23.4f - 12.7f * vp_normalized, -90 - 14.7f * vp_normalized, 37.2f - 0.2f * vp_normalized);
        p_r_forearm.transform.localEulerAngles = new Vector3(117 - 105.6f * vp_normalized, 0, 0);
        p_l_arm.transform.localEulerAngles = new Vector3(-40.7f - 27.9f * vp_normalized, 90, -11.1f);
    }
}
