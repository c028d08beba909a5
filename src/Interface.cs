#define SIGN

using UnityEngine;

#if UNITY_IPHONE
using UnityEngine.iOS;
#endif

public class Interface : MonoBehaviour
{
    public int lastLevelClicked = -1;

    public Camera mainCamera;

    const float zdist = 674.4993f;

    public Color[] contColors, compColors;
    public Color disabledText;
    public Color disabledTextCurrent;
    public Color disabledColor;
    public Color skyColor;
    public Sprite worldSign;
    public Transform zonesT;
    public Transform zonesTslide;
    public Transform menuT;
    public GameObject share;
    public HShare hshare;

    public Veil popupVeil;
    public ifcMainMenu main_menu;
    public ifcSurvival1 survival1;
    public ifcOptions options;
    public PopupPreLevel popupPreLevel2;
    public PopupResult popupResult;
    public PopupBattleResult popupBattleResult;
    public Credits credits;
    public Transform p1Area, p2Area, mountains;
    public Color menuBackgroundColor;
    public Transform mainMenu;
    public GameObject backgroundGrad;
    public GameObject stars;
    public GameObject optionsButton;
    public GameObject leftFlechita, rightFlechita;
    public ifcRate ifcRate;
    public GameObject rateMain;
    public GameObject rateNova;
    public ifcBought bought;
    public RectTransform premiumLabel;
    public UnityEngine.UI.Image logoRenderer;
    public Sprite union;

    int m_currentZone;

    bool justPressed = false;

    float maxRotTime = 1f;

    int preZone = -1;
    public int newZone = -1;

    float optionsDistance;

    public int currentZone
    {
        get
        {
            return m_currentZone;
        }
        set
        {
            int maxZone = 5;
            int newValue = Mathf.Clamp(value, 0, maxZone-1);
            prePremiumLabelPos = premiumLabel.position.y;
            currentPremiumLabel = !Zone.ZoneUnlocked(newValue) && !Purchases.premium.content;

            if (newValue == value && value != m_currentZone)
            {
                MelvovexAudio.WEvent("constellation_change", 0f, 1f, 1f);
            }

            m_currentZone = newValue;

            float newRot = zdist * m_currentZone;
            float originalrot = zonesXpos;
            float zdif = Mathf.Abs(newRot - originalrot) / Mathf.Abs(zdist);
            rotTime = Mathf.Lerp(2.5f, 5f, zdif);
            maxRotTime = rotTime;
            originalRot = originalrot;
            this.targetRot = newRot;
            justPressed = true;
        }
    }

    float zonesXpos = -42.1f;

    void Awake()
    {
        optionsDistance = options.transform.position.x;
        instance = this;

        Game2.onSetupRound += StartRound;
    }

    public bool currentPremiumLabel = false;
    float prePremiumLabelPos;

    void Start()
    {
        currentZone = 0;
        UpdateVisible();
    }

    public void SetArea(float _state, bool _p1, bool _out)
    {
        float pos = Game2.instance.reflex_quad[0].GetOwnPlayfield().yMin;

        float realY = 9;
        
        float topMaxY = (Game2.instance.model_quad.GetPropSize() * (_p1 ? 2 : -2)) + pos;
        float botMaxY = (Game2.instance.model_quad.GetPropSize() * (_p1 ? 2 : -2)) - pos;
        
        float newState;

        if (!_out)
        {
            newState = Easing.Bounce.Out(_state);
        }
        else
        {
            newState = _state;
        }

        float y = Mathf.LerpUnclamped(realY, _p1 ? pos : -pos, newState);
        float y2 = Mathf.LerpUnclamped(-realY, _p1 ? pos : -pos, newState);

        Shader.SetGlobalFloat("_Min", y2);
        Shader.SetGlobalFloat("_Max", y);

        p1Area.position = new Vector3(0, y, -9);
        p2Area.position = new Vector3(0, y2, -9);

        p1Area.GetComponent<SpriteRenderer>().color = !_p1 ? ifcIngame.instance.palleteMP[11] : ifcIngame.instance.palleteMP[12];
        p2Area.GetComponent<SpriteRenderer>().color = _p1 ? ifcIngame.instance.palleteMP[11] : ifcIngame.instance.palleteMP[12];
    }

