/*
 * Runs the in-game HUD and per-frame input. Awake registers this instance as Manager.gs and shows
 * the bundle version, and Start launches two coroutines: a stage countdown that returns to the
 * title scene at zero, and a slider that grows once a second. IncreaseScore updates the padded
 * scoreboard and spawns a floating points label, while ShowPause toggles the pause panel together
 * with Time.timeScale, which also freezes both coroutines. Update passes axis input to the player
 * controller as direction codes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameSystem : MonoBehaviour
{
    public CanvasGroup cgPauseGroup;
    public CanvasGroup cgPauseInnerGroup;
    public Vector2 eventworldposition;
    public Text _scoreboard;
    public int scoreboardCount;
    public GameSystem gamesystem;
    public Camera uicamera;
    public Canvas _canvas;
    public Canvas uicanvas;
    /// <summary>
    /// Countdown in ticks, one per stagetimeblock seconds of scaled time, so 400 ticks at 0.7 s
    /// last about 280 s.
    /// </summary>
    int _stagetime = 400;
    public float timesincelastscore;
    public GameObject gofreshpoint;

    float pad;
    float scorepadcount;
    float stagetimeinterval;
    float stagetimeblock = 0.7f;
    //UI text
    public Text uistagetime;
    public Slider uijellypower;
    public Text version;
    public bool restartinglevel;

    bool isPauseShowing;

    public RectTransform canvasRectT;
    public RectTransform healthBar;

    public Transform objectToFollow;
   

    public void IncreaseStageTime(int increaseamount)
    {
        _stagetime += increaseamount;
    }

    bool keyUp;
    bool keyDown;
    bool keyLeft;
    bool keyRight;

    IEnumerator StageTime(){
        while (true)
        {
            yield return new WaitForSeconds(stagetimeblock);
            // The label shows the value before this tick's decrement, so 0 is displayed on the
            // tick that restarts the game.
            uistagetime.text = "" + _stagetime;
            if (_stagetime <= 0){
                _stagetime = 0;
                this.Restart_Game();
            }
            else{
                _stagetime--;
            }
        }
    }

    IEnumerator JellyPowerIncrease(){
        while (true)
        {
            yield return new WaitForSeconds( 1f );
            // Unity clamps Slider.value to its maxValue, so this stops growing once the slider is
            // full.
            uijellypower.value++;
        }
    }

    public void IncreaseScore(int freshpoints, Vector3 posAt)
    {
        scorepadcount++;
        if (scorepadcount >= 30){
            scorepadcount = 0;
        }

        // Seven digits: 42 becomes "0000042", 1500 becomes "0001500", 10000 becomes "0010000". The
        // checks below run widest to narrowest and give the same text.
        scoreboardCount += freshpoints;
        _scoreboard.text = scoreboardCount.ToString("0000000");
        if (scoreboardCount <= 9999){
            _scoreboard.text = "000" + scoreboardCount;
        }
        if (scoreboardCount <= 999){
            _scoreboard.text = "0000"+scoreboardCount;
        }
        if (scoreboardCount <= 99){
            _scoreboard.text = "00000"+scoreboardCount;
        }
        if (scoreboardCount <= 9){
            _scoreboard.text = "000000"+scoreboardCount;
        }
        // The popup prefab comes from Resources, and after it is reparented under uicanvas, the
        // anchoredPosition set next decides where it appears by converting posAt to canvas space.
        gofreshpoint = Instantiate(Resources.Load("_PointsDisplay"), posAt - new Vector3(-2f,2f,0f), Quaternion.identity) as GameObject;
        gofreshpoint.transform.SetParent(uicanvas.transform, false);
        gofreshpoint.GetComponent<RectTransform>().anchoredPosition = CanvasExtensions.WorldToCanvas(uicanvas, posAt);
        // The label object is named with the signed amount: 100 gives "+100", -50 gives "-50" and
        // 0 gives "+0".
        if (freshpoints >= 0){
            if (freshpoints >= 2){
                gofreshpoint.name = "+"+freshpoints;
            }
            else{   
                gofreshpoint.name = "+" + freshpoints;
            }

        }
        else{
            gofreshpoint.name = "-" + Mathf.Abs(freshpoints);

        }

    }
    void VersionChecker()
    {
        string olderVersion = PlayerPrefs.GetString("BundleVersion");
        TrackedBundleVersionInfo Veri = new TrackedBundleVersion().current;
        Manager.Version = Veri.version;
        Manager.gs.version.text = "Version " + Manager.Version;
        if(Veri > olderVersion){
        }
    }

    void Awake()
    {
        // Awake runs before any Start, so other scripts can reach this instance through Manager.gs
        // from their Start.
        Manager.gs = this;
        VersionChecker();
    }

    public void CoinScored(Vector3 atpos)
    {
        // The sparkle is fetched from CFX_SpawnSystem and moved to the coin, and each coin adds
        // 100 points.
        GameObject freshscore = CFX_SpawnSystem.GetNextObject(Manager._playercontroller.coinsparkle, true);

        freshscore.transform.position = atpos;
        Manager.gs.IncreaseScore(100, atpos);
    }

    void Start()
    {
        // Looks up the slider by object name, replacing any value assigned in the inspector.
        uijellypower = GameObject.Find("JellyBallPower").GetComponent<Slider>();

        StopCoroutine( StageTime() );
        StartCoroutine( StageTime() );

        StopCoroutine( JellyPowerIncrease() );
        StartCoroutine( JellyPowerIncrease() );

        restartinglevel = false;
        ShowPause(false);
    }


    public void ShowPause(bool isShowing){
        Debug.Log("Showing Pause Button "+isShowing);
        isPauseShowing = isShowing;

        if (isPauseShowing ){
            cgPauseGroup.alpha = 1;
            cgPauseGroup.interactable = true;
            cgPauseGroup.blocksRaycasts = true;
            // A time scale of 0 also halts the WaitForSeconds coroutines, so the stage countdown
            // and the slider pause with the game.
            Time.timeScale = 0f;
        }
        else{
            cgPauseGroup.alpha = 0;
            cgPauseGroup.interactable = false;
            cgPauseGroup.blocksRaycasts = false;
            Time.timeScale = 1f;
        }
    }
    public static void Nullify()
    {
        Manager.gs = null;
    }

    void OnDestroy()
    {
        restartinglevel = true;
    }
    public void Restart_Game()
    {
        // Clears the static reference first, and resets timeScale before loading so the title
        // scene does not start frozen when restarting from pause.
        Nullify();

        StopAllCoroutines();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        restartinglevel = true;
        Time.timeScale = 1f;
        Application.LoadLevel("title");
    }

    void Update()
    {
       
        // Escape toggles pause and skips input for that frame; Update keeps running at timeScale
        // 0, so the axis checks below still reach the player while paused.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ShowPause(!isPauseShowing);
            return;
        }

        keyUp = false;
        keyDown = false;
        keyLeft = false;
        keyRight = false;


        // An axis past ±0.5 counts as pressed, and the codes sent are 1 for up, 2 for down, 3 for
        // positive Horizontal and 4 for negative Horizontal.
        if (Input.GetAxis("Vertical") > .5f)
        {
            keyUp = true;
            Debug.Log("Up pressed"+Input.GetAxis("Vertical"));

            Manager._playercontroller.MovePlayer(1);
        }

        if (Input.GetAxis("Vertical") < -.5f)
        {
            keyDown = true;
            Debug.Log("Down pressed "+Input.GetAxis("Vertical"));
            Manager._playercontroller.MovePlayer(2);

        }

        if (Input.GetAxis("Horizontal") > .5f)
        {
            keyLeft = true;
            Debug.Log("Left pressed "+Input.GetAxis("Horizontal"));
            Manager._playercontroller.MovePlayer(3);
        }

        if (Input.GetAxis("Horizontal") < -.5f)
        {
            keyRight = true;
            Debug.Log("Right pressed" + Input.GetAxis("Horizontal"));
            Manager._playercontroller.MovePlayer(4);
        }

    }

    void LateUpdate(){
        StageTime();
    }
}
