/*
 * Runs the main game scene as one shared instance that other code reaches through getInstance.
 * Awake finds scene objects by path, hides weather and alerts, fades in from black, seeds a
 * first-run inventory and measures the seconds since the last quit or pause. Start then launches
 * endless coroutines for timed events. The meteor, rain, enemy and merchant events take turns
 * through b_events_locked, which each one sets while it runs; infection ignores the flag. Item
 * counts live as integer strings in AppPlayerPrefs, and each write through the count helpers also
 * refreshes the resources manager. The rest drives the fade overlay, temporary gravity and
 * rewarded video ads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class MainActivity: Activity
{

    protected static MainActivity _instance = null;

    private GameObject meteo;
    private GameObject rain;
    private GameObject snow;
    public SpaceShipController spaceship_controller;

    public GameObject meteo_advice;
    public GameObject rain_advice;
    public GameObject infect_advice;
    public GameObject spaceship_advice;
    public GameObject video_reward_advice;

    public ActionsManager actions_manager;
    public BuildsManager builds_manager;
    public TreesManager trees_manager;
    public EnemiesManager enemies_manager;
    public MainGUI main_GUI;
    public ActionsGUI actions_GUI;
    public SeedsGUI Seeds_GUI;
    public ShopGUI shop_GUI;
    public LevelUpGUI LevelUp_GUI;
    public CraftGUI Craft_GUI;
    public GameObject GravityController;
    public GameObject FadeGUI;
    public MineGUI Mine_GUI;

    /// <summary>
    /// Exactly three field slots, filled in Awake. The infection, emptiness and usage helpers loop
    /// over all of them.
    /// </summary>
    private FieldController[] fields = new FieldController[3];
    private ResourcesManager resources_manager;
    /// <summary>
    /// Set while a meteor, rain, enemy or merchant event runs. Each of these checks the flag and
    /// sets it with no yield in between, so at most one of them runs at a time. The reward advice
    /// also skips its turn while the flag is set.
    /// </summary>
    public bool b_events_locked = false;
    public bool b_spaceship = false;
    public bool exist_insects = false;
    RecipeNotifyController recipy_notify_controller;
    /// <summary>
    /// Seconds between the last saved quit or pause and this launch. Stays 0 when the saved value
    /// reads "0".
    /// </summary>
    public int last_ini_seconds = 0;
    /// <summary>
    /// gravity_cnt counts the 1.5-second periods left before the gravity controller turns off.
    /// b_disabling_gravity marks that the countdown coroutine is running.
    /// </summary>
    private bool b_disabling_gravity = false;
    private int gravity_cnt = 0;
    /// <summary>
    /// LeanTween ids of the fade-in and fade-out tweens, kept so fade can cancel both before it
    /// starts.
    /// </summary>
    private int id_fade_1 = 0;
    private int id_fade_2 = 0;

    public int tool_selected = 1;
    public int spell_selected = 1;


    /// <summary>
    /// Creates the instance through the base class create on the first call and returns that same
    /// instance afterwards.
    /// </summary>
    public static MainActivity getInstance()
    {
        if (_instance == null)
        {
            _instance = create<MainActivity>();
        }
        return _instance;
    }

    public override bool init()
    {
        // Already open or opening: nothing changes and the call still succeeds.
        if (_state == State.OPENED || _state == State.OPENING)
            return true;
        setState = State.OPENED;
        return true;
    }

    public override bool finish()
    {
        // Already closed or closing: nothing changes and the call still succeeds.
        if (_state == State.CLOSED || _state == State.CLOSING)
            return true;
        setState = State.CLOSED;
        return true;
    }


    void Awake()
    {
        // GameObject.Find only sees active objects, so each object is found first and hidden
        // after. These objects must be active when the scene loads.
        meteo = GameObject.Find("/Weather/Meteo");
        meteo.SetActive(false);
        rain = GameObject.Find("/Weather/Rain");
        rain.SetActive(false);
        snow = GameObject.Find("/Weather/Snow");
        snow.SetActive(false);

        meteo_advice = GameObject.Find("/Canvas/AlertsGUI/MeteoAdvice");
        meteo_advice.SetActive(false);
        rain_advice = GameObject.Find("/Canvas/AlertsGUI/RainAdvice");
        rain_advice.SetActive(false);
        infect_advice = GameObject.Find("/Canvas/AlertsGUI/InfectAdvice");
        infect_advice.SetActive(false);
        spaceship_advice = GameObject.Find("/Canvas/AlertsGUI/SpaceshipAdvice");
        spaceship_advice.SetActive(false);
        video_reward_advice = GameObject.Find("/Canvas/AlertsGUI/VideoRewardAdvice");
        video_reward_advice.SetActive(false);

        GravityController = GameObject.Find("/Planet/Planet_null/CGF");
        GravityController.SetActive(false);
        recipy_notify_controller = GameObject.Find("/Canvas/MainGUI/RecipesNotify").GetComponent<RecipeNotifyController>();

        actions_manager = GameObject.Find("/Main").GetComponent<ActionsManager>();
        builds_manager = GameObject.Find("/Planet/Planet_null/Builds").GetComponent<BuildsManager>();
        trees_manager = GameObject.Find("/Planet/Planet_null/Trees").GetComponent<TreesManager>();
        enemies_manager = GameObject.Find("/Planet/Planet_null/Enemies").GetComponent<EnemiesManager>();
        main_GUI = GameObject.Find("/Canvas/MainGUI").GetComponent<MainGUI>();
        Seeds_GUI = GameObject.Find("/Canvas/SeedsGUI").GetComponent<SeedsGUI>();
        actions_GUI = GameObject.Find("/Canvas/ActionsGUI").GetComponent<ActionsGUI>();
        shop_GUI = GameObject.Find("/Canvas/ShopGUI").GetComponent<ShopGUI>();
        LevelUp_GUI = GameObject.Find("/Canvas/LevelUpGUI").GetComponent<LevelUpGUI>();
        Craft_GUI = GameObject.Find("/Canvas/CraftGUI").GetComponent<CraftGUI>();
        Mine_GUI = GameObject.Find("/Canvas/MineGUI").GetComponent<MineGUI>();

        fields[0] = GameObject.Find("/Planet/Planet_null/Builds/Field1").GetComponent<FieldController>();
        fields[1] = GameObject.Find("/Planet/Planet_null/Builds/Field2").GetComponent<FieldController>();
        fields[2] = GameObject.Find("/Planet/Planet_null/Builds/Field3").GetComponent<FieldController>();
        spaceship_controller = GameObject.Find("/Planet/Planet_null/Spaceship").GetComponent<SpaceShipController>();
        resources_manager = GameObject.Find("/Planet/Planet_null/Resources").GetComponent<ResourcesManager>();

        FadeGUI = GameObject.Find("/Canvas/Fade");
        // The overlay starts fully black, then tweens its alpha from 1 to 0 over 2 seconds after a
        // 0.5-second delay. The tween id lets fade cancel it.
        FadeGUI.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        id_fade_2 = LeanTween.value(FadeGUI, alphaAnim, 1f, 0f, 2f).setDelay(0.5f).id;


        // Runs once per saved game. first_init is written as 1 before the starting stock is
        // recorded, and Hoe_enabled is set to 1.
        if (AppPlayerPrefs.getValue("first_init", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            AppPlayerPrefs.recordValue("first_init", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            setNumObject("Pinion", 2);
            setNumObject("Wheat", 1);
            setNumObject("Carrot", 1);
            setNumObject("Wood", 6);
            setNumObject("Metal", 2);
            setNumObject("Stone", 5);
            setNumObject("FORCE", 1);
            setNumObject("INTELLIGENCE", 1);
            setNumObject("AGILITY", 1);
            setNumObject("RESISTENCE", 1);
            setNumObject("Crystal_Unique_Rock", 100);
            AppPlayerPrefs.recordValue("Hoe_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        }

        // Current seconds since the Unix epoch minus the value saved on quit or pause. Example:
        // saved 1000 and now 1600 gives 600.
        if (AppPlayerPrefs.getValue("last_ini_time", AppPlayerPrefs.PARAM_TYPE.INT) != "0")
        {
            DateTime epochStart = new System.DateTime(1970, 1, 1);
            int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
            last_ini_seconds = cur_time - int.Parse(AppPlayerPrefs.getValue("last_ini_time", AppPlayerPrefs.PARAM_TYPE.INT));
        }
    }

    void Start()
    {
        StartCoroutine(MeteoCoroutine());
        StartCoroutine(RainCoroutine());
        StartCoroutine(InfectCoroutine());
        StartCoroutine(SpaceshipCoroutine());
        StartCoroutine(EnemiesCoroutine());
        StartCoroutine(RewardAdviceCoroutine());

        // Enemies_enabled is written as 1 when an incursion starts. If it is still 1 at launch,
        // the loot action is shown once and the flag is cleared.
        if (AppPlayerPrefs.getValue("Enemies_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            actions_GUI.showAction(ActionsGUI.ACTION_TYPE.ENEMIES_LOOT);
            AppPlayerPrefs.recordValue("Enemies_enabled", "0", AppPlayerPrefs.PARAM_TYPE.INT);
        }
    }

    IEnumerator RewardAdviceCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(Params.REWARD_TIME_MIN, Params.REWARD_TIME_MAX));

            // The advice never takes the lock, so it only waits for one to clear. When the lock is
            // held, this round is skipped and a new random wait starts.
            if (!b_events_locked)
            {
                ShowRewardAdvice();
                yield return new WaitForSeconds(Params.REWARD_TIME);
                video_reward_advice.SetActive(false);
            }
        }
    }

    IEnumerator MeteoCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(Params.METEO_TIME_MIN, Params.METEO_TIME_MAX));

            if (!b_events_locked)
            {
                // Zooms out, takes the lock and warns for 3 seconds, then shows the meteor and
                // holds 3 more seconds. It then hides the warning, releases the lock and allows
                // zoom again. The meteor object is left active.
                Visor3DActivity.getInstance().setZoomOut();
                b_events_locked = true;
                meteo_advice.SetActive(true);
                yield return new WaitForSeconds(3f);
                meteo.SetActive(true);

                yield return new WaitForSeconds(3f);
                meteo_advice.SetActive(false);
                b_events_locked = false;

                Visor3DActivity.getInstance().b_zoom_enable = true;
                WishActivity.getInstance().updateCondition(1, 4, 1);
            }
        }
    }

    IEnumerator RainCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(Params.RAIN_TIME_MIN, Params.RAIN_TIME_MAX));

            if (!b_events_locked)
            {
                // The rain description is typed only the first time, tracked by the Rain_enabled
                // count.
                if (getNumObject("Rain_enabled") == 0)
                {
                    TypeTextMessage(Language.Get("rain_descrip", "Arco_dialog"), 2, 0);
                    setNumObject("Rain_enabled", 1);
                }
                Visor3DActivity.getInstance().setZoomOut();
                // Particles start before the 3-second warning. After RAIN_TIME_DURATION, emission
                // stops and the object stays active one more second before it is hidden and the
                // lock is released.
                rain.GetComponent<ParticleSystem>().Play();
                b_events_locked = true;
                rain_advice.SetActive(true);
                yield return new WaitForSeconds(3f);
                rain.SetActive(true);
                yield return new WaitForSeconds(Params.RAIN_TIME_DURATION);
                rain.GetComponent<ParticleSystem>().Stop();
                rain_advice.SetActive(false);
                yield return new WaitForSeconds(1f);
                rain.SetActive(false);
                b_events_locked = false;
                Visor3DActivity.getInstance().b_zoom_enable = true;
            }
        }
    }

    IEnumerator EnemiesCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(Params.ENEMIES_TIME_MIN, Params.ENEMIES_TIME_MAX));

            // Enemies need a LEVEL of 4 or more.
            if (!b_events_locked && getNumObject("LEVEL") > 3)
            {
                AppPlayerPrefs.recordValue("Enemies_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.enemy_notify, 0f, false, 0.1f);
                SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.music_enemies, 2, true, 0.1f);
                getInstance().main_GUI.TypeTextMessage(Language.Get("nearby_enemies", "Arco_dialog"), 1, 0);
                b_events_locked = true;
                enemies_manager.IniEnemiesIncursion();
                // Waits frame by frame until b_events_locked is cleared. Nothing in this class
                // clears it during this wait, and ambient music returns only afterwards.
                while (b_events_locked)
                {
                    yield return new WaitForEndOfFrame();
                }
                SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.music_ambient, 0f, true, 0.1f);
            }
        }
    }

    IEnumerator InfectCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(Params.INFECT_TIME_MIN, Params.INFECT_TIME_MAX));

            // Infection ignores b_events_locked. Random.Range with int bounds excludes the upper
            // bound, so the index is 0, 1 or 2.
            if (exist_insects)
            {
                int id_field = UnityEngine.Random.Range(0, fields.Length);
                fields[id_field].infectField();
                infect_advice.SetActive(true);
            }
        }
    }


    IEnumerator SpaceshipCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(Params.SPACESHIP_TIME_MIN, Params.SPACESHIP_TIME_MAX));

            if (!b_events_locked)
            {
                // Merchant visits need Merchant_enabled at 1. The merchant is chosen before the
                // 3-second warning ends.
                if (getInstance().getNumObject("Merchant_enabled") == 1)
                {
                    Craft_GUI.updateMerchantFilters();
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.spaceship1, 1, false, 0.2f);
                    b_events_locked = true;
                    spaceship_advice.SetActive(true);
                    shop_GUI.setRandomMerchant();
                    yield return new WaitForSeconds(3f);

                    // b_spaceship keeps a ship that is already down from landing again.
                    if (!b_spaceship)
                    {
                        b_spaceship = true;
                        spaceship_controller.landSpaceShip();
                    }

                    getInstance().main_GUI.TypeTextMessage(Language.Get("visiting", "Arco_dialog"), 2, 0);

                    float ini_time = Time.time;
                    // The ship stays at least SPACESHIP_MERCHANT_TIME seconds, then keeps waiting
                    // while the shop is open, so it never leaves with the shop showing.
                    while (Time.time - ini_time < Params.SPACESHIP_MERCHANT_TIME)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    while (shop_GUI.is_visible)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    b_spaceship = false;
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.spaceship2, 0, false, 0.2f);
                    yield return new WaitForSeconds(0.5f);
                    spaceship_controller.TakeOffSpaceShip();
                    b_events_locked = false;
                }
            }
            else
            {
                // This else pairs with the lock check. Each round that finds events locked raises
                // Pinion to 1 if it is below 1.
                if (getInstance().getNumObject("Pinion") < 1)
                {
                    getInstance().addNumObject("Pinion", 1);
                }
            }
        }
    }

    /// <summary>
    /// Hides the infection alert, then shows it again if any field is still infected. The alert
    /// ends up visible exactly when at least one field is infected.
    /// </summary>
    public void SaneField()
    {
        infect_advice.SetActive(false);
        for (int i = 0; i < fields.Length; i++)
        {
            if (fields[i].b_infected)
            {
                infect_advice.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Counts EMPTY fields. Its result plus GetNumUsedFields always equals the number of fields.
    /// </summary>
    public int checkEmptyFields()
    {
        int Number = 0;
        for (int i = 0; i < fields.Length; i++)
        {
            if (fields[i].field_state == FieldController.FIELD_STATE.EMPTY)
            {
                Number++;
            }
        }
        return Number;
    }


    /// <summary>
    /// int.Parse throws on a stored value that is not a whole number.
    /// </summary>
    public int getNumObject(string key)
    {
        return int.Parse(AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT));
    }

    public void setNumObject(string key, int num)
    {
        AppPlayerPrefs.recordValue(key, num.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        resources_manager.UpdateResources(key);
    }

    public int addNumObject(string key, int num, bool b_show_counter = true)
    {
        // Crystals are capped at build_4_level times PM_PER_ALTAR_LV. Example: level 2 at 50 per
        // level gives a cap of 100. Holding 90 and adding 20 trims num to 10. Holding 100 makes
        // num 0 and returns early, with no counter and no write.
        if (key == "Crystal")
        {
            int crystals = getNumObject("Crystal");
            if (crystals + num > int.Parse(AppPlayerPrefs.getValue("build_4_level", AppPlayerPrefs.PARAM_TYPE.INT)) * Params.PM_PER_ALTAR_LV)
            {
                num = int.Parse(AppPlayerPrefs.getValue("build_4_level", AppPlayerPrefs.PARAM_TYPE.INT)) * Params.PM_PER_ALTAR_LV - crystals;
            }
            if (num == 0) return crystals;
        }
        else if (key == "Coin")
        {
            // The coin condition fires on every add whose new total would exceed 500.
            if (getNumObject("Coin") + num > 500)
            {
                WishActivity.getInstance().updateCondition(1, 29, 1);
            }
        }
        else if (key == "Bat_wings")
        {
            WishActivity.getInstance().updateCondition(3, 13, num);
        }
        else if (key == "Larva")
        {
            WishActivity.getInstance().updateCondition(3, 3, num);
        }
        else if (key == "Insect_wings")
        {
            WishActivity.getInstance().updateCondition(3, 8, num);
        }
        else if (key == "Limucus")
        {
            WishActivity.getInstance().updateCondition(3, 6, num);
        }
        else if (key == "Poisonous_liquid")
        {
            WishActivity.getInstance().updateCondition(3, 10, num);
        }

        // The counter receives the old total and the change before clamping, so it can show more
        // than is stored.
        if (b_show_counter) main_GUI.showCounter(key, getNumObject(key), num);
        // Totals are clamped to 0 through MAX_NUMBER_UNIQUE_OBJECT, except EXP_POINTS, which is
        // stored unclamped.
        int final_value = Mathf.Clamp(getNumObject(key) + num, 0, Params.MAX_NUMBER_UNIQUE_OBJECT);
        if (key == "EXP_POINTS") final_value = getNumObject(key) + num;
        AppPlayerPrefs.recordValue(key, final_value.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        resources_manager.UpdateResources(key);

        if (key == "Crystal")
            main_GUI.updateCharacterStatus();

        return final_value;
    }

    public int removeNumObject(string key, int num, bool b_show_counter = true)
    {
        if (b_show_counter) main_GUI.showCounter(key, getNumObject(key), -num);
        // Removing more than is held stores 0. Example: holding 3 and removing 5 shows -5 but
        // records 0.
        int final_value = Mathf.Clamp(getNumObject(key) - num, 0, Params.MAX_NUMBER_UNIQUE_OBJECT);
        AppPlayerPrefs.recordValue(key, final_value.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        resources_manager.UpdateResources(key);

        if (key == "Crystal")
            main_GUI.updateCharacterStatus();

        return final_value;
    }

    public void showActionGUI(ActionsGUI.ACTION_TYPE action_type)
    {
        actions_GUI.showAction(action_type);
    }


    public void TypeTextMessage(string message, int emotion = 0, int character = 0)
    {
        main_GUI.TypeTextMessage(message, emotion, character);
    }


    public void enableGravity()
    {
        GravityController.SetActive(true);
        StartCoroutine(disableGravity());
    }

    /// <summary>
    /// Only the first call runs the countdown; later calls made while it runs add one more
    /// 1.5-second period and end. Example: enabling at 0 and again at 1 raises the count to 2. It
    /// drops to 1 at 1.5 and to 0 at 3 seconds, when the controller turns off.
    /// </summary>
    IEnumerator disableGravity()
    {
        if (!b_disabling_gravity)
        {
            gravity_cnt = 1;
            b_disabling_gravity = true;
            while (gravity_cnt != 0)
            {
                yield return new WaitForSeconds(1.5f);
                gravity_cnt--;
            }
            GravityController.SetActive(false);
            b_disabling_gravity = false;
        }
        else
        {
            gravity_cnt++;
        }
    }

    public void showLevelUp()
    {
        main_GUI.updateCharacterStatus();
        LevelUp_GUI.show();
        actions_manager.character_movement.calculateMaxPV();
        actions_manager.character_movement.cureCharacter(10000);
    }

    public void updateExpBar()
    {
        main_GUI.updateExp();
    }

    public void fade(float delay = 0f)
    {
        // Both tweens are cancelled so a running fade-in or fade-out cannot keep writing alpha.
        // The screen turns black in 0.5 seconds and blocks input. Unblock(0.7) frees input after
        // 1.2 seconds and clears the screen by 1.7.
        LeanTween.cancel(id_fade_1);
        LeanTween.cancel(id_fade_2);
        id_fade_1 = LeanTween.value(FadeGUI, alphaAnim, 0f, 1f, 0.5f).id;
        FadeGUI.GetComponent<Image>().enabled = true;
        FadeGUI.GetComponent<CanvasGroup>().interactable = true;
        FadeGUI.GetComponent<CanvasGroup>().blocksRaycasts = true;
        StartCoroutine(Unblock(0.7f));
    }

    IEnumerator Unblock(float delay)
    {
        yield return new WaitForSeconds(delay + 0.5f);
        id_fade_2 = LeanTween.value(FadeGUI, alphaAnim, 1f, 0f, 0.5f).id;
        FadeGUI.GetComponent<CanvasGroup>().interactable = false;
        FadeGUI.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    void alphaAnim(float val)
    {
        // Keeps the overlay's colour and changes only alpha. LeanTween calls this with each
        // tweened value.
        FadeGUI.GetComponent<Image>().color = new Color(FadeGUI.GetComponent<Image>().color.r, FadeGUI.GetComponent<Image>().color.g, FadeGUI.GetComponent<Image>().color.b, val);
    }

    void OnApplicationQuit()
    {
        // Saves the current Unix time in seconds, which Awake reads back into last_ini_seconds.
        DateTime epochStart = new System.DateTime(1970, 1, 1);
        int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

        AppPlayerPrefs.recordValue("last_ini_time", cur_time.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
    }

    void OnApplicationPause(bool b_pause)
    {

        // Only the move into pause saves the time; resuming writes nothing.
        if (b_pause)
        {
            DateTime epochStart = new System.DateTime(1970, 1, 1);
            int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

            AppPlayerPrefs.recordValue("last_ini_time", cur_time.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        }
    }

    IEnumerator waitForResetScene()
    {
        yield return new WaitForEndOfFrame();
        // At the end of the frame, removes the title canvas if it exists, then loads LoadingScene.
        if (GameObject.Find("/CanvasTitle"))
        {
            Destroy(GameObject.Find("/CanvasTitle"));
        }
        Application.LoadLevel("LoadingScene");
    }

    public int GetNumUsedFields()
    {
        int num = 0;
        for (int i = 0; i < fields.Length; i++)
        {
            if (fields[i].field_state != FieldController.FIELD_STATE.EMPTY)
            {
                num++;
            }
        }
        return num;
    }

    public void enableCraftRecipe(string key)
    {
        // Writes key_enabled as 1, the same flag checkCraftRecipe reads.
        AppPlayerPrefs.recordValue(key + "_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        recipy_notify_controller.showNotify(key);
        Analytics.GetInstance().SendEvent("New recipe", key);
    }

    public bool checkCraftRecipe(string key)
    {
        if (int.Parse(AppPlayerPrefs.getValue(key + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT)) == 1)
        {
            return true;
        }
        return false;
    }

    ///// Monetization

    // Implement a function for showing a rewarded video ad:
    public void ShowRewardedAd(int type = 0)
    {
        // Only type 1 attaches HandleShowResult, so only then does a finished video grant the
        // advertised reward. Other types show the video with default options.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions();

            if (type == 1)
            {
                options = new ShowOptions { resultCallback = HandleShowResult };
            }


            Advertisement.Show("rewardedVideo", options);
            Analytics.GetInstance().SendEvent("Monetization", "show_video");
        }
    }

    public void ShowRewardAdvice()
    {
        // Does nothing while the advice is already visible or while no rewarded video is ready.
        if (!video_reward_advice.activeSelf)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                int quantity = 0;
                string res_key = string.Empty;
                // rnd runs from 0 to 9. A 9 gives 2 Gold_Stone, 8 gives 2 Silver_Stone, 6 to 7
                // give 5 Metal, 3 to 5 give 10 Wood and 0 to 2 give 15 Stone: 10, 10, 20, 30 and
                // 30 percent. With no Wood, rnd is forced to 3, which gives Wood.
                int rnd = UnityEngine.Random.Range(0, 10);
                if (getNumObject("Wood") == 0)
                {
                    rnd = 3; //Player still does not have wood (first session)
                }

                if (rnd > 8)
                {
                    res_key = "Gold_Stone";
                    quantity = 2;
                }
                else if (rnd > 7)
                {
                    res_key = "Silver_Stone";
                    quantity = 2;
                }
                else if (rnd > 5)
                {
                    res_key = "Metal";
                    quantity = 5;
                }
                else if (rnd > 2)
                {
                    res_key = "Wood";
                    quantity = 10;
                }
                else
                {
                    res_key = "Stone";
                    quantity = 15;
                }
                // The icon in child 1 and the "+N" text in child 3 also carry the reward.
                // HandleShowResult reads them back when the video finishes.
                video_reward_advice.transform.GetChild(1).GetComponent<Image>().sprite = main_GUI.getIcon(res_key);
                video_reward_advice.transform.GetChild(3).GetComponent<Text>().text = "+" + quantity;
                video_reward_advice.transform.GetChild(4).GetChild(1).GetComponent<Text>().text = Language.Get("free", "General");
                video_reward_advice.SetActive(true);
            }
        }
    }


    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // The sprite name serves as the resource key and the text without "+" as the
                // quantity, so each icon sprite must carry its key's name. Skipped or failed
                // videos leave the advice showing.
                addNumObject(video_reward_advice.transform.GetChild(1).GetComponent<Image>().sprite.name, int.Parse(video_reward_advice.transform.GetChild(3).GetComponent<Text>().text.Replace("+", string.Empty)));
                video_reward_advice.SetActive(false);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