    public bool zoneScreen = false;

    public void SetCurrentProfileEvent()
    {
        main_menu.Refresh();
    }

    public void InstaMenu()
    {
        zoneScreen = false;
        gozonesTime = 0f;
        Update();
    }

    public void ZoneClick()
    {
        IfcZone.zoneInstances[m_currentZone].CheckClick(Input.mousePosition);
    }
    
    public void RefreshRecordsEvent()
    {
        main_menu.Refresh();
        IfcZone.RefreshAll();
    }
    
    public void Purchase()
    {
        MelvovexAudio.WEvent("click_positive", 0f, 1f, 1f);
        premium.Show(delegate(){}, true);
    }
    
    public bool FilterStartGame()
    {
        bool goToAd = false;

        if (Game2.instance.currentLevel.index >= 1)
        {
            goToAd = true;

            Game2.instance.Pause();
            popupPreLevel2.Show();
        }
        else if (Game2.instance.currentLevel.index == 0)
        {
            Record record = Profile.currentProfile.records[Game2.instance.currentLevel.index];
            record.tries++;
            Analytics.StartGame(record);
        }

        return goToAd;
    }

    [HideInInspector]
    public float progressAnim = 0;

    float backMenuPos;

    public bool onSwipe
    {
        get
        {
            var a = (rotTime / maxRotTime) > 0.9f;
            var b = progressAnim > 0f;
            var c = gozonesTime / maxgozonesTime;
            var d = (c < 0.95f) && (c > 0.05f);

            return a || b || d;
        }
    }
    public float gozonesState
    {
        get
        {
            return Mathf.Clamp01(gozonesTime / maxgozonesTime);
        }
    }

    public GameObject ingameObject;

    public void GoOptions()
    {
        if (instance.onSwipe)
        {
            return;
        }

        if (options.showing)
        {
            options.Hide();
            Analytics.OptionsButton(Analytics.OptionsButtons.Exit);
        }
        else
        {
            options.Show();
            Analytics.EnterOptions();
            Analytics.BajarCampanaButton(Analytics.CampanaButtons.Opciones);
        }
    }

    bool lastinGame = false;
    public System.Action onGameOver;

    public void UberVeilFade()
    {
        StartUberveil(0f, 1f, ifcIngame.instance.pallete1[0]);

    }

    public void StartDrag()
    {
        if (progressAnim <= 0 && zoneScreen && !Game2.instance.inGame && zonesT.gameObject.activeSelf && uberVeilTime <= 0 && !disableZoneInteraction)
        {
            onDrag = true;

            mouseX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            mouseY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
        }
    }

    public void LeftFlechita()
    {
        currentZone--;
        Analytics.BajarCampanaButton(Analytics.CampanaButtons.Flechita);
    }
    public void RightFlechita()
    {
        currentZone++;
        if (currentZone == 1)
            Analytics.ChangedConstellation(Analytics.ChangedConstellationType.Flechita);
        Analytics.BajarCampanaButton(Analytics.CampanaButtons.Flechita);
    }

    public void StopDrag()
    {
        if (progressAnim <= 0 && !justPressed && zoneScreen && zonesT.gameObject.activeSelf && !Game2.instance.inGame && uberVeilTime <= 0 && !disableZoneInteraction && onDrag)
        {
            var diffMouse = (Camera.main.ScreenToWorldPoint(Input.mousePosition).x - mouseX);
            if (diffMouse > 2f)
            {
                currentZone--;
            }
            else if (diffMouse < -2f)
            {
                currentZone++;
                if (currentZone == 1)
                {
                    Analytics.BajarCampanaButton(Analytics.CampanaButtons.Swipe);
                    Analytics.ChangedConstellation(Analytics.ChangedConstellationType.Swipe);
                }
            }
            else if (backMenuPos >= 1)
            {
                GoZones(false);
            }
            onDrag = false;
        }

        onDrag = false;
    }

