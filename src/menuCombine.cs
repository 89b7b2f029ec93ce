/*
 * Drives a Unity lobby menu for six draw games (sorat, horse, a2b2, wheel, twelve, dice). It shows
 * the logged-in id and balance, picks which game scene to open, and counts down to the next draw
 * from server times. Every game-server call reads the shared static loginID.urlFour, so driver
 * coroutines set that address, start one request coroutine, then poll a shared flag (scanDone,
 * taskdone or lastDone) until it reports back. This keeps the six requests strictly one at a time
 * and in the same game order. In the local-ticket flow, ticketAll reserves one ticket number per
 * game and stores them in PlayerPrefs under a slip counter. startLocalTicket then posts each
 * game's bet, writes a PDF slip with iTextSharp and sends it to the operating system's print verb.
 * Later, scanAll looks up each ticket of a stored slip, and clam claims the ones that won.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

/// <summary>
/// Menu controller; every public array and reference is assigned in the Inspector. The per-game
/// arrays (scanEmote, scanTextIm, scanTextAc, winScans, ticketNumbers) are indexed 0 to 5 in server
/// game order, so each needs at least six entries.
/// </summary>
public class menuCombine : MonoBehaviour
{
    /// <summary>
    /// Build index that playButton loads; Start sets it to 2, and the scene selector methods set it
    /// to a value from 2 to 7.
    /// </summary>
    private int sceneLoad;

    public Button playBut;
    public Button okButton;
    public Button lpPlaybutton;
    public Button scanButton;

    public Toggle lptog;

    /// <summary>
    /// Counts successful ticket-detail responses since localScanButton last reset it.
    /// </summary>
    int totalResults = 0;

    /// <summary>
    /// Full path of the slip PDF; startLocalTicket sets it and PrintFiles prints and then deletes
    /// the file.
    /// </summary>
    public string path;
    public Image prevIm;

    public Image resultIm;

    /// <summary>
    /// Status icon per game slot on the scan panel, indexed in server game order.
    /// </summary>
    public Image[] scanEmote;
    /// <summary>
    /// Status caption image per game slot on the scan panel, in the same order as scanEmote.
    /// </summary>
    public Image[] scanTextIm;

    /// <summary>
    /// Ticket number of each game slot whose scan came back as a win. claimPointsFunc only claims
    /// entries longer than two characters, so the single-space reset value means nothing to claim.
    /// </summary>
    public string[] winScans;
    /// <summary>
    /// One reserved ticket number per game, written by ticketInfAPI at the game's index and posted
    /// with that game's bet by sendInfoAPI.
    /// </summary>
    public string[] ticketNumbers;

    /// <summary>
    /// Preview sprites shown in prevIm; the scene selector methods use indexes 0 to 5.
    /// </summary>
    public Sprite[] previews;

    /// <summary>
    /// Bet quantity entered by the player; one unit costs 60 points, 10 for each of the six games.
    /// </summary>
    public TMP_InputField qty;
    /// <summary>
    /// Slip number typed for a scan; it is used directly as the PlayerPrefs key written by
    /// ticketInfAPI.
    /// </summary>
    public TMP_InputField scanNum;

    /// <summary>
    /// Found by name in Start; exitFunc clears its last-result strings.
    /// </summary>
    allval allVal;

    public TextMeshProUGUI id;
    public TextMeshProUGUI balance;

    public TextMeshProUGUI totalmult;
    [SerializeField]
    public TextMeshProUGUI totalWIntxt;



    /// <summary>
    /// Color built from the given channel values; it is not read in the methods below.
    /// </summary>
    Color color = new Color(255f, 255f, 255f, 1f);

    /// <summary>
    /// Label for each horse number 0 to 9, printed on the slip next to that number's quantity.
    /// </summary>
    public string[] horseNames;
    /// <summary>
    /// Label for each A2B2 number, printed on the slip next to that number's quantity.
    /// </summary>
    public string[] aTwoNames;

    /// <summary>
    /// Parallel to imageRef; lpToggle swaps each image between highlightIm[i] and normalIm[i], so
    /// both arrays must be at least as long as imageRef.
    /// </summary>
    public Sprite[] highlightIm;
    public Sprite[] normalIm;

    /// <summary>
    /// Quantity per number for the game being built in startLocalTicket, in steps of 10. It needs
    /// at least 10 entries, because several loops read indexes 0 to 9 regardless of its length.
    /// </summary>
    public int[] points;

    /// <summary>
    /// Dice column chosen at random (0, 1 or 2) for the local ticket; it decides both the posted
    /// qty list and the printed column.
    /// </summary>
    public int betRange;

    /// <summary>
    /// Sum of WINAMOUNT over the winning games of the current scan, shown in totalWIntxt.
    /// </summary>
    float totalWin;

    /// <summary>
    /// Comma-terminated list of number indexes posted as "number" and "numbers1", for example
    /// "0,1,2,...,9,".
    /// </summary>
    public string info;
    /// <summary>
    /// Comma-terminated list with "1," for every number listed in info, posted as "point" and
    /// "setnames".
    /// </summary>
    public string info3;
    /// <summary>
    /// Comma-terminated quantities aligned with info, posted as "qty"; for example
    /// "0,0,20,20,10,0,0,0,0,0,".
    /// </summary>
    public string info2;

    /// <summary>
    /// Ticket numbers gathered so far for the current slip, each followed by a comma, in server
    /// game order.
    /// </summary>
    public string localTic;



    /// <summary>
    /// Set by sendInfoAPI when the server accepts a bet; startLocalTicket polls it before printing
    /// that game's section.
    /// </summary>
    bool taskdone;
    /// <summary>
    /// Completion flag shared by scanAPI, ticketInfAPI and claimPointsApi. Only one of their driver
    /// loops may run at a time, or they would release each other early.
    /// </summary>
    bool scanDone;
    bool youWin;
    /// <summary>
    /// Completion flag for lastfiveAPI, polled by getLastApiAll.
    /// </summary>
    bool lastDone;

    /// <summary>
    /// Quantity parsed from qty when the local ticket starts; each game gets moneyInput times 10
    /// points.
    /// </summary>
    int moneyInput;

    /// <summary>
    /// Overlay that blocks input while a local ticket is being built and printed.
    /// </summary>
    [SerializeField]
    public GameObject touchDisable;
    /// <summary>
    /// Overlay that blocks the local-ticket area; Update raises it in the last 20 seconds before a
    /// draw and lpToggle or getLastApiAll lowers it.
    /// </summary>
    [SerializeField]
    public GameObject lpTouchDisable;

    /// <summary>
    /// Result panel shown when a scan response arrives and hidden after a claim finishes.
    /// </summary>
    public GameObject anim;

    public Image[] imageRef;

    /// <summary>
    /// Result sprites per game, indexed by the number the server returns as a result or win.
    /// </summary>
    public Sprite[] soratRef;
    public Sprite[] horseRef;
    public Sprite[] ATwoRef;
    public Sprite[] WheelRef;
    public Sprite[] TwelveRef;
    public Sprite[] diceRef;

    /// <summary>
    /// Last-result image per game, filled by lastfiveAPI from the matching sprite array.
    /// </summary>
    public Image sor;
    public Image hor;
    public Image atw;
    public Image whee;
    public Image twel;
    public Image die;

    public Image winImage;
    public Image textIm;

    /// <summary>
    /// Status icons chosen in scanAPI from the first word of the ticket narration.
    /// </summary>
    public Sprite invalid;
    public Sprite counter;
    public Sprite lost;
    public Sprite deleted;
    public Sprite winIm;
    public Sprite notDeclared;
    public Sprite alreadyClaimed;

    /// <summary>
    /// Status caption sprites paired with the icons above in scanAPI.
    /// </summary>
    public Sprite losetext;
    public Sprite invalidtext;
    public Sprite lostText;
    public Sprite winImtext;
    public Sprite notDecText;
    public Sprite alreadyText;
    public Sprite deleteText;

    public TextMeshProUGUI[] texts;
    /// <summary>
    /// Per-game text on the scan panel: the narration detail for already claimed tickets, or the
    /// win points.
    /// </summary>
    public TextMeshProUGUI[] scanTextAc;
    /// <summary>
    /// Ticket number of the most recent successful scan response.
    /// </summary>
    string claimTicket;

    /// <summary>
    /// Local slip counter as text. It is the PlayerPrefs key under which the slip's ticket numbers
    /// are saved, and it is printed and encoded in the slip barcode.
    /// </summary>
    public string tickNumStr;
    public string datetime3;
    /// <summary>
    /// Draw id from the last lastfiveAPI response, posted as "drawid" with each bet.
    /// </summary>
    public string currentdrawid;
    int imageNum;

    /// <summary>
    /// Field names in these classes must match the JSON keys exactly, because JsonUtility maps by
    /// field name. JsonUtility also needs an object at the top level, which is why each response
    /// array is wrapped in a class.
    /// </summary>
    [Serializable]
    public class scanclass
    {
        /// <summary>
        /// NARRATION holds a status phrase and a detail separated by a comma, for example "YOU
        /// WIN,3".
        /// </summary>
        public float WINAMOUNT;
        public string STATUS;
        public string NARRATION;
    }

    [Serializable]
    public class scanObj
    {
        public scanclass[] Get_TICKETDETAILS_Result;
    }

    /// <summary>
    /// Response of the ticket-number reservation call; only the first element's Ticket_Number is
    /// read.
    /// </summary>
    [Serializable]
    public class ticketNum
    {
        public string Ticket_Number;
    }

    [Serializable]
    public class ticketNumarray
    {
        public ticketNum[] SaveTicket_Generatenew2_result;
    }



    /// <summary>
    /// Response of the claim call; only BALANCE_POINTS is read, and it replaces the shown balance.
    /// </summary>
    [Serializable]
    public class claimPoints
    {
        public string Status;
        public float BALANCE_POINTS;
    }

    [Serializable]
    public class claimpointsArray
    {
        public claimPoints[] Get_ClaimDetails_Result;
    }

    /// <summary>
    /// Response of the balance call; the first element's BALANCE_POINTS becomes the shown balance.
    /// </summary>
    [Serializable]
    public class balanceclass
    {
        public float BALANCE_POINTS;
    }

    [Serializable]
    public class balanceclassArray
    {
        public balanceclass[] api_result;
    }

    /// <summary>
    /// Response of the bet call; a Status of exactly "False" means rejected, and Balance replaces
    /// the shown balance in either case.
    /// </summary>
    [Serializable]
    public class resultInfo
    {
        public float Balance;
        public string Status;
    }

    [Serializable]
    public class resultsInfo
    {
        public resultInfo[] api_result;
    }

    /// <summary>
    /// One record of the last-result calls. RESULT is parsed as an int sprite index, and ServerTime
    /// and CURRENTDRAWTIME are parsed with DateTime.Parse to set the countdown.
    /// </summary>
    [Serializable]
    public class lastfive
    {
        public string ID;
        public string last12records;
        public string RESULT;

        public string drawtime;
        public string drawtime1;

        public float winner;
        public string ServerTime;

        public int ticketcount;

        public string DrawID;
        public string CURRENTDRAWID;
        public string CURRENTDRAWTIME;
    }
    [Serializable]
    public class lastfiveObj
    {
        public lastfive[] api_result;
    }

    /// <summary>
    /// Response of the status service, listing an on/off flag per game name.
    /// </summary>
    [Serializable]
    public class statusBool
    {
        public gamesA[] games;
    }
    [Serializable]
    public class gamesA
    {
        public bool gameStatus;
        public string gameName;
    }

    public TextMeshProUGUI scanText;

    

    /// <summary>
    /// Local-ticket mode state, flipped by lpToggle.
    /// </summary>
    bool lp = false;

    [SerializeField]
    public TextMeshProUGUI nextDrawTime;

    [SerializeField]
    public TextMeshProUGUI timetext;

    [SerializeField]
    public TextMeshProUGUI printingTicket;

    [SerializeField]
    public GameObject ticketInfoText;

    int k=0;

    /// <summary>
    /// Seconds left until the next draw. Update counts it down, and lastfiveAPIm and lastfiveAPI
    /// replace it with the server's draw time minus server time.
    /// </summary>
    public double timer = 60;

    public DateTime nextDrawDate;
    public DateTime serverTime;
    // Start is called before the first frame update
    void Start()
    {
        
        // Sorat (scene 2, preview 0) is the default choice until another selector is pressed.
        sceneLoad = 2;


        id.text = loginID.logedId;
        balance.text = buttonLogic.mainMoney.ToString();

        prevIm.sprite = previews[0];

        // GameObject.Find returns null when no object is named "allVal", so such an object with an
        // allval component must be in the scene.
        allVal = GameObject.Find("allVal").GetComponent<allval>();

        // The three requests start together and are not chained. balanceAPI and lastfiveAPIm use
        // whichever game address loginID.urlFour holds at this moment.
        StartCoroutine(statusAPI());
        StartCoroutine(balanceAPI());
        StartCoroutine(lastfiveAPIm());

    }
    void Update()
    {
        // TimeSpan.Minutes is only the minutes part (0 to 59), so any whole hours in timer do not
        // appear in the display.
        timer -= Time.deltaTime;
        TimeSpan time = TimeSpan.FromSeconds(timer);

        // Pads to mm:ss by hand. For example, timer 125.4 gives 2 minutes 5 seconds: the else
        // branch gives "02:5" and the seconds check turns it into "02:05". A timer of 615 gives
        // "10:15" from the first branch.
        if (time.Minutes > 9)
        {
            timetext.text = time.Minutes.ToString() + ":" + time.Seconds.ToString();
            if(time.Seconds < 10)
            {
                timetext.text = time.Minutes.ToString() + ":0" + time.Seconds.ToString();
            }
        }
        else
        {
            timetext.text = "0" + time.Minutes.ToString() + ":" + time.Seconds.ToString();
            if (time.Seconds < 10)
            {
                timetext.text = "0" + time.Minutes.ToString() + ":0" + time.Seconds.ToString();
            }
        }

        // Runs every frame under 20 seconds: it drops UI focus, clears the quantity and blocks the
        // local-ticket area, so no bet is entered this close to the draw.
        if (timer < 20)
        {
            EventSystem.current.SetSelectedGameObject(null);
            qty.text = "";
            lpTouchDisable.SetActive(true); 
        }
        // 60 is only a holding value; lastfiveAPIm overwrites timer from server times when its
        // response arrives.
        if (timer < 0)
        {
            StartCoroutine(balanceAPI());
            StartCoroutine(lastfiveAPIm());
            timer = 60;
        }
    }
    /// <summary>
    /// Bound to the local-ticket toggle. Turning it on locks the toggle and the play, local-play
    /// and scan buttons, highlights the number images and starts ticketAll, which unlocks those
    /// controls once all six ticket numbers are reserved.
    /// </summary>
    public void lpToggle()
    {
        lp = !lp;
        if (lp)
        {
            playBut.interactable = false;
            lpTouchDisable.SetActive(false);
            for (int i = 0; i < imageRef.Length; i++)
            {
                imageRef[i].sprite = highlightIm[i];
            }
            lptog.interactable = false;
            lpPlaybutton.interactable = false;
            scanButton.interactable = false;
            StartCoroutine(ticketAll());
        }
        else
        {
            playBut.interactable = true;
            lpTouchDisable.SetActive(true);
            for (int i = 0; i < imageRef.Length; i++)
            {
                imageRef[i].sprite = normalIm[i];
            }
        }
    }


    public void playButton()
    {
        SceneManager.LoadScene(sceneLoad);
    }

    /// <summary>
    /// The selectors pair a build index with a preview sprite: sorat 2/0, dice 3/1, ab 4/2, wheel
    /// 5/3, twelve 6/4, horse 7/5. This order differs from the server game order used by the scan
    /// and ticket loops.
    /// </summary>
    public void soratScene()
    {
        sceneLoad = 2;
        prevIm.sprite = previews[0];
    }

    public void reportButton()
    {
        SceneManager.LoadScene(8);
    }
    //qty text change
    public void textValChange()
    {
        int quantity;
        int.TryParse(qty.text, out quantity);

        totalmult.text = (quantity * 60).ToString();
    }

    public void diceScene()
    {
        sceneLoad = 3;
        prevIm.sprite = previews[1];
    }

    public void abScene()
    {
        sceneLoad = 4;
        prevIm.sprite = previews[2];
    }

    public void wheelScene()
    {
        sceneLoad = 5;
        prevIm.sprite = previews[3];
    }

    public void tweleveScene()
    {
        sceneLoad = 6;
        prevIm.sprite = previews[4];
    }

    public void HorseScene()
    {
        sceneLoad = 7;
        prevIm.sprite = previews[5];
    }


    //exit from game to main menu
    public void exitFunc()
    {
        allVal.laastHorse = "";
        allVal.lasta2b2 = "";
        allVal.lastdice = "";
        allVal.lastsorat = "";
        allVal.lasttwelveNums = "";
        allVal.lastwheel = "";
        SceneManager.LoadScene(0);
    }


    /// <summary>
    /// Resets totalWin before claiming; totalWIntxt keeps its old text until the next scan updates
    /// it.
    /// </summary>
    public void clam()
    {
        totalWin = 0;

        StartCoroutine(claimPointsFunc());
    }

    
    /// <summary>
    /// Claims each winning slot one after another, waiting on scanDone for each. claimPointsApi
    /// sets scanDone on failure too, so one bad claim does not stall the loop. Resetting every slot
    /// to a single space afterwards means a second press sends no claims.
    /// </summary>
    IEnumerator claimPointsFunc()
    {
        for (int i = 0; i < winScans.Length; i++)
        {
            Debug.Log("Ran");
            scanDone = false;
            if (winScans[i].Length > 2)
            {
                StartCoroutine(claimPointsApi(winScans[i],i));

                while (!scanDone)
                {
                    yield return null;
                }
            }
        }
        for (int i = 0; i < winScans.Length; i++)
        {
            winScans[i] = " ";
        }
        anim.SetActive(false);
    }

    //local ticket

    public void localTicketIndi()
    {
        StartCoroutine(ticketAll());
    }

    /// <summary>
    /// Starts a local ticket only when the quantity is non-zero and quantity times 60 fits in the
    /// balance. For example, a balance of 250 allows at most 4 units (240 points). Text that does
    /// not parse counts as 0 and is rejected.
    /// </summary>
    public void ticketLocalButton()
    {
        int quantity;
        int.TryParse(qty.text, out quantity);

        if (quantity <= buttonLogic.mainMoney / 60 && quantity!=0)
        {
            // localTic is cleared here, but ticketAll clears it again before reserving numbers.
            localTic = "";
            touchDisable.SetActive(true);

            StartCoroutine(startLocalTicket());
        }
    }

    /// <summary>
    /// Runs only if the typed slip number exists as a PlayerPrefs key. It then clears the six
    /// result slots, the win list and the totals, so the panel shows only this slip's results.
    /// </summary>
    public void localScanButton()
    {
        if (PlayerPrefs.HasKey(scanNum.text))
        {
            for(int i = 0; i < 6; i++)
            {
                scanTextAc[i].text = "";
                scanEmote[i].sprite = null;
                scanTextIm[i].sprite = null;
                winScans[i] = " ";
            }

            totalResults = 0;
            totalWin = 0;

            StartCoroutine(scanAll());
        }
    }

    public void lastApi()
    {
        StartCoroutine(getLastApiAll());
    }
    /// <summary>
    /// Loads the slip's saved list. A list of six numbers ending with a comma splits into seven
    /// parts with an empty last one, and only parts 0 to 5 are used. The part order must match the
    /// game order ticketInfAPI saved them in.
    /// </summary>
    IEnumerator scanAll()
    {
        Debug.Log(PlayerPrefs.GetString(scanNum.text));
        string[] Values = PlayerPrefs.GetString(scanNum.text).Split(',');

        for (int j = 0; j < 6; j++)
        {
            switch (j)
            {
                // scanDone is cleared after StartCoroutine, which is safe because the started
                // coroutine runs only up to its web-request yield before control returns.
                // loginID.urlFour must be set first, because scanAPI reads it when it builds its
                // request.
                case 0:
                    loginID.urlFour = "http://sorat.play-server.example/Home/";
                    StartCoroutine(scanAPI(Values[j], j));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
                case 1:
                    loginID.urlFour = "http://horse.play-server.example/Home/";
                    StartCoroutine(scanAPI(Values[j], j));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
                case 2:
                    loginID.urlFour = "http://a2b2.play-server.example/Home/";
                    StartCoroutine(scanAPI(Values[j], j));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
                case 3:
                    loginID.urlFour = "http://wheel.play-server.example/Home/";
                    StartCoroutine(scanAPI(Values[j], j));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
                case 4:
                    loginID.urlFour = "http://twelve.play-server.example/Home/";
                    StartCoroutine(scanAPI(Values[j], j));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
                case 5:
                    loginID.urlFour = "http://dice.play-server.example/Home/";
                    StartCoroutine(scanAPI(Values[j], j));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
            }
        }
        scanNum.text = "";
    }

   
    /// <summary>
    /// Fetches one ticket's details from the game server currently in loginID.urlFour and fills
    /// slot i of the scan panel. It then updates the win total and sets scanDone, which scanAll
    /// waits on. A failed request loads scene 9, but the code after the if/else still runs, so
    /// scanDone is set either way.
    /// </summary>
    IEnumerator scanAPI(string ticketNum,int i)
    {
        using UnityWebRequest www = UnityWebRequest.Get(loginID.urlFour+"Get_TICKETDETAILS?username="+loginID.logedId+"&TICKETNUMBER="+ticketNum);

        Debug.Log(loginID.urlFour + "Get_TICKETDETAILS?username=" + loginID.logedId + "&TICKETNUMBER=" + ticketNum);

        yield return www.SendWebRequest();
        Debug.Log(www.downloadHandler.text);

        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
            SceneManager.LoadScene(9);
        }
        else
        {
            scanObj scanRes = JsonUtility.FromJson<scanObj>(www.downloadHandler.text);
            totalResults++;
                claimTicket = ticketNum;
            okButton.interactable = true;
            // Only the first result element is read; the narration's first part picks the branch
            // and the second part carries the detail.
            string[] narrationText = scanRes.Get_TICKETDETAILS_Result[0].NARRATION.Split(',');
            
            anim.SetActive(true);


            // A first part that matches none of the phrases below leaves the slot as
            // localScanButton cleared it.
            if (narrationText[0] == "ALREADY CLAIMED")
            {
                scanEmote[i].sprite = alreadyClaimed;
                Debug.Log(scanRes.Get_TICKETDETAILS_Result[0].NARRATION);
                scanTextIm[i].sprite = alreadyText;
                ticketInfoText.SetActive(true);
                scanTextAc[i].text = narrationText[1];

            }
            else if(narrationText[0] == "YOU WIN")
            {

                // The second part is the winning number, used as an index into that game's sprite
                // array. For example, "YOU WIN,3" on slot 1 shows horseRef[3].
                switch (i)
                {
                    case 0:
                        scanEmote[i].sprite = soratRef[int.Parse(narrationText[1])];
                        break;
                    case 1:
                        scanEmote[i].sprite = horseRef[int.Parse(narrationText[1])];
                        break;
                    case 2:
                        scanEmote[i].sprite = ATwoRef[int.Parse(narrationText[1])];
                        break;
                    case 3:
                        scanEmote[i].sprite = WheelRef[int.Parse(narrationText[1])];
                        break;
                    case 4:
                        scanEmote[i].sprite = TwelveRef[int.Parse(narrationText[1])];
                        break;
                    case 5:
                        Debug.Log(i);
                        scanEmote[i].sprite = diceRef[int.Parse(narrationText[1])];
                        break;
                }
                // Recording the ticket here is what lets claimPointsFunc claim it later.
                winScans[i] = ticketNum;
                totalWin += scanRes.Get_TICKETDETAILS_Result[0].WINAMOUNT;
                youWin = true;
                Debug.Log(i);
                scanTextIm[i].sprite = winImtext;
                ticketInfoText.SetActive(true);
                scanTextAc[i].text = "Win Points : " + scanRes.Get_TICKETDETAILS_Result[0].WINAMOUNT.ToString("f0");

            }

            else if (narrationText[0] == "YOU LOSE")
            {
                scanTextIm[i].sprite = lostText;
                scanEmote[i].sprite = lost;
                Debug.Log(scanRes.Get_TICKETDETAILS_Result[0].NARRATION);
                ticketInfoText.SetActive(false);
            }
            else if (narrationText[0] == "DELETED")
            {
                scanTextIm[i].sprite = deleteText;
                scanEmote[i].sprite = deleted;
                ticketInfoText.SetActive(false);
                Debug.Log(scanRes.Get_TICKETDETAILS_Result[0].NARRATION);
            }
            else if (narrationText[0] == "INVALID TICKET")
            {
                scanEmote[i].sprite = invalid;
                scanTextIm[i].sprite = invalidtext;
                ticketInfoText.SetActive(false);
                Debug.Log(scanRes.Get_TICKETDETAILS_Result[0].NARRATION);
            }
            else if (narrationText[0] == "RESULT NOT DECLARED")
            {
                scanTextIm[i].sprite = notDecText;
                scanEmote[i].sprite = notDeclared;
                ticketInfoText.SetActive(false);
                Debug.Log(scanRes.Get_TICKETDETAILS_Result[0].NARRATION);
            }
            else if (narrationText[0] == "INVALID COUNTER")
            {
                scanTextIm[i].sprite = invalidtext;
                scanEmote[i].sprite = counter;
                ticketInfoText.SetActive(false);
                Debug.Log(scanRes.Get_TICKETDETAILS_Result[0].NARRATION);
            }

        }
        // Refreshed after every response, so the total grows as each game's result comes in.
        totalWIntxt.text = totalWin.ToString();
        scanDone = true;
    }

    /// <summary>
    /// Builds and prints the local slip. For each game in server order it spreads the quantity over
    /// numbers, posts the bet and waits for acceptance, then appends that game's section to the
    /// PDF. The dice section closes the document, so all six games must complete for the file to be
    /// finished. If a bet is rejected, taskdone stays false and the later sections are never
    /// written.
    /// </summary>
    IEnumerator startLocalTicket()
    {
        int count = 0;
        // int.Parse is safe only because ticketLocalButton already checked this text with
        // TryParse.
        moneyInput = int.Parse(qty.text);

        // The slip is written next to the game's data folder and any earlier slip there is removed
        // first.
        path = Application.dataPath + "/printlp.pdf";

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        iTextSharp.text.Font font = FontFactory.GetFont("Arial", 8, iTextSharp.text.Font.BOLD, BaseColor.Black);
        iTextSharp.text.Font largeFont = FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD, BaseColor.Black);



        // OpenOrCreate with Write access; the earlier delete keeps a shorter new file from leaving
        // old bytes at the end.
        using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
        {

            // A4 page with 10-point margins on the left, right and top and none at the bottom.
            iTextSharp.text.Document doc = new iTextSharp.text.Document(PageSize.A4, 10f, 10f, 10f, 0f);

            PdfWriter writer = PdfWriter.GetInstance(doc, fs);

            doc.Open();
            doc.NewPage();
            
            for (int j = 0; j < 6; j++)
            {
                info = "";
                info2 = "";
                info3 = "";
                // Random.Range with ints excludes the upper bound, so the start is 0 to 6 and the
                // three chosen numbers stay within indexes 0 to 8.
                int rangeStart = UnityEngine.Random.Range(0, 7);
                int rangeEnd = rangeStart + 3;

                // Clears quantities left over from the previous game.
                for(int i = 0; i < points.Length; i++)
                {
                    points[i] = 0;
                }

                // Deals one unit of 10 points at a time round-robin over the three chosen numbers
                // until moneyInput units are used. For example, moneyInput 5 and start 2 give
                // points[2]=20, points[3]=20, points[4]=10, for a total of 50, which is 5 × 10.
                while (count < moneyInput)
                {
                    Debug.Log(count);
                        for (int i = rangeStart; i < rangeEnd; i++) {
                        if (count < moneyInput)
                        {
                            points[i] += 10;
                            count++;
                        }
                    }

                }

                switch (j)
                {
                    case 0:
                        // Lists every entry of points, including zeros, so the server receives a
                        // quantity for each number.
                        for (int i = 0; i < points.Length; i++)
                        {
     
                                info += i.ToString() + ",";
                                info2 += points[i].ToString() + ",";
                                info3 += "1,";

                        }

                        loginID.urlFour = "http://sorat.play-server.example/Home/";
                        // Each game posts with its own reserved ticket number from ticketNumbers.
                        StartCoroutine(sendInfoAPI(ticketNumbers[j]));
                        taskdone = false;

                        while (!taskdone)
                        {
                            yield return null;
                        }

                        // Only the sorat section writes the slip header (user, draw time and date,
                        // slip number, time of purchase); the later games append to it.
                        Paragraph title = new Paragraph(string.Format("                                                                                 " + loginID.logedId), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                       ---------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;

                        title = new Paragraph(string.Format("                                                                                    ID : " +loginID.logedId), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                                    Draw Time :" + nextDrawTime.text + "    Date: " + DateTime.Today.ToString("D")), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                                    Ticket Number  : " + tickNumStr), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                                    DOP    :   " + DateTime.Now.ToString()), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);




                        title = new Paragraph(string.Format("                                                                                   ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                        Game  :      Sorat"), largeFont);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                            ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                                        Name                                Qty"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                             ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        // Only numbers that received points are printed, each as a picture loaded
                        // by index from Sprites/Print_sprites under Application.dataPath. That
                        // file must exist there at run time.
                        for (int i = 0; i < points.Length; i++)
                        {
                            if (points[i] > 0)
                            {
                                title = new Paragraph(string.Format("                             "), font);
                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                                doc.Add(title);

                                iTextSharp.text.Image printImage = iTextSharp.text.Image.GetInstance(Application.dataPath + "/Sprites/Print_sprites/" + i.ToString() + ".png");
                                printImage.ScaleToFit(70f, 70f);

                                title = new Paragraph();
                                title.Add(new Phrase("                                                           "));
                                title.Add(new Chunk(printImage, 0, 0));
                                title.Add(new Phrase("           " + points[i].ToString(), largeFont));
                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;

                                doc.Add(title);
                                title = new Paragraph(string.Format("                                                                          -----------------------------------------------------------"), font);
                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                                doc.Add(title);

                            }
                        }

                        // count is shared across games; resetting it lets the next game's deal
                        // loop run again.
                        count = 0;

                        break;
                    case 1:
                        // Cases 1 to 3 list exactly ten numbers, whatever the length of points.
                        for (int i = 0; i < 10; i++)
                        {

                                info += i.ToString() + ",";
                            info2 += points[i].ToString() + ",";
                            info3 += "1,";

                        }
                        
                        loginID.urlFour = "http://horse.play-server.example/Home/";
                        StartCoroutine(sendInfoAPI(ticketNumbers[j]));
                        taskdone = false;

                        while (!taskdone)
                        {
                            yield return null;
                        }
                        title = new Paragraph(string.Format("                                    "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                         Game  :      Horse Game"), largeFont);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                                ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                                               Name                     Qty"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                                ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        for (int i = 0; i < points.Length; i++)
                        {
                            if (points[i] > 0)
                            {

                                title = new Paragraph();
                                title.Add(new Phrase("                                                       "));
                                // Each horse name gets its own padding so the quantities line up
                                // under the Qty header; only numbers 0 to 9 add a line.
                                switch (i)
                                {
                                    case 0:
                                        title.Add(new Phrase("             " + horseNames[i] + "                  " + points[i].ToString(), font));
                                        break;
                                    case 1:
                                        title.Add(new Phrase("             " + horseNames[i] + "                  " + points[i].ToString(), font));
                                        break;
                                    case 2:
                                        title.Add(new Phrase("             " + horseNames[i] + "                     " + points[i].ToString(), font));
                                        break;
                                    case 3:
                                        title.Add(new Phrase("             " + horseNames[i] + "                  " + points[i].ToString(), font));
                                        break;
                                    case 4:
                                        title.Add(new Phrase("             " + horseNames[i] + "              " + points[i].ToString(), font));
                                        break;
                                    case 5:
                                        title.Add(new Phrase("             " + horseNames[i] + "                " + points[i].ToString(), font));
                                        break;
                                    case 6:
                                        title.Add(new Phrase("             " + horseNames[i] + "        " + points[i].ToString(), font));
                                        break;
                                    case 7:
                                        title.Add(new Phrase("             " + horseNames[i] + "                      " + points[i].ToString(), font));
                                        break;
                                    case 8:
                                        title.Add(new Phrase("             " + horseNames[i] + "                   " + points[i].ToString(), font));
                                        break;
                                    case 9:
                                        title.Add(new Phrase("             " + horseNames[i] + "                     " + points[i].ToString(), font));
                                        break;
                                }

                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;

                                doc.Add(title);
                                
                            }
                        }
                        count = 0;

                        break;

                    case 2:
                        for (int i = 0; i < 10; i++)
                        {

                                info += i.ToString() + ",";
                            info2 += points[i].ToString() + ",";
                            info3 += "1,";

                        }

                        loginID.urlFour = "http://a2b2.play-server.example/Home/";
                        StartCoroutine(sendInfoAPI(ticketNumbers[j]));
                        taskdone = false;

                        while (!taskdone)
                        {
                            yield return null;
                        }

                        title = new Paragraph(string.Format("                                    "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                          Game  :       A2B2"), largeFont);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                              ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                                                       Num      Qty"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                               ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        for (int i = 0; i < points.Length; i++)
                        {
                            if (points[i] > 0)
                            {
                                title = new Paragraph();
                                title.Add(new Phrase("                                                       "));

                                // Prints the A2B2 label for the number instead of the index.
                                title.Add(new Phrase("                   " + aTwoNames[i] + "             " + points[i].ToString(), font));

                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;

                                doc.Add(title);

                                title = new Paragraph(string.Format("                                                                                     -----------------------------------------------------------"), font);
                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                                doc.Add(title);
                            }
                        }
                        count = 0;

                        break;
                    case 3:
                        for (int i = 0; i < 10; i++)
                        {

                                info += i.ToString() + ",";
                            info2 += points[i].ToString() + ",";
                            info3 += "1,";

                        }


                        loginID.urlFour = "http://wheel.play-server.example/Home/";
                        StartCoroutine(sendInfoAPI(ticketNumbers[j]));
                        taskdone = false;

                        while (!taskdone)
                        {
                            yield return null;
                        }
                        title = new Paragraph(string.Format("                                    "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                          Game  :      Wheel Game"), largeFont);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                              ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                                                       Num      Qty"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                               ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        for (int i = 0; i < points.Length; i++)
                        {
                            if (points[i] > 0)
                            {
                                title = new Paragraph();
                                title.Add(new Phrase("                                                       "));

                                // Wheel numbers are printed as their index.
                                title.Add(new Phrase("                   " + i.ToString() + "             " + points[i].ToString(), font));

                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;


                                doc.Add(title);
                                title = new Paragraph(string.Format("                                                                                     -----------------------------------------------------------"), font);
                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                                doc.Add(title);
                            }
                        }
                        count = 0;

                        break;
                    case 4:
                        for (int i = 0; i < points.Length; i++)
                        {

                                info += i.ToString() + ",";
                            info2 += points[i].ToString() + ",";
                            info3 += "1,";

                        }

                        loginID.urlFour = "http://twelve.play-server.example/Home/";
                        StartCoroutine(sendInfoAPI(ticketNumbers[j]));
                        taskdone = false;

                        while (!taskdone)
                        {
                            yield return null;
                        }

                        title = new Paragraph(string.Format("                                    "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                          Game  :      Twelve Numbers"), largeFont);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                              ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                                                       Num      Qty"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                               ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        int n = 0;

                        // Twelve Numbers labels are one-based: index 0 prints as 1 and index 11
                        // would print as 12.
                        for (int i = 0; i < points.Length; i++)
                        {
                            n = i + 1;

                            if (points[i] > 0)
                            {

                                title = new Paragraph();
                                title.Add(new Phrase("                                                       "));

                                title.Add(new Phrase("                   " + n.ToString() + "             " + points[i].ToString(), font));

                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;

                                doc.Add(title);
                                title = new Paragraph(string.Format("                                                                                     -----------------------------------------------------------"), font);
                                title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                                doc.Add(title);
                            }

                        }
                        count = 0;

                        break;
                    case 5:
                        loginID.urlFour = "http://dice.play-server.example/Home/";

                        // The dice bet does not use the dealt points. The whole quantity,
                        // moneyInput times 10, goes to one of columns 0 to 2 and the other seven
                        // entries are 0. For example, moneyInput 3 and betRange 1 give
                        // "0,30,0,0,0,0,0,0,0,0,".
                        betRange = UnityEngine.Random.Range(0, 3);

                        for (int i = 0; i < 10; i++)
                        {
                            if (i == betRange)
                            {
                                info2 += (moneyInput*10).ToString() + ",";
                            }
                            else {
                                info2 += "0,";
                            }

                                info += i.ToString() + ",";
                            info3 += "1,";

                        }
                        StartCoroutine(sendInfoAPI(ticketNumbers[j]));
                        taskdone = false;

                        while (!taskdone)
                        {
                            yield return null;
                        }

                        title = new Paragraph(string.Format("                                                                         Game  :     Dice"), largeFont);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                                  ----------------------------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                            "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                            "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                            "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                            "), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        
                        iTextSharp.text.Image diceImage = iTextSharp.text.Image.GetInstance(Application.dataPath + "/Sprites/xerox.png");
                        diceImage.ScaleToFit(130f, 130f);
                        title = new Paragraph();
                        title.Add(new Phrase("                                                           "));
                        title.Add(new Chunk(diceImage, 0, 0));
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);


                        // The indentation places the amount under the chosen column of the dice
                        // picture printed above.
                        if(betRange == 0) {
                            title = new Paragraph("                                                                                               " + (moneyInput * 10).ToString(), font);
                            Debug.Log(betRange);
                        }
                        else if(betRange == 1)
                        {
                            title = new Paragraph("                                                                                                                   " + (moneyInput * 10).ToString(), font);
                            Debug.Log(betRange);
                        }
                        else if(betRange == 2)
                        {
                            title = new Paragraph("                                                                                                                                         " + (moneyInput * 10).ToString(), font);
                            Debug.Log(betRange);
                        }
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                                                                     -----------------------------------------------------------"), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        // Total slip cost: 10 points per unit for each of the six games. For
                        // example, moneyInput 3 prints 180.
                        title = new Paragraph(string.Format("                                                                                           Points  : " + (moneyInput*60).ToString()), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        title = new Paragraph(string.Format("                                                                                    FOR AMUSEMENT PURPOSE ONLY."), font);
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                    "));
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        title = new Paragraph(string.Format("                                    "));
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);

                        // The barcode encodes the slip counter tickNumStr, the same value scanNum
                        // is checked against.
                        PdfContentByte cb = writer.DirectContent;
                        Barcode128 code128 = new Barcode128();
                        code128.TextAlignment = 0;
                        code128.Code = tickNumStr;
                        code128.StartStopText = false;
                        code128.CodeType = Barcode.EAN13;
                        code128.Extended = true;
                        iTextSharp.text.Image barcodeImage = code128.CreateImageWithBarcode(cb, iTextSharp.text.BaseColor.Black, iTextSharp.text.BaseColor.Black);
                        title = new Paragraph();
                        title.Add(new Phrase("                                                           "));
                        title.Add(new Chunk(barcodeImage, 0, 0));
                        title.Alignment = iTextSharp.text.Element.ALIGN_LEFT;
                        doc.Add(title);
                        // The document and writer are closed inside the dice case, which is why it
                        // must be the last game handled.
                        doc.Close();
                        writer.Close();
                        count = 0;
                        // touchDisable is lowered only when the dice section finishes.
                        touchDisable.SetActive(false);

                        break;
                }

            }

        }

        lptog.interactable = true;
        
        // Runs synchronously after the FileStream is disposed, so the PDF is complete on disk
        // before it is handed to the printer.
        PrintFiles();
    }


    /// <summary>
    /// Hands the slip PDF to the operating system's "Print" verb, which needs UseShellExecute and a
    /// program registered to print PDFs. WaitForExit runs on Unity's main thread, so the game stops
    /// updating until that process exits. Only then is the toggle reset, the quantity cleared and
    /// the file deleted. An exception is only logged and leaves the file in place.
    /// </summary>
    private void PrintFiles()
    {
        Debug.Log(path);
        if (path != null)
        {
            if (File.Exists(path))
            {
                Debug.Log("file found");
            }
            else
            {
                Debug.Log("file not found");
                return;
            }

            try
            {
                using var file = new System.Diagnostics.Process();
                file.StartInfo.CreateNoWindow = true;
                file.StartInfo.FileName = path;
                file.StartInfo.UseShellExecute = true;
                file.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                file.StartInfo.Verb = "Print";
                file.Start();
                file.EnableRaisingEvents = true;
                file.WaitForExit();
                lptog.isOn = false;
                lptog.interactable = true;
                qty.text = "";
                File.Delete(path);
            }
            catch (Exception e)
            {

                Debug.Log(e);

            }


        }


    }


    /// <summary>
    /// Advances the slip counter kept in PlayerPrefs under "lastTic" (for example, stored "41"
    /// becomes "42", and no key starts at "1"). It then reserves one ticket number per game in
    /// server order, waiting on scanDone for each. The locked controls are re-enabled only after
    /// all six succeed.
    /// </summary>
    IEnumerator ticketAll()
    {
        localTic = "";
        if (PlayerPrefs.HasKey("lastTic"))
        {
            // int.Parse expects "lastTic" to hold only the digits this method writes.
            tickNumStr = (int.Parse(PlayerPrefs.GetString("lastTic")) + 1).ToString();
            PlayerPrefs.SetString("lastTic", tickNumStr);
        }
        else
        {
            tickNumStr = "1";
            PlayerPrefs.SetString("lastTic", tickNumStr);
        }
        for (int i = 0; i < 6; i++)
        {
            switch (i)
            {
                case 0:
                    loginID.urlFour = "http://sorat.play-server.example/Home/";
                    StartCoroutine(ticketInfAPI(i));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
                case 1:
                    loginID.urlFour = "http://horse.play-server.example/Home/";
                    StartCoroutine(ticketInfAPI(i));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;

                case 2:
                    loginID.urlFour = "http://a2b2.play-server.example/Home/";
                    StartCoroutine(ticketInfAPI(i));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;

                case 3:
                    loginID.urlFour = "http://wheel.play-server.example/Home/";
                    StartCoroutine(ticketInfAPI(i));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;

                case 4:
                    loginID.urlFour = "http://twelve.play-server.example/Home/";
                    StartCoroutine(ticketInfAPI(i));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;

                case 5:
                    loginID.urlFour = "http://dice.play-server.example/Home/";
                    StartCoroutine(ticketInfAPI(i));

                    scanDone = false;
                    while (!scanDone)
                    {
                        yield return null;
                    }
                    break;
            }

        }
        lptog.interactable = true;
        lpPlaybutton.interactable = true;
        scanButton.interactable = true;
    }
    /// <summary>
    /// Reserves the next ticket number for game i on the current server and records it in
    /// ticketNumbers[i] and localTic. scanDone is set only on success, so a failure leaves
    /// ticketAll waiting while scene 9 loads.
    /// </summary>
    IEnumerator ticketInfAPI(int i)
    {
        using UnityWebRequest www = UnityWebRequest.Get(loginID.urlFour + "SaveTicket_Generatenew2/?username=" + loginID.logedId + "&usercode=" + loginID.logedId);

        Debug.Log(loginID.urlFour + "SaveTicket_Generatenew2/?username=" + loginID.logedId + "&usercode=" + loginID.logedId);

        yield return www.SendWebRequest();

        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
            SceneManager.LoadScene(9);
        }
        else
        {
            ticketNumarray ticketResult = JsonUtility.FromJson<ticketNumarray>(www.downloadHandler.text);
            ticketNumbers[i] = ticketResult.SaveTicket_Generatenew2_result[0].Ticket_Number;
            localTic += ticketResult.SaveTicket_Generatenew2_result[0].Ticket_Number+",";
            Debug.Log(www.downloadHandler.text);
            Debug.Log(ticketResult.SaveTicket_Generatenew2_result[0].Ticket_Number);
            // Saving after every game keeps the numbers already reserved under this slip key even
            // if a later request fails. After all six the value looks like "t0,t1,t2,t3,t4,t5,".
            PlayerPrefs.SetString(tickNumStr, localTic);
            Debug.Log(PlayerPrefs.GetString(tickNumStr));
            scanDone = true;
            
        }
    }

    /// <summary>
    /// Index i picks the game server in the same order scanAll used, so the claim reaches the game
    /// that issued the ticket. The claim response's balance replaces the shown balance.
    /// </summary>
    IEnumerator claimPointsApi(string tickNum,int i)
    {
        switch (i)
        {
            case 0:
                loginID.urlFour = "http://sorat.play-server.example/Home/";
                break;
            case 1:
                loginID.urlFour = "http://horse.play-server.example/Home/";
                break;
            case 2:
                loginID.urlFour = "http://a2b2.play-server.example/Home/";
                break;
            case 3:
                loginID.urlFour = "http://wheel.play-server.example/Home/";
                break;
            case 4:
                loginID.urlFour = "http://twelve.play-server.example/Home/";
                break;
            case 5:
                loginID.urlFour = "http://dice.play-server.example/Home/";
                break;
        }


        Debug.Log(loginID.urlFour + "Get_ClaimDetails/?username=" + loginID.logedId + "&TICKETNUMBER=" + tickNum);

        using UnityWebRequest www = UnityWebRequest.Get(loginID.urlFour + "Get_ClaimDetails/?username=" + loginID.logedId + "&TICKETNUMBER=" + tickNum);

        yield return www.SendWebRequest();

        Debug.Log(www.downloadHandler.text);
        
        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
            SceneManager.LoadScene(9);
        }
        else
        {
            claimpointsArray result = JsonUtility.FromJson<claimpointsArray>(www.downloadHandler.text);
            buttonLogic.mainMoney = result.Get_ClaimDetails_Result[0].BALANCE_POINTS;
            balance.text = buttonLogic.mainMoney.ToString();
        }

        // Set after both success and failure so claimPointsFunc always moves on.
        scanDone = true;
    }

    

    /// <summary>
    /// Fetches the point balance from whichever game server loginID.urlFour holds, with a 4-second
    /// timeout. Any error returns to scene 0. Start and Update call it.
    /// </summary>
    IEnumerator balanceAPI()
    {
        using UnityWebRequest www = UnityWebRequest.Get(loginID.urlFour + "GetSP_GET_POINT_BALANCE/?username=" + loginID.logedId);

        Debug.Log(loginID.urlFour + "GetSP_GET_POINT_BALANCE/?username=" + loginID.logedId);
        www.timeout = 4;
        yield return www.SendWebRequest();

        Debug.Log(www.downloadHandler.text);

        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
            SceneManager.LoadScene(0);
        }
        else
        {
            balanceclassArray balanceresult = JsonUtility.FromJson<balanceclassArray>(www.downloadHandler.text);
            buttonLogic.mainMoney = balanceresult.api_result[0].BALANCE_POINTS;
            // Shown with no decimals, for example 1234.0 as "1234".
            balance.text = buttonLogic.mainMoney.ToString("f0");
        }

    }

    /// <summary>
    /// Posts one game's bet using the lists built in startLocalTicket, the shared moneyInput, the
    /// draw time and draw id, and the given ticket number. taskdone is set only when the reply's
    /// Status is not exactly "False"; a rejection loads scene 9.
    /// </summary>
    IEnumerator sendInfoAPI(string ticketNumber)
    {

        WWWForm form = new WWWForm();
        form.AddField("drawtime", nextDrawTime.text);
        form.AddField("drawid",currentdrawid);
        form.AddField("retailerid", loginID.logedId);
        form.AddField("ticketnumber", ticketNumber);
        // Both totals are the per-game amount, moneyInput times 10; the slip shows the six-game
        // total separately.
        form.AddField("totalqty", (moneyInput * 10));
        form.AddField("totalpoints", (moneyInput * 10));
        form.AddField("number", info);
        form.AddField("qty", info2);
        form.AddField("point", info3);
        form.AddField("numbers1", info);
        form.AddField("setnames", info3);
        // Fixed device field sent with every bet.
        form.AddField("IMEIno", "58671329587321");


        Debug.Log(info2);

        using UnityWebRequest www = UnityWebRequest.Post(loginID.urlFour + "SaveTicket_advance10/",form);

        yield return www.SendWebRequest();

        Debug.Log(www.downloadHandler.text);
        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
            SceneManager.LoadScene(9);
        }
        else
        {
            resultsInfo resinfo = JsonUtility.FromJson<resultsInfo>(www.downloadHandler.text);

            if (www.error != null)
            {
                Debug.Log("Error" + www.error);
                SceneManager.LoadScene(0);
            }
            else
            {

                if(resinfo.api_result[0].Status != "False")
                {
                    taskdone = true;
                }
                else
                {
                    SceneManager.LoadScene(9);
                }

                // The balance from the reply is applied even when the bet was rejected.
                buttonLogic.mainMoney = resinfo.api_result[0].Balance;
                balance.text = buttonLogic.mainMoney.ToString();


            }
        }


    }

    /// <summary>
    /// Fetches the last-result record from the mobile endpoint of the current game server, with a
    /// 4-second timeout. It sets the countdown and next draw time but not currentdrawid, which only
    /// lastfiveAPI sets. Any error returns to scene 0.
    /// </summary>
    public IEnumerator lastfiveAPIm()
    {
        using UnityWebRequest www = UnityWebRequest.Get(loginID.urlFour + "Fun_sp_last5result_Mobile/?RETAILERID=" + loginID.logedId);

        Debug.Log(loginID.urlFour + "Fun_sp_last5result_Mobile/?RETAILERID=" + loginID.logedId);
        www.timeout = 4;
        yield return www.SendWebRequest();

                if (www.error != null)
                {
                    Debug.Log("Error" + www.error);
                    SceneManager.LoadScene(0);
                }
                else
                {
                    lastfiveObj lastResults = JsonUtility.FromJson<lastfiveObj>(www.downloadHandler.text);

                    // DateTime.Parse uses the current culture, so the server strings must be in a
                    // format that culture accepts.
                    serverTime = DateTime.Parse(lastResults.api_result[0].ServerTime);
                    DateTime currentDrawTime = DateTime.Parse(lastResults.api_result[0].CURRENTDRAWTIME);
                    datetime3 = lastResults.api_result[0].CURRENTDRAWTIME;

                 

                    Debug.Log(currentDrawTime);

                     // The countdown is taken from the server's clock rather than the local one.
                     // For example, server 10:04:30 and draw 10:05:00 give 30 seconds.
                     timer = (currentDrawTime - serverTime).TotalSeconds;
                
                    

                    nextDrawDate = DateTime.Parse(lastResults.api_result[0].CURRENTDRAWTIME);
                     // "h:mm" is a 12-hour time without an AM/PM mark, so 14:05 shows as "2:05".
                     nextDrawTime.text = nextDrawDate.ToString("h:mm");

                }
        
    }

    /// <summary>
    /// Refreshes the last result of all six games one after another, waiting on lastDone for each.
    /// Each response overwrites the countdown, draw time and draw id, so the last game's (dice)
    /// values remain. If a request fails, lastDone is never set and the loop stops there.
    /// </summary>
    public IEnumerator getLastApiAll()
    {
        Debug.Log("how");
        for (int j = 0; j < 6; j++)
        {
            switch (j)
            {
                case 0:
                    loginID.urlFour = "http://sorat.play-server.example/Home/";
                    StartCoroutine(lastfiveAPI(j));

                    lastDone = false;
                    while (!lastDone)
                    {
                        yield return null;
                    }
                    break;

                case 1:
                    loginID.urlFour = "http://horse.play-server.example/Home/";
                    StartCoroutine(lastfiveAPI(j));

                    lastDone = false;
                    while (!lastDone)
                    {
                        yield return null;
                    }
                    break;
                case 2:
                    loginID.urlFour = "http://a2b2.play-server.example/Home/";
                    StartCoroutine(lastfiveAPI(j));

                    lastDone = false;
                    while (!lastDone)
                    {
                        yield return null;
                    }
                    break;
                case 3:
                    loginID.urlFour = "http://wheel.play-server.example/Home/";
                    StartCoroutine(lastfiveAPI(j));

                    lastDone = false;
                    while (!lastDone)
                    {
                        yield return null;
                    }
                    break;
                case 4:
                    loginID.urlFour = "http://twelve.play-server.example/Home/";
                    StartCoroutine(lastfiveAPI(j));

                    lastDone = false;
                    while (!lastDone)
                    {
                        yield return null;
                    }
                    break;
                case 5:
                    loginID.urlFour = "http://dice.play-server.example/Home/";
                    StartCoroutine(lastfiveAPI(j));

                    lastDone = false;
                    while (!lastDone)
                    {
                        yield return null;
                    }
                    break;

            }
        }

        // Lifts the block that Update raised near the draw, but only while local-ticket mode is
        // on.
        if (lptog.isOn)
        {
            lpTouchDisable.SetActive(false);
        }

    }

    /// <summary>
    /// Fetches the last-result record from the current game server. It updates the shared draw
    /// time, draw id and countdown, and shows the winning number as a sprite in the image of game
    /// i.
    /// </summary>
    public IEnumerator lastfiveAPI(int i)
    {
        using UnityWebRequest www = UnityWebRequest.Get(loginID.urlFour + "Fun_sp_last5result/?PlayerID=" + loginID.logedId);

        Debug.Log(loginID.urlFour + "Fun_sp_last5result/?PlayerID=" + loginID.logedId);
        www.timeout = 4;
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
            SceneManager.LoadScene(9);
        }
        else
        {
            lastfiveObj lastResults = JsonUtility.FromJson<lastfiveObj>(www.downloadHandler.text);

            Debug.Log(www.downloadHandler.text);
            nextDrawDate = DateTime.Parse(lastResults.api_result[0].CURRENTDRAWTIME);
            nextDrawTime.text = nextDrawDate.ToString("h:mm");

            // RESULT must parse as an int and be a valid index into the sprite array of game i.
            int lastresult = int.Parse(lastResults.api_result[0].RESULT);

            currentdrawid = lastResults.api_result[0].CURRENTDRAWID;
            serverTime = DateTime.Parse(lastResults.api_result[0].ServerTime);
            DateTime currentDrawTime = DateTime.Parse(lastResults.api_result[0].CURRENTDRAWTIME);
            datetime3 = lastResults.api_result[0].CURRENTDRAWTIME;

            timer = (currentDrawTime - serverTime).TotalSeconds;

            switch (i)
            {
                case 0:
                    sor.sprite = soratRef[lastresult];
                    break;
                case 1:
                    hor.sprite = horseRef[lastresult];
                    break;
                case 2:
                    atw.sprite = ATwoRef[lastresult];
                    break;
                case 3:
                    whee.sprite = WheelRef[lastresult];
                    break;
                case 4:
                    twel.sprite = TwelveRef[lastresult];
                    break;
                case 5:
                    die.sprite = diceRef[lastresult];
                    break;
            }


            lastDone = true;
        }

    }



    /// <summary>
    /// Checks a fixed status service once at start, with a 4-second timeout. Any game entry named
    /// "SixOneAlt" marked off sends the player back to scene 0. A failed request is only logged, so
    /// the menu stays open.
    /// </summary>
    IEnumerator statusAPI()
    {
        using UnityWebRequest www = UnityWebRequest.Get("https://status.play-server.example/getStatus");

        www.timeout = 4;
        yield return www.SendWebRequest();
        Debug.Log(www.downloadHandler.text);

        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
        }
        else
        {
            statusBool gameStatus = JsonUtility.FromJson<statusBool>(www.downloadHandler.text);
            for (int i = 0; i < gameStatus.games.Length; i++)
            {
                if (gameStatus.games[i].gameName == "SixOneAlt" && gameStatus.games[i].gameStatus == false)
                {
                    SceneManager.LoadScene(0);
                }

            }
        }

    }
}
