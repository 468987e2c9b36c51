/*
 * Caches references into a fixed child hierarchy of the background object, then either builds the
 * song background with confetti or hides it. setUpBGControllerRefs schedules the lookup 0.1
 * seconds later, and the delayed method reads children by index. Child 0 must hold two images,
 * child 1 at least eight foreground objects, and child 2 the confetti holder.
 */
using UnityEngine;
using MonoBehaviours;
using Newtonsoft.Json;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class BGController : MonoBehaviour
{
    public GameController gamecontroller;

    public ConfettiMaker confettimaker;

    public bool testing_animations;

    private bool fullyloaded;

    public GameObject fullbgobject;

    private GameObject bgplane;

    private Image bgimg1;

    private Image bgimg2;

    private GameObject img1fade;

    private GameObject fg1;

    private GameObject fg2;

    private GameObject fg3;

    private GameObject fg4;

    private GameObject fg5;

    private GameObject fg6;

    private GameObject fg7;

    private GameObject fg8;

    private int bballphotoindex;

    private int baboonimagecounter;

    private float wtspeed;

    public GameObject conf1;

    public GameObject conf2;

    public GameObject conf3;

    private GameObject confholder;

    private Animator bg_animator;

    private SpriteRenderer[] robotsprites;

    public bool confetti_on;

    public bool video_bg;

    public dlc_track_variables dlc_variables;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void setUpBGControllerRefs(){
        // Invoke finds the method by its string name, so renaming setUpBGControllerRefsDelayed
        // without changing this string stops the setup from running.
        Invoke("setUpBGControllerRefsDelayed",0.1f);
    }

    void setUpBGControllerRefsDelayed()
    {
        bgplane = fullbgobject.transform.GetChild(0).gameObject;
        // bgimg1 comes from the second child and bgimg2 from the first; img1fade is the same
        // GameObject as bgimg1.
        bgimg1 = fullbgobject.transform.GetChild(0).GetChild(1).gameObject.GetComponent<Image>();
        bgimg2 = fullbgobject.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>();
        img1fade = fullbgobject.transform.GetChild(0).GetChild(1).gameObject;
        fg1 = fullbgobject.transform.GetChild(1).GetChild(0).gameObject;
        fg2 = fullbgobject.transform.GetChild(1).GetChild(1).gameObject;
        fg3 = fullbgobject.transform.GetChild(1).GetChild(2).gameObject;
        fg4 = fullbgobject.transform.GetChild(1).GetChild(3).gameObject;
        fg5 = fullbgobject.transform.GetChild(1).GetChild(4).gameObject;
        fg6 = fullbgobject.transform.GetChild(1).GetChild(5).gameObject;
        fg7 = fullbgobject.transform.GetChild(1).GetChild(6).gameObject;
        fg8 = fullbgobject.transform.GetChild(1).GetChild(7).gameObject;
        if (fullbgobject.transform.GetChild(2).gameObject)
        {
            confholder = fullbgobject.transform.GetChild(2).gameObject;
            // ConfettiMaker shares this holder, and it must be assigned before setUpConfetti runs
            // below.
            confettimaker.confholder = fullbgobject.transform.GetChild(2).gameObject;
        }
        // fullyloaded becomes true only on this path; with song backgrounds disabled it stays
        // false.
        if (!GlobalVariables.localsettings.acc_disablesongbgs)
        {
            buildBG(songname);
            confettimaker.setUpConfetti();
            fullyloaded = true;
        }
        else
        {
            bgplane.SetActive(false);
            // Hides every child of the foreground group, not only the eight cached ones.
            for (int i = 0; i < fullbgobject.transform.GetChild(1).childCount; i++)
            {
                fullbgobject.transform.GetChild(1).GetChild(i).gameObject.SetActive(false);
            }
            tickontempo = false;
            // Needs a Camera on fullbgobject itself, cleared to opaque black in place of the
            // hidden background.
            fullbgobject.transform.GetComponent<Camera>().backgroundColor = new Color(0f,0f,0f,1);
        }
    }
}