    public void Tap()
    {
        if (progressAnim <= 0 && !onDrag && zoneScreen && zonesT.gameObject.activeSelf && !Game2.instance.inGame && uberVeilTime <= 0 && !disableZoneInteraction && !ifcIngame.instance.gameObject.activeSelf)
        {
            currentZone = currentZone;
            preZone = currentZone;
            ZoneClick();
            onDrag = false;
        }
    }

    public void CheckConst()
    {
        int nextZone = Zone.ZoneIndexForLevel(Game2.instance.currentLevel.index + 1);
        if (preZone != -1 && preZone < nextZone)
        {
            preZone = -1;
            newZone = nextZone;
            progressAnim = 2.5f;
        }
    }

    public static bool disableZoneInteraction = false;

    void OnApplicationPause(bool _pauseStatus)
    {
        if (!_pauseStatus)
        {
            Analytics.ReturnFromBackground();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Game2.instance.inGame)
            {
                if (popupPreLevel2.isActiveAndEnabled)
                {
                    popupPreLevel2.Back();
                }
                else if (Game2.instance.pause)
                {
                    ifcIngame.instance.UnPause();
                }
                else if (Game2.instance.currentLevel.rounds[0].gameplay == Drawing.GamePlay.Multiplayer
                    || Game2.instance.currentLevel.rounds[0].gameplay == Drawing.GamePlay.MultiplayerTuto)
                {
                    ifcIngame.instance.Fermer();
                }
                else if (Game2.timerunning)
                {
                    ifcIngame.instance.Pause();
                }
            }
            else if (!ifcIngame.instance.isActiveAndEnabled)
            {
                if (ifcRate.isActiveAndEnabled)
                {
                    ifcRate.Back();
                }
                else if (popupBattleResult.isActiveAndEnabled)
                {
                    popupBattleResult.Back();
                }
                else if (popupResult.isActiveAndEnabled)
                {
                    popupResult.Back(true);
                }
                else if (survival1.isActiveAndEnabled)
                {
                    survival1.Hide();
                }
                else if (options.showing)
                {
                    GoOptions();
                }
                else if (premium.isActiveAndEnabled)
                {
                    if (premium.withBack)
                    {
                        premium.Back();
                    }
                }
                else if (zoneScreen)
                {
                    instance.GoZones(false);
                }
                else
                {
                    Application.Quit();
                }
            }
        }

        if (!Game2.instance.inGame)
        {
            CloudSave.Check();
            ServerConfigs.TryConnect();
        }

        Screen.fullScreen = true;

        ManageUberveil();

        logoRenderer.material.SetFloat("_Offset", menuT.position.y);

        var ms = !popupResult.gameObject.activeSelf && !premium.gameObject.activeSelf &&
                 !ifcRate.gameObject.activeSelf && !bought.gameObject.activeSelf && !credits.gameObject.activeSelf &&
                 !survival1.gameObject.activeSelf && !ifcIngame.instance.gameObject.activeSelf &&
                 !popupBattleResult.gameObject.activeSelf && !currentPremiumLabel;
        if (optionsButton.activeSelf != ms)
        {
            optionsButton.SetActive(ms);
        }

        var noPopup = !premium.gameObject.activeSelf && !popupResult.gameObject.activeSelf &&
                      !bought.gameObject.activeSelf && !ifcRate.gameObject.activeSelf;
        var zonesVisible = pos != 0f && !ingameObject.activeSelf && noPopup;
        if (zonesT.gameObject.activeSelf != zonesVisible)
        {
            zonesT.gameObject.SetActive(zonesVisible);
        }

