/*
 * Runs the demon conversation as a state machine keyed by plain integers. Each doDialogue call
 * shows one localized line, sets a pose and sets up to two buttons, and each button stores the
 * state number it leads to. A click hands that stored number back to doDialogue, so control moves
 * between the click handlers and doDialogue until a state leads to 999, which closes the canvas,
 * or 9999, which hands over the cards. dtxt reveals text word by word with coroutines kept in
 * demonDialogRoutines and schedules a delayed pop-in of the buttons. A 0.6-second click lock keeps
 * one click from skipping several states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;

public class DemonDialogue : MonoBehaviour
{
    public BabbleController demonbabble;
    public DemonController dc;
    public CardSceneController csc;
    /// <summary>
    /// Holds every word and button coroutine of the line on screen, so the next state can stop them
    /// before they append old words to fulld or pop in stale buttons.
    /// </summary>
    private List<Coroutine> demonDialogRoutines { get; set; } = new List<Coroutine>();

    /// <summary>
    /// Text revealed so far; each addWord coroutine appends one word plus a space and writes the
    /// whole string back into txtbox.
    /// </summary>
    private string fulld = "";

    public Text txtbox;
    public Text btntext1, btntext2;
    public GameObject btn1obj, btn2obj;

    /// <summary>
    /// Number of the state last entered by doDialogue, starting at 1.
    /// </summary>
    public int dstate = 1;
    /// <summary>
    /// State numbers that the first and second buttons lead to; btns sets them and clickbtn1 and
    /// clickbtn2 read them.
    /// </summary>
    private int btnyeschoice;
    private int btnnochoice;

    public StringLocalizer stringLocalizer;

    /// <summary>
    /// These arrays hold localization keys, not text; randomPhrase picks one key and loc turns it
    /// into the shown string.
    /// </summary>
    private string[] returngreetings = {"demon_returngreetings_01", "demon_returngreetings_02"};
    private string[] denied = {"demon_denied_01", "demon_denied_02", "demon_denied_03"};
    private string[] confirm_giving = {"confirm_giving_01", "confirm_giving_02", "confirm_giving_03", "confirm_giving_04", "confirm_giving_05", "confirm_giving_06"};
    private string[] gave_cards = {"gave_cards_01", "gave_cards_02", "gave_cards_03", "gave_cards_04"};
    private string[] back_after_buying_sacks = {"back_after_buying_sacks_01", "back_after_buying_sacks_02", "back_after_buying_sacks_03", "back_after_buying_sacks_04", "back_after_buying_sacks_05", "back_after_buying_sacks_06", "back_after_buying_sacks_07", "back_after_buying_sacks_08"};
    private string[] endgame_intro = {"demon_endgame_intro_01", "demon_endgame_intro_02", "demon_endgame_intro_03"};
    private string[] endgame_hintintro = {"demon_endgame_hintintro_01", "demon_endgame_hintintro_02", "demon_endgame_hintintro_03"};
    private string[] endgame_hint = {"demon_endgame_hint_01", "demon_endgame_hint_02", "demon_endgame_hint_03"};
    private string[] postgame_intro = {"demon_postgame_intro_01", "demon_postgame_intro_02", "demon_postgame_intro_03", "demon_postgame_intro_04", "demon_postgame_intro_05", "demon_postgame_intro_06"};
    private string[] postgame_body = {"demon_postgame_body_01", "demon_postgame_body_02", "demon_postgame_body_03", "demon_postgame_body_04"};
    
    /// <summary>
    /// Click lock: each accepted click clears it and resetClick sets it again 0.6 seconds later.
    /// </summary>
    private bool readytoclick = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    #region dstatevalues

    // 1: intro
    // 999: exit conversation
    // 9999: give cards

    #endregion

    public void startDiag(int startpoint)
    {
        // Accepts any state number matched in doDialogue, not only 1. A number with no branch
        // still stops the running coroutines and restarts the click timer, but leaves the text and
        // buttons as they were.
        doDialogue(startpoint);
    }

    private string randomPhrase(string[] phrasearray)
    {
        // Random.Range with int bounds excludes the upper bound, so with three keys index is 0, 1
        // or 2; an empty array would leave index 0 out of range.
        int index = Mathf.FloorToInt(UnityEngine.Random.Range(0, phrasearray.Length));
        return loc(phrasearray[index]);
    }

    /// <summary>
    /// Both buttons get empty labels so btns hides them, and the click lock opens at once instead
    /// of waiting for the timer.
    /// </summary>
    public void initiateDemonDialogue()
    {
        dc.doPose("evil");
        txtbox.text = "";
        btns("","", 0,0);
        resetClick();
    }

    private void doDialogue(int diagnumber)
    {
        // Set before any branch runs, so dstate holds the requested number even when no branch
        // matches it.
        dstate = diagnumber;

        csc.popDemonBody();

        // Stopping here also covers states 999 and 9999, which never call dtxt and would otherwise
        // let an old line keep typing.
        foreach (Coroutine c in demonDialogRoutines)
        {
            StopCoroutine(c);
        }
        demonDialogRoutines.Clear();

        // Only the give-cards state turns this off; when reached from a click, the click handler
        // has already scheduled a reset.
        bool doResetClickTimer = true;

        //END CONVERSATION
        if (diagnumber == 999)
        {
            txtbox.text = "";
            csc.hideDemonCanvas();
        }
        else 
        //DEMON - GIVE CARDS AND END CONVERSATION
        if (diagnumber == 9999)
        {
            txtbox.text = "";
            // Hands over the cards, calls switchDemonAsk, then plays the summon animation. No btns
            // call follows, so buttons already hidden by a click stay hidden.
            csc.giveDemonCards();
            csc.switchDemonAsk();
            csc.doSummonAnim();
            doResetClickTimer = false;
        }
        else 


        //SPEAK TO DEMON: DIAG 1
        if (diagnumber == 1)
        {
            dc.doPose("happy");
            dtxt(loc("demon_intro_01"));
            // An empty first label hides button 1, so its target 0 is never used; no branch
            // handles 0.
            btns("","...", 0, 7984626);
        }
        else 
        //SPEAK TO DEMON: DIAG 7984626
        if (diagnumber == 7984626)
        {
            dc.doPose("thinking");
            dtxt(loc("demon_intro_02"));
            btns("","...", 0, 879512);
        }
        else 
        //SPEAK TO DEMON: DIAG 879512
        if (diagnumber == 879512)
        {
            dtxt(loc("demon_intro_03"));
            dc.doPose("thinkingatplayer");
            btns("","...",0,3);
        }
        else
        //DIAG 3 --- DO YOU WANT TO DANCE POPUP
        if (diagnumber == 3)
        {
            dc.doPose("asking");
            dtxt(loc("demon_popuptitle_01"));
            // Both answers continue the intro: the first goes to 10, the second goes to 5, which
            // rejoins at 10 after one more line.
            btns(loc("demon_answer_01_greetings"),loc("demon_answer_01_um"),10,5);
        }
        else 
        //START OF NORMAL GREETING IF DEMON ASKS TO DANCE
        if (diagnumber == 2)
        {

            // A random greeting, then state 29879424 asks again; there, yes jumps straight to 14.
            dtxt(randomPhrase(returngreetings));
            btns("","...", 0, 29879424);
            dc.doPose("happy");
        }
        else 
        if (diagnumber == 29879424)
        {
            dtxt(loc("demon_popuptitle_02"));
            btns(loc("popup_answer_yes"),loc("popup_answer_no"),14,25);
            dc.doPose("happy");
        }
        else 
        if (diagnumber == 5)
        {
            dtxt(loc("demon_intro_04"));
            btns("","...", 0, 10);
            dc.doPose("thinking");
        }
        else 
        //INVITE DEMON TO DANCE
        if (diagnumber == 10)
        {
            dtxt(loc("demon_popuptitle_03"));
            // States 10 and 11 both send no to the refusal at 25. State 11 splits yes and no into
            // 12 and 13, and both of those lead on to 14.
            btns(loc("popup_answer_yes"),loc("popup_answer_no"),11,25);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 11)
        {
            dtxt(loc("demon_popuptitle_04"));
            btns(loc("popup_answer_yes"),loc("popup_answer_no"),12,13);
            dc.doPose("thinkingatplayer");            
        }
        else 
        if (diagnumber == 12)
        {
            dtxt(loc("demon_intro_06"));
            btns("","...", 0, 14);
            dc.doPose("thinking");              
        }
        else 
        if (diagnumber == 13)
        {
            dtxt(loc("demon_intro_07"));
            btns("","...", 0, 14);
            dc.doPose("thinking");             
        }
        else 
        if (diagnumber == 14)
        {
            dtxt(loc("demon_intro_08"));
            btns("","...", 0, 216546);
            dc.doPose("asking");             
        }
        else 
        if (diagnumber == 216546)
        {
            dtxt(loc("demon_intro_09"));
            btns("","...", 0, 20);
            dc.doPose("thinkingatplayer");             
        }
        else 
        if (diagnumber == 20)
        {
            dtxt(loc("demon_popuptitle_05"));
            btns(loc("popup_answer_yes"),loc("popup_answer_no"),22,25);
            dc.doPose("asking");             
        }
        else 
        if (diagnumber == 22)
        {
            dtxt(loc("demon_agreed"));
            btns("","...", 0, 50);
            dc.doPose("happy");            
        }
        else 
        //ENDING POINT TO PASS 1
        if (diagnumber == 25)
        {
            // The first button ends at 999; the second reaches state 30, where yes returns to 14
            // and no goes to 32.
            dtxt(randomPhrase(denied));
            btns(loc("demon_nope_01"),loc("demon_nope_02"), 999, 30);
            dc.doPose("sad");
        }
        else
        //CHECKING IF PLAYER WANTS TO RECONSIDER
        if (diagnumber == 30)
        {
            dtxt(loc("demon_popuptitle_06"));
            btns(loc("popup_answer_yes"),loc("popup_answer_no"),14,32);
            dc.doPose("thinkingatplayer");  
        }
        else
        if (diagnumber == 32)
        {
            dtxt(randomPhrase(denied));
            btns("",loc("demon_nope_01"), 0, 999);
            dc.doPose("sad");
        }
        else
        //ASK FOR THE TOOT CARDS
        if (diagnumber == 50)
        {
            // Hub reached after agreeing, after each explanation chain and after a purchase.
            // checkDemonAsk only changes the first label, because both cases route to 60 and 70.
            csc.showDemonCards();
            dtxt(loc("demon_request_03_min"));
            if (csc.checkDemonAsk() == true)
            {
                btns(loc("popup_answer_yes"),loc("popup_answer_no"),60,70);
            }
            else 
            if (csc.checkDemonAsk() == false)
            {
                btns(loc("demon_answer_01_um"),loc("popup_answer_no"),60,70);
            }
            dc.doPose("asking");
        }
        else
        if (diagnumber == 60)
        {
            // checkDemonAsk is read again rather than carried over from state 50. False hides the
            // cards and leads to 80; true asks for confirmation, and yes goes to 64.
            if (csc.checkDemonAsk() == false)
            {
                csc.hideDemonCards();
                dtxt(loc("demon_nope_03"));
                btns("","...",0,80);  
                dc.doPose("sad");    
            } 
            else 
            if (csc.checkDemonAsk() == true)
            {
                dtxt(randomPhrase(confirm_giving));
                btns(loc("popup_answer_yes"),loc("popup_answer_no"),64,70);
                dc.doPose("evil");
            }
        }
        else
        if (diagnumber == 64)
        {
            csc.hideDemonCards();
            dtxt(randomPhrase(gave_cards));
            // Leads to 9999, where the cards are actually handed over.
            btns("","...",0,9999);
            dc.doPose("evil");
        }
        else
        if (diagnumber == 70)
        {
            csc.hideDemonCards();
            dtxt(randomPhrase(denied));
            btns("","...",0,7012345);
            dc.doPose("sad");
        }
        else
        if (diagnumber == 7012345)
        {
            dtxt(loc("demon_nope_04"));
            btns("",loc("demon_nope_01"), 0, 999);
            dc.doPose("sad");
        }
        else 
        if (diagnumber == 80)
        {
            dtxt(loc("demon_popuptitle_08"));
            // Offer path: 85 and 87 lead to the purchase check at 89, and every no goes to 32,
            // which ends at 999.
            btns(loc("demon_nope_05"),loc("demon_nope_06"),85,32);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 85)
        {
            csc.hideDemonCards();
            dtxt(loc("demon_request_05"));
            btns("","...",0,87);
            dc.doPose("idea");
        }
        else 
        if (diagnumber == 87)
        {
            csc.hideDemonCards();
            dtxt(loc("demon_popuptitle_09"));
            btns(loc("popup_answer_yes"),loc("popup_answer_no"),89,32);
            dc.doPose("asking");
        }
        else 
        if (diagnumber == 89)
        {
            // Needs at least 100 of csc.currency_turds. With 60, the line shows 60 between two
            // localized pieces and the only button goes to 32; with 100 or more, yes goes to 90.
            if (csc.currency_turds < 100)
            {
                dtxt(loc("demon_request_06") + csc.currency_turds + loc("demon_request_07"));
                btns("","...",0,32);
                dc.doPose("sad");
            }
            else
            {
                dtxt(loc("demon_popuptitle_10"));
                btns(loc("popup_answer_yes"),loc("popup_answer_no"),90,32);
                dc.doPose("asking");
            }
        }
        else 
        if (diagnumber == 90)
        {
            // Deducts the same 100 that state 89 checks, updates the shown totals, then returns to
            // hub 50 where checkDemonAsk is consulted again.
            csc.currency_turds -= 100;
            csc.setTootsAndTurds();
            csc.switchDemonAsk();
            dtxt(loc("demon_request_08"));
            btns("","...", 0, 50);
            dc.doPose("idea");
        }
        else 
        if (diagnumber == 200)
        {
            dtxt(randomPhrase(back_after_buying_sacks));
            btns("","...", 0, 50);
            dc.doPose("happy");
        }
        else 
        if (diagnumber == 300)
        {
            dtxt(loc("demon_finalrequest_01"));
            btns("","...",0,302);
            dc.doPose("asking");
        }
        else 
        if (diagnumber == 302)
        {
            dtxt(loc("demon_finalrequest_02"));
            btns("","...",0,304);
            dc.doPose("evil");
        }
        else 
        if (diagnumber == 304)
        {
            dtxt(loc("demon_popuptitle_11"));
            btns(loc("popup_answer_yes"),loc("popup_answer_no"),312,310);
            dc.doPose("idea");
        }
        else 
        if (diagnumber == 310)
        {
            dtxt(loc("demon_finalrequest_03"));
            btns("",loc("demon_nope_01"),0,999);
            dc.doPose("sad");
        }
        else 
        if (diagnumber == 312)
        {
            // checkDemonAskFinal decides whether the final request can go on. False explains and
            // leads to 310, which ends at 999.
            if (csc.checkDemonAskFinal() == true)
            {
                dtxt(loc("demon_popuptitle_12"));
                btns(loc("popup_answer_yes"),loc("popup_answer_no"),314,310);
                dc.doPose("asking");
            } 
            else
            if (csc.checkDemonAskFinal() == false)
            {
                dtxt(loc("demon_finalrequest_04"));
                btns("","...",0,310);
                dc.doPose("sad");
            }
        }
        else 
        if (diagnumber == 314)
        {
            // The check is repeated before the hand-over through 9999.
            if (csc.checkDemonAskFinal() == true)
            {
                dtxt(loc("demon_finalrequest_05"));
                btns("","...",0,9999);
                dc.doPose("evil");
            }
        }

        //end game persuasion

        if (diagnumber == 400)
        {
            // States 400, 402 and 404 each pick a random key; 404 ends with an OK button to 999.
            // State 402 is also the target of the last final-cards line.
            dtxt(randomPhrase(endgame_intro));
            btns("","...",0,402);
            dc.doPose("happy");
        }
        else 
        if (diagnumber == 402)
        {
            dtxt(randomPhrase(endgame_hintintro));
            btns("","...",0,404);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 404)
        {
            dtxt(randomPhrase(endgame_hint));
            btns("","OK",0,999);
            dc.doPose("idea");
        }


        //explanation
        
        if (diagnumber == 4561230)
        {
            // The chains 4561230 to 4561235 and 65432650 to 65432651 both return to hub 50 when
            // done.
            dtxt(loc("demon_explain_01"));
            btns("","...",0,4561231);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 4561231)
        {
            dtxt(loc("demon_explain_02"));
            btns("","...",0,4561232);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 4561232)
        {
            dtxt(loc("demon_explain_03"));
            btns("","...",0,4561233);
            dc.doPose("evil");
        }
        else 
        if (diagnumber == 4561233)
        {
            dtxt(loc("demon_explain_04"));
            btns("","...",0,4561234);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 4561234)
        {
            dtxt(loc("demon_explain_05"));
            btns("","...",0,4561235);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 4561235)
        {
            dtxt(loc("demon_explain_06"));
            btns("","OK",0,50);
            dc.doPose("idea");
        }

        if (diagnumber == 65432650)
        {
            dtxt(loc("demon_explain_07"));
            btns("","...",0,65432651);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 65432651)
        {
            dtxt(loc("demon_explain_08"));
            btns("","...",0,50);
            dc.doPose("thinkingatplayer");
        }

        //final cards lecture
        if (diagnumber == 98745661)
        {
            dtxt(loc("demon_final_01"));
            btns("","...",0,98745663);
            dc.doPose("thinking");
            // setGridSprites runs only on entering 98745661; the lecture then runs through
            // 98745667 into the end-game hint at 402.
            csc.setGridSprites();
        }
        else 
        if (diagnumber == 98745663)
        {
            dtxt(loc("demon_final_02"));
            btns("","...",0,98745665);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 98745665)
        {
            dtxt(loc("demon_final_03"));
            btns("","...",0,98745667);
            dc.doPose("evil");
        }
        else 
        if (diagnumber == 98745667)
        {
            dtxt(loc("demon_final_04"));
            btns("","...",0,402);
            dc.doPose("asking");
        }


        if (diagnumber == 7341852)
        {
            // Fourteen lines follow one another through their "..." targets, not in numeric order:
            // 7341856 leads to 7341897, then to 7341857, and 7341862 leads to 7341893, then to
            // 7341863.
            dtxt(loc("demon_postgame_01"));
            btns("","...",0,7341853);
            dc.doPose("idea");
        }
        else 
        if (diagnumber == 7341853)
        {
            dtxt(loc("demon_postgame_02"));
            btns("","...",0,7341854);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 7341854)
        {
            dtxt(loc("demon_postgame_03"));
            btns("","...",0,7341855);
            dc.doPose("happy");
        }
        else 
        if (diagnumber == 7341855)
        {
            dtxt(loc("demon_postgame_04"));
            btns("","...",0,7341856);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 7341856)
        {
            dtxt(loc("demon_postgame_05"));
            btns("","...",0,7341897);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 7341897)
        {
            dtxt(loc("demon_postgame_06"));
            btns("","...",0,7341857);
            dc.doPose("evil");
        }
        else 
        if (diagnumber == 7341857)
        {
            dtxt(loc("demon_postgame_07"));
            btns("","...",0,7341858);
            dc.doPose("happy");
        }
        else 
        if (diagnumber == 7341858)
        {
            dtxt(loc("demon_postgame_08"));
            btns("","...",0,7341859);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 7341859)
        {
            dtxt(loc("demon_postgame_09"));
            btns("","...",0,7341860);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 7341860)
        {
            dtxt(loc("demon_postgame_10"));
            btns("","...",0,7341861);
            dc.doPose("thinking");
        }
        else 
        if (diagnumber == 7341861)
        {
            dtxt(loc("demon_postgame_11"));
            btns("","...",0,7341862);
            dc.doPose("idea");
        }
        else 
        if (diagnumber == 7341862)
        {
            dtxt(loc("demon_postgame_12"));
            btns("","...",0,7341893);
            dc.doPose("happy");
        }
        else 
        if (diagnumber == 7341893)
        {
            dtxt(loc("demon_postgame_13"));
            btns("","...",0,7341863);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 7341863)
        {
            dtxt(loc("demon_postgame_14"));
            btns("","OK",0,999);
            dc.doPose("idea");
        }


        // postgame dialogue
        if (diagnumber == 11215)
        {
            // A random intro key, then a random body key, then 999.
            dtxt(randomPhrase(postgame_intro));
            btns("","...",0,11216);
            dc.doPose("thinkingatplayer");
        }
        else 
        if (diagnumber == 11216)
        {
            dtxt(randomPhrase(postgame_body));
            btns("","...",0,999);
            dc.doPose("happy");
        }

        // Runs after every branch, including 999 and numbers with no branch.
        if (doResetClickTimer)
        {
            resetClickTimer();
        }
    }

    string loc(string s)
    {
        // Every key shown goes through stringLocalizer; only the "..." and "OK" labels are
        // literal.
        return(stringLocalizer.getLocalizedText(s));
    }

    public void clickbtn1()
    {
        // The target is read before doDialogue overwrites btnyeschoice. hideBtns runs first so the
        // next state's btns call can re-enable only the buttons it needs.
        if (readytoclick == true)
        {
            hideBtns();
            readytoclick = false;
            resetClickTimer();
            // Button 1 plays sound 2 of csc.sfx_buttons; button 2 plays sound 1.
            csc.sfx_buttons[2].Play();
            doDialogue(btnyeschoice);
        }
    }

    public void clickbtn2()
    {
        if (readytoclick == true)
        {
            hideBtns();
            readytoclick = false;
            resetClickTimer();
            csc.sfx_buttons[1].Play();
            doDialogue(btnnochoice);
        }
    }

    private void resetClickTimer()
    {
        // Invoke calls by name, so renaming resetClick without changing this string would leave
        // the lock shut.
        Invoke("resetClick", 0.6f);
    }

    private void resetClick()
    {
        readytoclick = true;
    }

    private void dtxt(string dtext)
    {
        foreach (Coroutine c in demonDialogRoutines)
        {
            StopCoroutine(c);
        }
        demonDialogRoutines.Clear();
        txtbox.text = dtext;
        // The full line is set once and the canvas forced to rebuild, so cachedTextGenerator
        // reports the wrapped line count before the box is emptied for the reveal.
        Canvas.ForceUpdateCanvases();
        int numlines = txtbox.cachedTextGenerator.lines.Count;
        // Each wrapped line past the first raises the box by 21 units: one line sits at y 8, three
        // lines at 8 + 2*21 = 50.
        txtbox.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-30f, 8 + ((numlines-1)*21), 0);
        txtbox.text = "";
        fulld = "";
        int usebabbles = 1;
        // Chinese and Japanese get 0.1 babble per character, others 0.07, floored with a minimum
        // of 1. A 40-character English line gives 2, a 10-character one gives 0 raised to 1, and
        // 40 Chinese characters give 4.
        if (LocalizationSettings.SelectedLocale.Identifier.Code == "zh-Hans" || LocalizationSettings.SelectedLocale.Identifier.Code == "zh-Hant" || LocalizationSettings.SelectedLocale.Identifier.Code == "ja")
        {
            usebabbles = Mathf.FloorToInt(dtext.Length*0.1f);
        } 
        else
        {
            usebabbles = Mathf.FloorToInt(dtext.Length*0.07f);
        }
        if (usebabbles < 1)
        {
            usebabbles = 1;
        }
        demonbabble.doBabbles(usebabbles);
        string[] words = new string[0];
        if (LocalizationSettings.SelectedLocale.Identifier.Code == "zh-Hans" || LocalizationSettings.SelectedLocale.Identifier.Code == "zh-Hant" || LocalizationSettings.SelectedLocale.Identifier.Code == "ja")
        {
            // Split() with no arguments breaks on any whitespace; a line with none becomes one
            // word and appears whole.
            words = dtext.Split();
        } 
        else
        {
            words = dtext.Split(' ');
        }

        int delayTime = 0;

        // Buttons pop in ten steps after the words. With 5 words, showBtns waits (5+10)*0.03 =
        // 0.45 seconds, while the fifth word appears at 4*0.035 = 0.14 seconds.
        demonDialogRoutines.Add(StartCoroutine(showBtns(words.Length+10)));

        foreach (string word in words)
        {
            demonDialogRoutines.Add(StartCoroutine(addWord(word, delayTime)));
            delayTime ++;
        }
    }

    IEnumerator addWord(string word, int delayTime)
    {
        // All words start waiting together and are spaced 0.035 seconds apart by index, so the
        // append order follows the delays.
        float waitamt = delayTime*0.035f;
        yield return new WaitForSeconds(waitamt);
        fulld = fulld + word + " ";
        txtbox.text = fulld;
    }

    void hideBtns()
    {
        // Running scale tweens are cancelled so a pop-in from the previous line cannot grow a
        // button after it is hidden.
        LeanTween.cancel(btn1obj);
        LeanTween.cancel(btn2obj);
        btn1obj.gameObject.SetActive(false);
        btn2obj.gameObject.SetActive(false);
        btn1obj.transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
        btn2obj.transform.localScale = new Vector3(0.0001f, 0.0001f, 1);
    }

    IEnumerator showBtns(int delayTime)
    {
        float waitamt = delayTime*0.03f;
        yield return new WaitForSeconds(waitamt);
        // Grows both buttons from the near-zero scale set by btns, the second 0.05 seconds later;
        // inactive buttons are scaled too but stay hidden.
        LeanTween.scale(btn1obj, new Vector3(1,1,1),0.2f).setEaseOutBack();
        LeanTween.scale(btn2obj, new Vector3(1,1,1),0.2f).setDelay(0.05f).setEaseOutBack();
    }

    void btns(string btn1, string btn2, int choice1, int choice2)
    {
        btntext1.text = btn1;
        btntext2.text = btn2;
        btnyeschoice = choice1;
        btnnochoice = choice2;
        // An empty label hides a button; its target number is still stored but cannot be clicked.
        if (btn1 == "")
        {
            btn1obj.SetActive(false);
        }
        else
        {
            btn1obj.SetActive(true);
        }
        if (btn2 == "")
        {
            btn2obj.SetActive(false);
        }
        else
        {
            btn2obj.SetActive(true);
        }
        // Active buttons stay invisible at this scale until showBtns runs.
        btn1obj.transform.localScale = new Vector3(0.00001f, 0.00001f, 1);
        btn2obj.transform.localScale = new Vector3(0.00001f, 0.00001f, 1);
    }

}
