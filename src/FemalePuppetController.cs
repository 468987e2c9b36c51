/*
 * Poses a rigged trombone player from a slide value in -1..1 and layers idle motion on top. Start
 * takes the trombone materials from a TromboneTextureRefs on the parent's first child, applies the
 * stored texture index and starts a slow sway of p_parent. startPuppetBob starts tempo-driven
 * tweens that write spinex and bouncez, and doPuppetControl reads both on each call. The shaking
 * flag jitters the neck and also picks the face material in applyFaceTex.
 */
using UnityEngine;

public class FemalePuppetController : MonoBehaviour
{
    public GameObject p_parent;
    public Material girl1a, girl1b;
    private Material head_def, head_act;
    public GameObject p_pelvis, p_spine, p_spine_upper, p_neck, p_leftshoulder, p_upperarm, p_lowerarm, p_tube;
    public MeshRenderer bellmesh, tubemesh;
    public SkinnedMeshRenderer bodymesh;
    private float sintimer = 0f;
    public int skintex_index = 0;
    public bool shaking = false;
    private Material[] trombmaterials = new Material[5];
    public int textureindex = 0;

    /// <summary>
    /// Read only by startPuppetBob, as a divisor.
    /// </summary>
    private float tempo = 999f;
    private float spinex = -30f;
    private float bouncez = 0f;

    // Start is called before the first frame update
    void Start()
    {
        // setTromboneTex must run before Start for its index to be applied here; after that,
        // applyTromboneTexture must be called to show a new one.
        TromboneTextureRefs ttexrefs = gameObject.transform.parent.GetChild(0).GetComponent<TromboneTextureRefs>();
        trombmaterials = ttexrefs.trombmaterials;
        ttexrefs = null;
        applyTromboneTexture(textureindex);
        LeanTween.value(10,-68,6f).setLoopPingPong().setEaseInOutQuart().setOnUpdate((float val) => 
        {
			p_parent.transform.localEulerAngles = new Vector3(-90, val, 0);
		});
    }

    public void initializeTextures(int chosen_index)
    {
        skintex_index = chosen_index;
        // Only index 0 assigns head materials; other indexes keep the previous ones.
        if (skintex_index == 0)
        {
            head_def = girl1a;
            head_act = girl1b;
        }
        applyFaceTex();
    }

    public void doPuppetControl(float vp)
    {
        if (vp > 1f)
        {
            vp = 1f;
        }
        if (vp < -1f)
        {
            vp = -1f;
        }

        // Advances 130 radians per second and restarts at 0 past 2π, giving a fast neck jitter of
        // at most 0.85 degrees while shaking.
        sintimer = sintimer + (Time.deltaTime * 130f);
        if (sintimer > 6.2831855f)
        {
            sintimer = 0f;
        }
        
        float sinval = 0f;
        if (shaking == true)
        {
            sinval = Mathf.Sin(sintimer) * 0.85f;
        }

        // Maps vp to 0..1. For example, vp 0 gives 0.5, which puts spine z at 15 - 15 = 0, neck z
        // at 20 - 20 = 0 and the slide at z 1.1 + 0.75 = 1.85.
        float convertpos = (vp + 1f) * 0.5f;

        p_pelvis.transform.localEulerAngles = new Vector3(-90-(spinex*0.04f), (spinex*0.04f), 90);
        // bouncez runs from 0 to 10, so the pelvis narrows to 0.95 at most.
        p_pelvis.transform.localScale = new Vector3(1 - (bouncez*0.005f), 1, 1);
        p_spine.transform.localEulerAngles = new Vector3(0, 0, 15f + (convertpos * -30f));
        p_spine_upper.transform.localEulerAngles = new Vector3(spinex*0.35f, spinex*0.50f, 15f + (convertpos * -30f));
        p_neck.transform.localEulerAngles = new Vector3(sinval, 0, 20f + (convertpos * -40f));
        p_leftshoulder.transform.localEulerAngles = new Vector3(79f + (convertpos * -24f), -67.2f, -179.37f);
        p_upperarm.transform.localEulerAngles = new Vector3(5f - (convertpos * 5f), 35f + (convertpos * 13f), 29f - (12f * convertpos));
        p_lowerarm.transform.localEulerAngles = new Vector3(17f + (convertpos * 67f), 85f - (20f * convertpos), 65f - (convertpos * 5f));
        p_tube.transform.localPosition = new Vector3(0.164f, -0.374f, 1.1f + (1.5f * convertpos));
    }

    public void applyFaceTex()
    {
        // Editing the array that materials returns does not change the renderer by itself, so it
        // is assigned back below; slot 1 is the face.
        Material[] bodymaterials = bodymesh.materials;
        if (shaking == true)
        {
            bodymaterials[1] = head_act;
        }
        else if (shaking == false)
        {
            bodymaterials[1] = head_def;
        }
        
        bodymesh.materials = bodymaterials;
        bodymaterials = null;
    }

    public void startPuppetBob(float t)
    {
        Debug.Log("DANCE STARTING");
        tempo = t;
        // At tempo 120 the sway takes 30/120 = 0.25 seconds each way, and the bounce takes half
        // that, 0.125 seconds.
        LeanTween.value(-30,30,30f/tempo).setLoopPingPong().setEaseInOutQuad().setOnUpdate((float val) => 
        {
			spinex = val;
		});

        LeanTween.value(0,10,(30f/tempo)*0.5f).setLoopPingPong().setEaseInOutQuad().setOnUpdate((float val) => 
        {
			bouncez = val;
		});
    }

    public void setTromboneTex(int texindex)
    {
        // Only stores the index; Start applies it.
        textureindex = texindex;
    }

    public void applyTromboneTexture(int texindex)
    {
        tubemesh.material = trombmaterials[texindex];
        bellmesh.material = trombmaterials[texindex];
    }
}