        var menuVisible = noPopup && pos != 1f && !Game2.instance.inGame && !ifcIngame.instance.isActiveAndEnabled &&
                          !popupBattleResult.gameObject.activeSelf;
        if (menuT.gameObject.activeSelf != menuVisible)
        {
            menuT.gameObject.SetActive(menuVisible);
        }

        var canRight = m_currentZone < 4;
        var canLeft = m_currentZone != 0;
        if (leftFlechita.activeSelf != canLeft)
        {
            leftFlechita.SetActive(canLeft);
        }
        if (rightFlechita.activeSelf != canRight)
        {
            rightFlechita.SetActive(canRight);
        }

        MelvovexAudio.musicVolume = Mathf.Clamp(MelvovexAudio.musicVolume + ((Options.music.content && !Publi_IronSource.instance.onVideo) ? 1 : -1) * Time.deltaTime, float.Epsilon, 1f);
        MelvovexAudio.sfxVolume = Mathf.Clamp(MelvovexAudio.sfxVolume + ((Options.sound.content && !Publi_IronSource.instance.onVideo) ? 1 : -1) * Time.deltaTime, float.Epsilon, 1f);

        if(IfcZone.zoneInstances != null)
        for (var i = 0; i < 5; i++)
        {
            if(IfcZone.zoneInstances[i] != null)
            {
                var onscreen = false;
                var zoneT = IfcZone.zoneInstances[i].transform;
                if (Mathf.Abs(zoneT.localPosition.x + zoneT.parent.localPosition.x) < 505.8745f)
                    onscreen = true;

                if (onscreen)
                    IfcZone.zoneInstances[i].Show();
                else IfcZone.zoneInstances[i].Hide();
            }
        }

        if (zonesVisible && progressAnim > 0)
        {
            var oldp = progressAnim;
            progressAnim -= Time.deltaTime;
            if (oldp > 1.5f && progressAnim <= 1.5f)
            {
                currentZone = newZone;
                if (currentZone == 1)
                    Analytics.ChangedConstellation(Analytics.ChangedConstellationType.GameOver);
                newZone = -1;
                maxRotTime = 20f;
                rotTime = 20f;
            }
        }


        if (rotTime > 0 && !onDrag)
        {
            rotTime = Mathf.Clamp(rotTime - Time.deltaTime, 0, float.MaxValue);
            var rot = Easing.Elastic2.Out(1f - (rotTime / maxRotTime));
            var finalrot = ((1f - rot) * originalRot) + (rot * targetRot);
            zonesXpos = finalrot;
        }
        else if (rotTime <= 0 && !onDrag)
        {
            originalRot = targetRot = zonesXpos = (m_currentZone * zdist);
        }

        if (premiumLabel.gameObject.activeSelf != zonesT.gameObject.activeSelf)
            premiumLabel.gameObject.SetActive(zonesT.gameObject.activeSelf);

        var ep = Easing.Elastic3.Out(Mathf.Clamp01((1f - (rotTime / maxRotTime)) * 2f));

        float toppos = 0;

        if (rotTime > 0)
        {
        	toppos = Mathf.LerpUnclamped((prePremiumLabelPos), zonesT.transform.position.y + (currentPremiumLabel ? 0f : -2.7f), ep);
        }
        else
        {
            toppos = zonesT.transform.position.y + (currentPremiumLabel ? 0f : -2.7f);
        }

        premiumLabel.position = new Vector3(premiumLabel.position.x, toppos, premiumLabel.position.z);

        var xpos = targetRot;

