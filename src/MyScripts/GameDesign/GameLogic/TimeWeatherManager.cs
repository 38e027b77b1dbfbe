/*
 * Runs an in-game clock, calendar, sun and moon lighting, and random rain or snow. Update first
 * handles the debug keys, then advances the clock, then the weather. Each frame the clock moves
 * currentTimeOfDay forward, lets UpdateDayNightCycle roll over days, months, years and seasons,
 * then turns the sun and blends light intensities and ambient colour. In multiplayer only the
 * master client advances time and rolls weather, and it pushes the results through GameManager's
 * Online_ calls. LoadSystem must run once the sub-maps are loaded, so the saved date is read
 * before the season visuals, terrain layers and day/night listeners are set from it.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Lets Update run in the editor as well. Only HandleHourSimulation can do work there, and only
    /// when executeInEditor is set; HandleDebugs and HandleWeather return unless the game is
    /// playing.
    /// </summary>
    [ExecuteInEditMode]
    public class TimeWeatherManager : JokerBehaviour
    {
        /// <summary>
        /// The argument is the current nightTime flag, so true means night has started.
        /// </summary>
        public delegate void _OnDayNightChange(bool isNightTime);

        /// <summary>
        /// delegate (method signature) for when the season has changed
        /// </summary>
        /// <param name="newSeason">the new season</param>
        public delegate void _OnSeasonChanged(Season newSeason);

        /// <summary>
        /// an instance of delegate to be used to register a method as an event so that others may call it on a season change.
        /// use '+=' to register and '-=' to unregister
        /// </summary>
        public static event _OnSeasonChanged OnSeasonChanged;

        /// <summary>
        /// an instance of delegate to be used to register a method as an event so that others may call it on a day or night change.
        /// use '+=' to register and '-=' to unregister
        /// </summary>
        public static event _OnDayNightChange OnDayNightChange;

        /// <summary>
        /// Hours since midnight. The whole part becomes currentDate.hour and the fraction becomes
        /// minutes, so 8.5 is shown as 08:30.
        /// </summary>
        [Header("======== MAIN CONTROLLER")]
        [Tooltip("Main variable of the time manager. Change here to save and load current time for in-game.")]
        [SerializeField]
        [Range(0f, 24f)]
        private float currentTimeOfDay = 8f;

        /// <summary>
        /// HandleHourSimulation rewrites hour and minute every simulated frame from
        /// currentTimeOfDay. Day, month, year and season only change in UpdateDayNightCycle.
        /// </summary>
        [Tooltip("This will be changed automatically by the game loop.")]
        [SerializeField]
        private DateData currentDate;

        /// <summary>
        /// Set again every frame from originalSecondsToFullDay, or divided by timeFastForwardSpeed
        /// while the player sleeps. With the defaults that is 1500 / 15 = 100 real seconds for a
        /// full day.
        /// </summary>
        [Tooltip("How long it takes, in real seconds, to finish a full day")]
        [SerializeField]
        [ReadOnly]
        private float secondsToFullDay = 1500f;
        /// <summary>
        /// The baseline day length, and also the numerator of GetFullDayTimeScale.
        /// </summary>
        [SerializeField] private float originalSecondsToFullDay = 1500f;

        /// <summary>
        /// Only stops currentTimeOfDay from growing. Sun rotation, light blending, the UI update
        /// and the rollover check still run each frame.
        /// </summary>
        [Tooltip("Is the real time simulation paused? Day will not change if true.")]
        [SerializeField]
        private bool _realTimeCyclePaused = false;

        /// <summary>
        /// Divisor applied to originalSecondsToFullDay while sleeping, and so also the value
        /// GetFullDayTimeScale takes then.
        /// </summary>
        [Header("======== DAY CYCLE DETAILS")]
        [Tooltip("How faster is compared to original seconds to full day. Used to divide the original timer. The bigger, the faster will be when sleeping")]
        [SerializeField] private float timeFastForwardSpeed = 15;
        // where's 0/24? midnight.
        [SerializeField]
        [Range(0f, 24f)]
        private float dawnStartTime = 6f;
        [SerializeField]
        [Range(0f, 24f)]
        private float morningStartTime = 7f;
        [SerializeField]
        [Range(0f, 24f)]
        private float duskStartTime = 18;
        [SerializeField]
        [Range(0f, 24f)]
        private float nightStarTime = 19;
        /// <summary>
        /// Multiplies the hourly increment on top of secondsToFullDay, so a value of 2 halves the
        /// real length of a day.
        /// </summary>
        [Tooltip("Speed of day cycle (to complete the seconds to full day)")]
        [SerializeField]
        private float dayCycleSpeed = 1;

        /// <summary>
        /// The dawn, day, dusk and night colours are blend targets chosen by hour band.
        /// ColorUsage(false, true) hides alpha and allows HDR values.
        /// </summary>
        [SerializeField]
        [ColorUsage(false, true)]
        private Color dawnAmbientLight;
        [SerializeField]
        [ColorUsage(false, true)]
        private Color dayAmbientLight;
        [SerializeField]
        [ColorUsage(false, true)]
        private Color duskAmbientLight;
        [SerializeField]
        [ColorUsage(false, true)]
        private Color nightAmbientLight;
        /// <summary>
        /// Running result of the blend, written to RenderSettings.ambientLight every frame.
        /// </summary>
        [SerializeField]
        [ColorUsage(false, true)]
        private Color currentAmbientLight;
        /// <summary>
        /// Winter uses this value minus 0.5 both as the multiplier target and as the base of the
        /// sun intensity.
        /// </summary>
        [SerializeField]
        private float sunDefaultIntensity = 1.25f;
        [SerializeField]
        private float moonDefaultIntensity = 0.6f;
        /// <summary>
        /// Used as Time.deltaTime * changesSmoothDamp, the interpolation factor for every intensity
        /// and colour blend.
        /// </summary>
        [Tooltip("How fast the changes to light are applied (ambient, sun, moon). The less, the slower.")]
        [SerializeField]
        private float changesSmoothDamp = 0.5f;
        /// <summary>
        /// Blended toward sunDefaultIntensity by day and toward 0 at night, then multiplied with
        /// sunDefaultIntensity. When it settles at 1.25, the sun's intensity is 1.25 * 1.25 times
        /// the thunder factor.
        /// </summary>
        [Tooltip("This will be used to change the sun intensity along the day hours.")]
        [SerializeField]
        [ReadOnly]
        private float sunIntensityMultiplier = 0;
        [Tooltip("This will be used to change the moon intensity along the night hours.")]
        [SerializeField]
        [ReadOnly]
        private float moonIntensityMultiplier = 0;
        /// <summary>
        /// Changed only by UpdateDayNightChange, and only on a crossing, so listeners hear about
        /// each change once.
        /// </summary>
        [Tooltip("Change to true when night comes (everyday) and false when day rises.")]
        [SerializeField]
        [ReadOnly]
        private bool nightTime = false;
        /// <summary>
        /// Fixed yaw of the sun. Only the pitch follows the hour.
        /// </summary>
        [SerializeField]
        private float sunRotationY = 170f;

        /// <summary>
        /// Divisor for both the hourly increment and the sun angle. A day rolls over once
        /// currentTimeOfDay reaches it.
        /// </summary>
        [Tooltip("If you change here, you must also change the Range from current time of day.")]
        [SerializeField]
        [ReadOnly]
        private float hoursPerDay = 24f;
        /// <summary>
        /// A month above this value wraps to 1 and adds a year. Outside the demo, months 1 to 3 map
        /// to Spring, Summer and Fall, and every other month is Winter.
        /// </summary>
        [Tooltip("How long it takes for a year to change. Also, if bigger than 4, it will be Winter in those months.")]
        [SerializeField]
        private int monthsPerYear = 4;
        /// <summary>
        /// The month advances once the day counter goes above this value; for example, day 31 with
        /// 30 days per month becomes day 1 of the next month.
        /// </summary>
        [Tooltip("How long it takes for a month to change. If you change here, change NpcDataSave too.")]
        [SerializeField]
        [ReadOnly]
        private int daysPerMonth = 30;

        [Header("======== SETUP")]
        [Tooltip("If true, you can execute in editor to see the results while testing.")]
        [SerializeField] private bool executeInEditor = false;
        [SerializeField] private PlayerHud playerHud = null;
        /// <summary>
        /// Its transform is cached in Start and rotated every frame. The moon only gets its
        /// intensity set here.
        /// </summary>
        [SerializeField] private Light sunLight = null;
        [Tooltip("Moon light must be a child of sun light, in the opposite direction.")]
        [SerializeField]
        private Light moonLight = null;

        /// <summary>
        /// Parent object for the seasonal effects, active only while the ambient type is Outdoor.
        /// </summary>
        [SerializeField]
        private GameObject postProcessingSeasons = null;
        /// <summary>
        /// Indexed by the Season value's GetHashCode, which for an enum is its underlying number,
        /// so the array order has to follow the Season values.
        /// </summary>
        [SerializeField]
        private GameObject[] seasonPostProcessing = null;
        [SerializeField]
        private GameObject postProcessingIndoors = null;
        /// <summary>
        /// Indexed by the ambient type's number minus one, so an ambient value of 1 selects element
        /// 0.
        /// </summary>
        [Tooltip("Check enum SceneAmbientType for the order, excluding the Outdoor type.")]
        [SerializeField] private GameObject[] postProcessingSpecials = null;
        [Tooltip("A post process FX to be added on top of the others, when it gets dark.")]
        [SerializeField] private GameObject postProcessNight = null;
        [Tooltip("A post process FX to be added on top of the others, when the player sleeps.")]
        [SerializeField] private GameObject postProcessSleeping = null;
        [Tooltip("A post process FX to be added on top of the others, when its raining.")]
        [SerializeField] private GameObject postProcessingRain = null;

        /// <summary>
        /// The state before the current change, since every branch of OnGameStateChanged stores the
        /// new state at its end. It lets the handler react to leaving LoadingSubMaps or
        /// GoingInsideOrOutside.
        /// </summary>
        [SerializeField] [ReadOnly] private GameState lastState;
        /// <summary>
        /// Set by IndoorSceneToggle and read again whenever weather, night effects or season
        /// visuals are refreshed.
        /// </summary>
        [SerializeField] [ReadOnly] private SceneAmbientType lastAmbientType;

        /// <summary>
        /// Compared with an integer roll from 0 to 99 using &lt;=, so the default 30 starts weather
        /// on 31 of the 100 possible rolls.
        /// </summary>
        [Tooltip("Chance of raining or snowing in a day or night, out of 100")]
        [SerializeField] [Range(0f, 100f)] private float weatherChance = 30f;
        /// <summary>
        /// Also the base of the weather's length, which is picked between this value and 1.4 times
        /// it (300 to 420 by default). Every weather timer counts down scaled by
        /// GetFullDayTimeScale, so they run faster while sleeping.
        /// </summary>
        [Tooltip("Minimum time to wait to rain or snow again (in seconds).")]
        [SerializeField] private float weatherMinWaitTimer = 300; // 300sec = 5min
        /// <summary>
        /// Upper bound of the random wait before the next roll, which starts counting only once the
        /// current weather has ended.
        /// </summary>
        [Tooltip("Minimum time to wait to rain or snow again (in seconds).")]
        [SerializeField] private float weatherMaxWaitTimer = 500;

        private Transform sunTransform;

        /// <summary>
        /// Whether this shows as rain or as snow is decided later from the season, not stored here.
        /// </summary>
        [Header("======== WEATHER")]
        [SerializeField]
        private bool isRainingOrSnowing;

        /// <summary>
        /// Both effects can be moved under another transform by WeatherMoveAssetsToPlayer.
        /// </summary>
        [SerializeField] private GameObject weatherRainVfx = null;
        [SerializeField] private GameObject weatherSnowVfx = null;

        [SerializeField] private AudioSource weatherRainSfx = null;
        /// <summary>
        /// WeatherCheckActivation also reads index 2 for IndoorCave, so this array needs at least
        /// three clips.
        /// </summary>
        [Tooltip("outdoor = 0, indoor = 1")]
        [SerializeField] private AudioClip[] weatherRainClips;
        [SerializeField] private AudioSource weatherSnowSfx = null;
        [Tooltip("outdoor = 0, indoor = 1")]
        [SerializeField] private AudioClip[] weatherSnowClips;
        [SerializeField] private AudioSource weatherThunderSfx = null;
        [SerializeField] private AudioClip[] weatherThunderClips;
        /// <summary>
        /// Indexed by GameManager's last world scene point cast to int.
        /// </summary>
        [Tooltip("Should we turn on something if the player is in a specific terrain/island? Array should be the same as the number of sub-maps to load (check GameManager).")]
        [SerializeField] private GameObject[] weatherRainDetailsPerTerrain = null;
        /// <summary>
        /// Multiplier on both sun and moon intensity. It is 1 when neutral, set to 5 by a thunder
        /// strike, and decays back to 1 in HandleWeather.
        /// </summary>
        [SerializeField] [ReadOnly] private float weatherThunderIntensity = 0f;
        /// <summary>
        /// Remaining length of the current weather. A value above zero is what HandleWeather treats
        /// as weather happening.
        /// </summary>
        [SerializeField] [ReadOnly] private float weatherHappeningTimer = 0f;
        /// <summary>
        /// Countdown to the next dice roll. It only runs while no weather is active.
        /// </summary>
        [SerializeField] [ReadOnly] private float weatherWaitTimer = 0f;
        /// <summary>
        /// Countdown to the next thunder strike while weather lasts.
        /// </summary>
        [SerializeField] [ReadOnly] private float weatherThunderTimer = 0f;

        [Header("======== TERRAIN DATA")]
        [SerializeField] private TerrainLayer[] terrainLayersNormal = null;
        [SerializeField] private TerrainLayer[] terrainLayersFall = null;
        [SerializeField] private TerrainLayer[] terrainLayersSnow = null;
        /// <summary>
        /// Each asset's terrainLayers array is swapped to the snow, fall or normal set when the
        /// date graphics update.
        /// </summary>
        [SerializeField] private TerrainData[] terrainDataList = default;

        /// <summary>
        /// Invoked at the end of every WeatherStartOrStop call, whatever its outcome.
        /// </summary>
        public static System.Action OnWeatherChanged;

        public TerrainLayer[] GetTerrainLayersNormal => terrainLayersNormal;
        public TerrainLayer[] GetTerrainLayersFall => terrainLayersFall;
        public TerrainLayer[] GetTerrainLayersSnow => terrainLayersSnow;

        /// <summary>
        /// Equals 1 at normal speed and timeFastForwardSpeed while sleeping, for example 1500 / 100
        /// = 15. Weather and thunder timers use it to keep pace with the sped-up clock.
        /// </summary>
        public float GetFullDayTimeScale => (originalSecondsToFullDay / secondsToFullDay);

        public bool IsRainingOrSnowing => isRainingOrSnowing;

        /// <summary>
        /// Guards LoadDateFirst, so the saved date overwrites the current one only on the first
        /// load.
        /// </summary>
        private bool _firstTimeSetup = false;

        /// <summary>
        /// Paired with OnDisable, so state changes are only handled while the component is enabled.
        /// </summary>
        private void OnEnable()
        {
            GameManager.OnGameStateChange += OnGameStateChanged;
        }
        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
        }

        /// <summary>
        /// Resets the thunder factor to neutral, hides both weather effects and starts the sun
        /// fully lit with the dawn ambient colour. It also hides the sleeping effect and refreshes
        /// the per-terrain rain details for the current weather flag.
        /// </summary>
        private void Start()
        {
            weatherThunderIntensity = 1;
            weatherRainVfx.SetActive(false);
            weatherSnowVfx.SetActive(false);

            sunTransform = sunLight.transform;
            sunIntensityMultiplier = 1;
            moonIntensityMultiplier = 0;
            currentAmbientLight = dawnAmbientLight;

            weatherWaitTimer = 5f; // this will make it so we have a fast first weather check

            PlayerSleepToggle(false);
            WeatherCheckRainDetails();
        }

        /// <summary>
        /// The order matters: a debug-forced day change lands before the clock moves, and the light
        /// intensity this frame uses the thunder factor HandleWeather left on the previous frame.
        /// </summary>
        private void Update()
        {
            HandleDebugs();
            HandleHourSimulation();
            HandleWeather();
        }

        /// <summary>
        /// Each branch compares against the state that was current before this change. Entering
        /// Playing or PlayerFainted from LoadingSubMaps rebuilds the whole system. Entering Playing
        /// after GoingInsideOrOutside only re-broadcasts the day/night state to listeners.
        /// </summary>
        private void OnGameStateChanged()
        {
            switch (GameManager.Instance.GetGameState)
            {
                case GameState.Playing:
                    if (lastState == GameState.LoadingSubMaps)
                    {
                        LoadSystem();
                        WeatherCheckRainDetails();
                    }

                    if (lastState == GameState.GoingInsideOrOutside)
                    {
                        ExecuteLightChanges();
                    }

                    lastState = GameManager.Instance.GetGameState;
                    break;
                case GameState.SleepMode:
                    lastState = GameManager.Instance.GetGameState;
                    break;
                case GameState.PlayerFainted:
                    if (lastState == GameState.LoadingSubMaps)
                    {
                        LoadSystem();
                        ExecuteLightChanges();
                    }

                    lastState = GameManager.Instance.GetGameState;
                    break;
                case GameState.PlayerSailing:
                    lastState = GameManager.Instance.GetGameState;
                    break;
                default:
                    lastState = GameManager.Instance.GetGameState;
                    break;
            }
        }

        /// <summary>
        /// On the first call only, takes the saved date when a PlayerManager exists, or else keeps
        /// the serialized currentDate. It then sets the clock to the whole saved hour, so a saved
        /// hour of 14 restarts at 14:00 and drops the minutes.
        /// </summary>
        public void LoadDateFirst()
        {
            if (!_firstTimeSetup)
            {
                if (PlayerManager.Instance != null)
                    currentDate = PlayerManager.Instance.GetSavedDataWorld.GetCurrentDate;

                currentTimeOfDay = currentDate.hour;
                _firstTimeSetup = true;
            }
        }

        /// <summary>
        /// Loads the date if needed, then shows only the current season's effect. It re-checks day
        /// or night, refreshes terrain layers, HUD and season listeners through UpdateDateGraphics,
        /// and ends by broadcasting the night flag even if it did not change.
        /// </summary>
        public void LoadSystem()
        {
            LoadDateFirst();

            for (int i = 0; i < seasonPostProcessing.Length; i++)
            {
                seasonPostProcessing[i].SetActive(false);
            }
            seasonPostProcessing[currentDate.season.GetHashCode()].SetActive(true);

            GetAllPropsBuildingsGrass();
            UpdateDateGraphics();
            UpdateDayNightChange();
            ExecuteLightChanges();
        }

        /// <summary>
        /// Only in play mode, only for single player or the master client, and only with
        /// GameManager's debug toggle on. F9 forces the next day and F10 forces the next month.
        /// </summary>
        private void HandleDebugs()
        {
            if (!Application.isPlaying)
                return;

                if (!IsMultiplayer || IsMasterClient)
                {
                    if (GameManager.Instance.GetDebugToggle)
                    {
                        if (Input.GetKeyDown(KeyCode.F9))
                        {
                            UpdateDayNightCycle(false, true);
                        }
                        if (Input.GetKeyDown(KeyCode.F10))
                        {
                            UpdateDayNightCycle(true, false);
                        }
                    }
                }
        }

        public bool IsItWinter => currentDate.season == Season.Winter;

        /// <summary>
        /// The thunder fade runs before the multiplayer gate, so every client fades a strike. It
        /// loses 10 per scaled second, so the drop from 5 to 1 takes 0.4 s at normal speed.
        /// </summary>
        private void HandleWeather()
        {
            if (!Application.isPlaying)
                return;

            if (weatherThunderIntensity > 1f)
            {
                weatherThunderIntensity -= Time.deltaTime * 10 * GetFullDayTimeScale;

                if (weatherThunderIntensity <= 1f)
                {
                    weatherThunderIntensity = 1f;
                }
            }

        if (IsMultiplayer)
        {
            if (GameManager.Instance.GetGameState == GameState.Online_PreparingGame)
                return;

            if (!IsMasterClient)
                return;
        }

            // While weather lasts, its length and the thunder countdown both run, and the return
            // keeps the wait timer frozen. Thunder is skipped in winter, and option 2 ends the
            // weather when its time runs out.
            if (weatherHappeningTimer > 0f)
            {
                weatherHappeningTimer -= Time.deltaTime * (GetFullDayTimeScale);
                weatherThunderTimer -= Time.deltaTime * (GetFullDayTimeScale);

                if (weatherThunderTimer <= 0f)
                {
                    if (currentDate.season != Season.Winter)
                    WeatherCastThunder();
                }

                if (weatherHappeningTimer <= 0f)
                {
                    WeatherStartOrStop(2);
                }
                return;
            }

            weatherWaitTimer -= Time.deltaTime * (GetFullDayTimeScale);

            if (weatherWaitTimer <= 0f)
            {
                WeatherStartOrStop(0);
            }
        }

        // option 0 = roll the dice, 1 = set rain or snow, 2 = back to normal
        public void WeatherStartOrStop(int option)
        {
            // The integer overload of Random.Range excludes the maximum, so the roll is 0 to 99.
            int DiceRoll = UnityEngine.Random.Range(0, 100);

            if (isRainingOrSnowing || option == 2)
            {
                weatherHappeningTimer = 0f;
                DiceRoll = 105;
            }

            if (DiceRoll <= weatherChance || option == 1)
            {

                isRainingOrSnowing = true;

                weatherHappeningTimer = UnityEngine.Random.Range(weatherMinWaitTimer, weatherMinWaitTimer * 1.4f);

                // Only the master strikes thunder at once and sends the toggle to the others. In
                // single player the first strike comes from HandleWeather once weatherThunderTimer
                // is at or below zero.
                if (IsMultiplayer && IsMasterClient)
                {
                    if (currentDate.season != Season.Winter)
                    {
                        WeatherCastThunder();
                    }
                    GameManager.Instance.Online_WeatherSendToggle(true);
                }
            } else
            {
                isRainingOrSnowing = false;
                if (IsMultiplayer && IsMasterClient)
                {
                    GameManager.Instance.Online_WeatherSendToggle(false);
                }
            }

            WeatherCheckRainDetails();
            WeatherCheckActivation(lastAmbientType);
            OnWeatherChanged?.Invoke();

            weatherWaitTimer = UnityEngine.Random.Range(weatherMinWaitTimer, weatherMaxWaitTimer);
        }

        /// <summary>
        /// Picks the next strike 15 to 59 scaled seconds away, multiplies sun and moon by 5 for
        /// HandleWeather to fade, and plays a random thunder clip. The master also tells the other
        /// clients.
        /// </summary>
        public void WeatherCastThunder()
        {
            weatherThunderTimer = UnityEngine.Random.Range(15, 60);
            weatherThunderIntensity = 5f;
            weatherThunderSfx.clip = weatherThunderClips[UnityEngine.Random.Range(0, weatherThunderClips.Length)];
            weatherThunderSfx.Play();

            if (IsMultiplayer && IsMasterClient)
            {
                GameManager.Instance.Online_WeatherThunderSend();
            }
        }

        /// <summary>
        /// Moves both weather effects under newParent and zeroes their local offset and rotation,
        /// so they follow that transform exactly.
        /// </summary>
        public void WeatherMoveAssetsToPlayer(Transform newParent)
        {
            weatherRainVfx.transform.SetParent(newParent);
            weatherSnowVfx.transform.SetParent(newParent);

            weatherRainVfx.transform.localPosition = Vector3.zero;
            weatherRainVfx.transform.localRotation = Quaternion.identity;

            weatherSnowVfx.transform.localPosition = Vector3.zero;
            weatherSnowVfx.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Indoors, visuals and rain post-processing are turned off and the indoor or cave clips
        /// are selected, with snow playing in winter and rain otherwise. Outdoors with weather, the
        /// outdoor clips are used and snow or rain visuals are chosen by season; only rain turns on
        /// the rain post-process. Outdoors without weather, every effect and sound is stopped.
        /// </summary>
        private void WeatherCheckActivation(SceneAmbientType ambient)
        {
            if (ambient != SceneAmbientType.Outdoor)
            {
                weatherRainVfx.SetActive(false);
                weatherSnowVfx.SetActive(false);
                postProcessingRain.SetActive(false);
                if (ambient == SceneAmbientType.IndoorCave)
                {
                    weatherRainSfx.clip = weatherRainClips[2];
                }
                else
                {
                    weatherRainSfx.clip = weatherRainClips[1];
                }

                weatherSnowSfx.clip = weatherSnowClips[1];

                if (isRainingOrSnowing)
                {
                    if (currentDate.season == Season.Winter)
                    {
                        if (!weatherSnowSfx.isPlaying)
                            weatherSnowSfx.Play();

                        weatherRainSfx.Stop();
                        return;
                    } else
                    {
                        if (!weatherRainSfx.isPlaying)
                            weatherRainSfx.Play();

                        weatherSnowSfx.Stop();
                        return;
                    }
                }

            } else
            {
                if (isRainingOrSnowing)
                {
                    weatherRainSfx.clip = weatherRainClips[0];
                    weatherSnowSfx.clip = weatherSnowClips[0];
                    if (currentDate.season == Season.Winter)
                    {
                        weatherRainVfx.SetActive(false);
                        weatherSnowVfx.SetActive(true);

                        if (!weatherSnowSfx.isPlaying)
                            weatherSnowSfx.Play();

                        weatherRainSfx.Stop();
                        return;
                    }
                    else // Spring, Summer or Fall
                    {
                        weatherRainVfx.SetActive(true);
                        weatherSnowVfx.SetActive(false);
                        postProcessingRain.SetActive(true);

                        if (!weatherRainSfx.isPlaying)
                            weatherRainSfx.Play();

                        weatherSnowSfx.Stop();
                        return;
                    }
                } else
                {
                    weatherRainVfx.SetActive(false);
                    weatherSnowVfx.SetActive(false);
                    postProcessingRain.SetActive(false);
                    weatherRainSfx.Stop();
                    weatherSnowSfx.Stop();
                }

            }
        }
        /// <summary>
        /// Turns every per-terrain detail off. Then, only for rain outside winter, it turns on the
        /// entry matching the current world scene point. If that index is outside the array, none
        /// stays on.
        /// </summary>
        private void WeatherCheckRainDetails()
        {
            for (int i = 0; i < weatherRainDetailsPerTerrain.Length; i++)
            {
                weatherRainDetailsPerTerrain[i].SetActive(false);
            }

            if (!isRainingOrSnowing)
                return;

            if (currentDate.season == Season.Winter)
                return;

            for (int i = 0; i < weatherRainDetailsPerTerrain.Length; i++)
            {
                if ((int)GameManager.Instance.GetLastWorldScenePoint == i)
                {
                    weatherRainDetailsPerTerrain[i].SetActive(true);
                    return;
                }
            }
        }

        /// <summary>
        /// Sun and moon are lit only outdoors. Outdoors shows the seasonal effects and the night
        /// effect when nightTime is set. Indoors shows the indoor effect plus the one special
        /// matching the ambient type, and turns off the night effect. Weather sound and visuals are
        /// then refreshed for the new ambient.
        /// </summary>
        public void IndoorSceneToggle(SceneAmbientType indoorType)
        {
            lastAmbientType = indoorType;
            sunLight.enabled = (lastAmbientType == SceneAmbientType.Outdoor);
            moonLight.enabled = (lastAmbientType == SceneAmbientType.Outdoor);

            if (lastAmbientType == SceneAmbientType.Outdoor)
            {
                postProcessingSeasons.SetActive(true);
                postProcessingIndoors.SetActive(false);
                postProcessNight.SetActive(nightTime);
            }
            else // Indoors
            {
                postProcessingSeasons.SetActive(false);
                postProcessingIndoors.SetActive(true);
                for (int i = 0; i < postProcessingSpecials.Length; i++)
                {
                    postProcessingSpecials[i].SetActive(false);
                }
                postProcessingSpecials[indoorType.GetHashCode() - 1].SetActive(true);
                postProcessNight.SetActive(false);
            }

            WeatherCheckActivation(lastAmbientType);
        }

        public void PlayerSleepToggle(bool isSleeping)
        {
            postProcessSleeping.SetActive(isSleeping);
        }

        /// <summary>
        /// The day length is chosen from the game state, and states other than the four listed keep
        /// the previous value. Single player or the master then advances the clock, checks rollover
        /// and sends the time to clients. Every client then turns the sun, blends the lights and
        /// refreshes the date fields and HUD.
        /// </summary>
        private void HandleHourSimulation()
        {
            if (!Application.isPlaying && !executeInEditor)
                return;

        if (IsMultiplayer && GameManager.Instance.GetGameState == GameState.Online_PreparingGame)
            return;

            if (GameManager.Instance.GetGameState == GameState.Playing)
            {
                secondsToFullDay = originalSecondsToFullDay; // make sure we're always using the original time for days, except when asleep
            }
            else if (GameManager.Instance.GetGameState == GameState.SleepMode || GameManager.Instance.GetGameState == GameState.PlayerFainted || GameManager.Instance.GetGameState == GameState.PlayerSailing)
            {
                // In multiplayer, only SleepMode with the player asleep speeds time up, while
                // fainting and sailing run at normal speed. In single player, any of the three
                // states speeds up whenever the player is sleeping.
                if (IsMultiplayer)
                {
                    if (GameManager.Instance.GetGameState == GameState.SleepMode)
                    {
                        if (GameManager.Instance.GetPlayerIsSleeping)
                        {
                            secondsToFullDay = originalSecondsToFullDay / timeFastForwardSpeed;
                        }
                        else
                        {
                            secondsToFullDay = originalSecondsToFullDay;
                        }
                    }
                    else
                    {
                        secondsToFullDay = originalSecondsToFullDay;
                    }
                }
                else
                {
                    if (GameManager.Instance.GetPlayerIsSleeping)
                    {
                        secondsToFullDay = originalSecondsToFullDay / timeFastForwardSpeed;
                    }
                    else
                    {
                        secondsToFullDay = originalSecondsToFullDay;
                    }
                }
            }

            if (!IsMultiplayer || IsMasterClient)
            {
                if (!_realTimeCyclePaused)
                {
                    // With the defaults the clock gains 24 / 1500 = 0.016 hours per real second,
                    // one game hour per 62.5 s, or about 4.2 s while sleeping at 15x.
                    currentTimeOfDay += (Time.deltaTime * (hoursPerDay / secondsToFullDay) * dayCycleSpeed);
                }
                UpdateDayNightCycle(false, false);
                if (IsMultiplayer)
                {
                    GameManager.Instance.Online_DayCycle_CurrentTimeOfDay(currentTimeOfDay);
                }
            }

            // The pitch is fraction * 360 - 90: 6:00 gives 0 degrees at the horizon, 12:00 gives
            // 90 overhead, 18:00 gives 180, and midnight gives -90 below.
            float sunRotation = currentTimeOfDay / hoursPerDay;
            sunTransform.localRotation = Quaternion.Euler((sunRotation * 360f) - 90, sunRotationY, 0f);

            if (currentTimeOfDay <= dawnStartTime || currentTimeOfDay >= nightStarTime)
            {
                // With the target as first argument, Mathf.Lerp returns target + (current -
                // target) * t. At 60 fps with changesSmoothDamp 0.5, t is about 0.008, so the
                // multiplier lands almost on its target each frame.
                sunIntensityMultiplier = Mathf.Lerp(0, sunIntensityMultiplier, Time.deltaTime * changesSmoothDamp);
                moonIntensityMultiplier = Mathf.Lerp(moonDefaultIntensity, moonIntensityMultiplier, Time.deltaTime * changesSmoothDamp);
            }
            else
            {
                 if (currentDate.season != Season.Winter)
                {
                    sunIntensityMultiplier = Mathf.Lerp(sunDefaultIntensity, sunIntensityMultiplier, Time.deltaTime * changesSmoothDamp);
                }
                else
                {
                    sunIntensityMultiplier = Mathf.Lerp(sunDefaultIntensity - 0.5f, sunIntensityMultiplier, Time.deltaTime * changesSmoothDamp);
                }

                moonIntensityMultiplier = Mathf.Lerp(0, moonIntensityMultiplier, Time.deltaTime * changesSmoothDamp);
            }

            // Picks the ambient target by hour band: night before dawn or from nightStarTime on,
            // dawn until morningStartTime, dusk from duskStartTime until night, and day otherwise.
            // Here the current colour comes first, so each frame covers only about 0.8% of the gap
            // and the change is gradual.
            if (currentTimeOfDay < dawnStartTime || currentTimeOfDay >= nightStarTime)
            {
                currentAmbientLight = Color.Lerp(currentAmbientLight, nightAmbientLight, Time.deltaTime * changesSmoothDamp);
            } else if (currentTimeOfDay >= dawnStartTime && currentTimeOfDay < morningStartTime)
            {
                currentAmbientLight = Color.Lerp(currentAmbientLight, dawnAmbientLight, Time.deltaTime * changesSmoothDamp);
            } else if(currentTimeOfDay >= duskStartTime && currentTimeOfDay < nightStarTime)
            {
                currentAmbientLight = Color.Lerp(currentAmbientLight, duskAmbientLight, Time.deltaTime * changesSmoothDamp);
            }
            else
            {
                currentAmbientLight = Color.Lerp(currentAmbientLight, dayAmbientLight, Time.deltaTime * changesSmoothDamp);
            }

            // Final intensity is base times time-of-day multiplier times thunder factor, with the
            // winter base 0.5 lower.
            if (currentDate.season != Season.Winter)
            {
                sunLight.intensity = sunDefaultIntensity * sunIntensityMultiplier * weatherThunderIntensity;
            } else
            {
                sunLight.intensity = (sunDefaultIntensity - 0.5f) * sunIntensityMultiplier * weatherThunderIntensity;
            }

            moonLight.intensity = moonDefaultIntensity * moonIntensityMultiplier * weatherThunderIntensity;
            RenderSettings.ambientLight = currentAmbientLight;

            // A time of 13.75 becomes hour 13 and minute 45. Clients that only receive
            // currentTimeOfDay derive the same fields.
            currentDate.hour = (int)Mathf.Floor(currentTimeOfDay);
            currentDate.minute = (int)Mathf.Floor(60 * (currentTimeOfDay - Mathf.Floor(currentTimeOfDay)));
            UpdateDayNightChange();
            UpdateHourOnUi();
        }

        /// <summary>
        /// Natural rollover happens only for single player or the master, while either force flag
        /// works for any role. Any rollover sets the clock to midnight for the master, adds a day
        /// and resets daily finances. Going past daysPerMonth, or forcing a month, sets day 1 of
        /// the next month, and going past monthsPerYear wraps to month 1 of the next year. Outside
        /// the demo the season then follows the month, after which graphics refresh and GameManager
        /// is told the day turned over.
        /// </summary>
        public void UpdateDayNightCycle(bool forceNextMonth, bool forceNextDay)
        {
            if (!Application.isPlaying)
                return;

            if ( ((currentTimeOfDay >= hoursPerDay && (!IsMultiplayer || IsMasterClient))) || forceNextMonth || forceNextDay)
            {
                if (!IsMultiplayer || IsMasterClient)
                currentTimeOfDay = 0;

                currentDate.day++;

                GameManager.Instance.PlayerFinanceResetDaily();

                // The master announces a plain day change only when no month change follows. A
                // month change is announced separately below.
                if (IsMultiplayer && (currentDate.day <= daysPerMonth) && !forceNextMonth && IsMasterClient)
                {
                    GameManager.Instance.Online_DayCycle_ForceDayChange();
                }
                if (currentDate.day > daysPerMonth || forceNextMonth)
                {
                    if (IsMultiplayer && IsMasterClient)
                    {
                        GameManager.Instance.Online_DayCycle_ForceMonthChange();
                    }
                    GetAllPropsBuildingsGrass();
                    currentDate.day = 1;
                    currentDate.month++;

                    GameManager.Instance.PlayerFinanceResetMonthly();
                     
                    if (currentDate.month > monthsPerYear)
                    {
                        currentDate.month = 1;
                        currentDate.year++;

                        GameManager.Instance.PlayerFinanceResetYearly();
                    }
                }

                // In the demo the season is never changed here, so it keeps whatever was loaded.
                if (!IsGameDemo)
                {
                    if (currentDate.month == 1)
                    {
                        currentDate.season = Season.Spring;
                    }
                    else if (currentDate.month == 2)
                    {
                        currentDate.season = Season.Summer;
                    }
                    else if (currentDate.month == 3)
                    {
                        currentDate.season = Season.Fall;
                    }
                    else
                    {
                        currentDate.season = Season.Winter;
                    }
                }

                UpdateDateGraphics();

                GameManager.Instance.DayTurnOver(forceNextDay);
            }
        }

        /// <summary>
        /// The seasonal effect switch runs even in edit mode. The rest only runs while playing:
        /// season and night listeners are notified, every terrain gets the snow, fall or normal
        /// layers, weather visuals switch between snow and rain, and the HUD date is refreshed.
        /// </summary>
        private void UpdateDateGraphics()
        {
            for (int i = 0; i < seasonPostProcessing.Length; i++)
            {
                seasonPostProcessing[i].SetActive(false);
            }
            seasonPostProcessing[currentDate.season.GetHashCode()].SetActive(true);

            if (!Application.isPlaying)
            {
                Debug.Log("Snow mode can only be on in play mode.");
                return;
            }

            OnSeasonChanged?.Invoke(currentDate.season);
            OnDayNightChange?.Invoke(nightTime);

            if (currentDate.season == Season.Winter)
            {
                for (int i = 0; i < terrainDataList.Length; i++)
                {
                    terrainDataList[i].terrainLayers = terrainLayersSnow;
                }
            }
            else if (currentDate.season == Season.Fall)
            {
                for (int i = 0; i < terrainDataList.Length; i++)
                {
                    terrainDataList[i].terrainLayers = terrainLayersFall;
                }
            }
            else
            {
                for (int i = 0; i < terrainDataList.Length; i++)
                {
                    terrainDataList[i].terrainLayers = terrainLayersNormal;
                }
            }

            WeatherCheckActivation(lastAmbientType);
            UpdateDateAndHourUi();
        }

        /// <summary>
        /// checks whether or not its night time and if previous night time state was different
        /// (if at night now and previous state was day, etc) and executes if changed
        /// </summary>
        private void UpdateDayNightChange()
        {
            if (!Application.isPlaying)
                return;

            // The hour is rounded, so with the defaults day starts at 5:30 (rounds to 6) and night
            // starts at 17:30 (rounds to 18).
            float CurrentHour = Mathf.Round(currentTimeOfDay);
            if (CurrentHour >= dawnStartTime && CurrentHour < duskStartTime && nightTime == true) // if waking up
            {
                nightTime = false;
                ExecuteDayNightChanges();
            }
            else if (CurrentHour >= dawnStartTime && CurrentHour < duskStartTime)
            {
                // do nothing
            }
            else
            {
                if (nightTime == false) // if going to sleep
                {
                    nightTime = true;
                    ExecuteDayNightChanges();
                }
            }
        }

        /// <summary>
        /// The night effect is only shown outdoors. Music is switched for day or night, and
        /// listeners get the new flag.
        /// </summary>
        private void ExecuteDayNightChanges()
        {
                if (lastAmbientType == SceneAmbientType.Outdoor)
                {
                    postProcessNight.SetActive(nightTime);
                } else
                {
                    postProcessNight.SetActive(false);
                }

                GameManager.Instance.Game_AudioMusicDayNightSet();

                ExecuteLightChanges();
        }

        /// <summary>
        /// Re-sends the current night flag without checking for a change, so listeners can resync
        /// after loading or changing scenes.
        /// </summary>
        private void ExecuteLightChanges()
        {
            OnDayNightChange?.Invoke(nightTime);
        }

        private void UpdateHourOnUi()
        {
            playerHud.UpdateHourOnly(GetHourFormat());
        }

        /// <summary>
        /// Sends the year, the month/day string, the hour text and the season to the HUD, only
        /// while playing.
        /// </summary>
        public void UpdateDateAndHourUi()
        {
            if (Application.isPlaying)
                playerHud.UpdateDateAndHour(GetCurrentDate.year.ToString(), GetDateForHud(currentDate.month, currentDate.day), GetHourFormat(), currentDate.season);
        }

        public void SetSimulationPause(bool toggle)
        {
            _realTimeCyclePaused = toggle;
        }

        /// <summary>
        /// Only re-evaluates the day/night state, which may fire the night change and its events.
        /// </summary>
        private void GetAllPropsBuildingsGrass()
        {
            UpdateDayNightChange();
        }

        /// <summary>
        /// Builds localized text with labels from Language_GetTextById and two-digit month and day,
        /// for example year 5, month 03, day 07.
        /// </summary>
        public string GetDateFormat(int year, int month, int day)
        {
            string date = Language_GetTextById("year") + " " + year.ToString();
            date = date + ", " + Language_GetTextById("month") + " " + month.ToString("00");
            date = date + ", " + Language_GetTextById("day") + " " + day.ToString("00");
            return date;
        }
        /// <summary>
        /// Month 3, day 7 gives "03/07".
        /// </summary>
        public string GetDateForHud(int month, int day)
        {
            return month.ToString("00") + "/" + day.ToString("00");
        }
        /// <summary>
        /// returns a string of hour format "-:--"
        /// </summary>
        private string GetHourFormat()
        {
            int HourFormat = currentDate.hour;
            if (!GetHourFormat24hSettings)
            {
                if (currentDate.hour > 12)
                {
                    HourFormat = currentDate.hour - 12;
                }
            }

            string hour = HourFormat.ToString("00") + ":";
            string minutes = currentDate.minute.ToString("00");
            if (minutes == "60")
            {
                minutes = "59";
            }

            string result = hour + minutes + (GetHourFormat24hSettings ? "" : (currentDate.hour >= 12 ? "pm" : "am"));
            return result;
        }

        public float GetCurrentTimeOfDay => currentTimeOfDay;
        /// <summary>
        /// Writes the clock without clamping. For single player or the master, a value at or above
        /// hoursPerDay rolls the day over on the next simulated frame.
        /// </summary>
        public void SetCurrentTimeOfDay(float setValue)
        {
            currentTimeOfDay = setValue; 
        }
        public DateData GetCurrentDate => currentDate;
        public int GetMonthsPerYear => monthsPerYear;
        public int GetDaysPerMonth => daysPerMonth;
        public float GetHoursPerDay => hoursPerDay;
        public bool GetIsItNight => nightTime;
    }
}