        if (onDrag)
        {
            xpos -= (Camera.main.ScreenToWorldPoint(Input.mousePosition).x - mouseX)*45f;

            zonesXpos = Mathf.Lerp(zonesXpos, xpos, Time.deltaTime * 2.5f);

            var ypos = Mathf.Clamp(-(Camera.main.ScreenToWorldPoint(Input.mousePosition).y - mouseY), 0, float.MaxValue);

            var maxypos = 3f;

            if (ypos <= maxypos)
            {
                backMenuPos = ypos / maxypos;
            }
            else
            {
                backMenuPos = Mathf.Clamp(1f + ((ypos - maxypos) / 9f), 0f, 2f);
            }

        }
        else
        {
            backMenuPos = Mathf.Clamp(backMenuPos - Time.deltaTime * 4f, 0f, 2f);
        }
        justPressed = false;
            
        var gp = (gozonesTime / maxgozonesTime);
        if (zoneScreen)
        {
            gozonesTime += Time.deltaTime;
        }
        else
        {
            gozonesTime -= Time.deltaTime;
        }

        if (gp <= 0.33f && (gozonesTime / maxgozonesTime) > 0.33f)
        {
            MelvovexAudio.WEvent("campaign_transition_down", 0f, 1f, 1f);
        }
        else if (gp >= 0.66f && (gozonesTime / maxgozonesTime) < 0.66f)
        {
            MelvovexAudio.WEvent("campaign_transition_up", 0f, 1f, 1f);
        }

        pos = Easing.Quadratic.InOut(Mathf.Clamp01(gozonesTime / maxgozonesTime));
        
        var menuOffset = (menuT.position.y- zonesT.position.y);
        var remainingOffset = Mathf.Lerp(menuOffset, 0, pos);
        var zonesY = menuOffset - remainingOffset;
        
        FXEstrellitas.instance.Move(zonesY - zonesT.parent.position.y);

        zonesT.parent.position = new Vector3(options.transform.position.x-optionsDistance, zonesY, -10);
        zonesTslide.localPosition = new Vector3(-zonesXpos, zonesTslide.localPosition.y, zonesTslide.localPosition.z);

        mountains.position = new Vector3(0, zonesT.position.y, 0);

        if (Game2.instance.inGame)
        {
        }
        else if (lastinGame && !Game2.instance.aborted)
        {
            DoGameOver();
        }

        lastinGame = Game2.instance.inGame;
    }

    public void Continue()
    {
        UpdateVisible();
        Game2.instance.Clean();
    }
    public void Credits()
    {
        credits.Show();
    }
    
    void DoGameOver()
    {
        if (Game2.instance.currentRound.gameplay == Drawing.GamePlay.Multiplayer)
        {
            StartUberveil(0.5f, 0.5f, ifcIngame.instance.pallete1[0], () => {
                popupBattleResult.AddStar(Game2.instance.p1_points < Game2.instance.p2_points);
                popupBattleResult.Show();
                MelvovexAudio.WEvent("return_to_menu", 0f, 1f, 1f);
                UpdateVisible();
            });
        }
    }

    void StartRound(Round _round)
    {
        ifcIngame.instance.Setup();
    }
    
    bool lastUpdateVisibleInGame = false;
    public void UpdateVisible()
    {
        if (backgroundGrad.activeSelf != !Game2.instance.inGame)
        {
            backgroundGrad.SetActive(!Game2.instance.inGame);
            stars.SetActive(!Game2.instance.inGame);
            mountains.gameObject.SetActive(!Game2.instance.inGame);
            options.transform.parent.gameObject.SetActive(!Game2.instance.inGame);
        }
        

        if (!Game2.instance.inGame)
        {
            ifcIngame.instance.lastIngame = false;
        }

        mainCamera.backgroundColor = menuBackgroundColor;
        
        if (Game2.instance.inGame)
        {
             ifcIngame.instance.Setup();
            if (rateNova.activeSelf)
                {
                    rateNova.SetActive(false);
                }
        }
        
        ifcIngame.instance.gameObject.SetActive(Game2.instance.inGame);
        zonesT.gameObject.SetActive(!Game2.instance.inGame && !PopupBattleResult.onBattle);
        
        lastUpdateVisibleInGame = Game2.instance.inGame;
    }

    public void ManageUberveil(bool _update = true)
    {

        if (uberVeilTime > 0)
        {
            if (_update)
                uberVeilTime -= Time.deltaTime;
            uberVeil.color = new Color(uberVeil.color.r, uberVeil.color.g, uberVeil.color.b, 1 - (uberVeilTime / maxUberVeilTime));

            if (uberVeilTime <= 0)
            {
                uberVeilAction();
            }
        }

        if (uberVeilTimeFade > 0 && uberVeilTime <= 0)
        {
            if (_update)
                uberVeilTimeFade -= Time.deltaTime;
            uberVeil.color = new Color(uberVeil.color.r, uberVeil.color.g, uberVeil.color.b, (uberVeilTimeFade / maxUberVeilTimeFade));

            if (uberVeilTimeFade <= 0 && maxUberVeilTime == 0 && uberVeilAction != null)
            {
                uberVeilAction();
            }
        }

        var o = uberVeilTime > 0 || uberVeilTimeFade > 0;

        if (uberVeil.transform.parent.gameObject.activeSelf != o)
            uberVeil.transform.parent.gameObject.SetActive(o);
    }
    public SpriteRenderer uberVeil;
    float maxUberVeilTime = 1f;
    float maxUberVeilTimeFade = 1f;
    float uberVeilTime = -1;
    float uberVeilTimeFade = -1;
    System.Action uberVeilAction;

    public void StartUberveil(float _in, float _out, Color _color, System.Action _action = null)
    {
        maxUberVeilTime = _in;
        maxUberVeilTimeFade = _out;
        uberVeilTime = _in;
        uberVeilTimeFade = _out;
        uberVeilAction = _action;
        uberVeil.color = _color;
        ManageUberveil(false);
    }
    
    public void Multiplayer()
    {
        MelvovexAudio.WEvent("click_positive", 0f, 1f, 1f);
        MelvovexAudio.WEvent("enter_game", 0f, 1f, 1f);
        
        StartUberveil(1f, 1f, ifcIngame.instance.pallete1[0], () => {
            Game2.instance.SetupMultiplayerTutorial();
            PopupBattleResult.onBattle = true;
            
            UpdateVisible();
        });
        
    }
    
    public void Survival()
    {
        MelvovexAudio.WEvent("click_positive", 0f, 1f, 1f);
        survival1.Show();
    }

    public void GoZones(bool _mode)
    {
        MelvovexAudio.WEvent(_mode ? "click_positive" : "click_negative", 0f, 1f, 1f);
        
        if (_mode)
        {
            Analytics.BajarCampana();
            m_currentZone = Mathf.Clamp(Zone.ZoneIndexForLevel(Profile.currentProfile.level.content + 1), 0, 4);
            currentPremiumLabel = !Zone.ZoneUnlocked(m_currentZone) && !Purchases.premium.content;
            if (currentZone == 1) Analytics.ChangedConstellation(Analytics.ChangedConstellationType.Menu);
			rotTime = 0;
        }
        if (!_mode && options.showing)
            options.Hide();
        
        preZone = m_currentZone;
        zoneScreen = _mode;
        targetRot = zdist * m_currentZone;
        UpdateVisible();

        gozonesTime = Mathf.Clamp(gozonesTime, 0f, maxgozonesTime);

        MelvovexAudio.WEvent("campaign_transition", 0f, 1f, 1f);
    }

    float gozonesTime = 0;
    const float maxgozonesTime = 5f;

    bool onDrag = false;
    float mouseX, mouseY;
    float rotTime = 0;
    float originalRot;
    public float targetRot = 0;

    float pos;

    public AnimationCurve zonesRot;

    public ifcPremium premium;
    public Transform mpLineMark;
    public static Interface instance = null;
}
