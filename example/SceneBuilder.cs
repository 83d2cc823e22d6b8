/*
 * Recreates the game's scene in code. Build clears the host, resets VoodooSauce and seeds Random,
 * then makes two inactive roots: "Scene" for live objects and "Prefabs" for templates that the
 * managers instantiate. It adds the ball, the cameras, every manager on one object, the tower
 * settings, the skins and every panel. Public fields are filled directly and private serialized
 * ones through Set, and only then is the scene activated and the starting panels opened. The Add
 * helpers create each object under a parent with its components, while Platform, Decal, PopUp,
 * Clip and Pack supply blank meshes, sprites and named clips.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wooplex.Panels;

/// <summary>
/// Creates in code what the game's scene holds, with blank placeholders for its art and sounds,
/// sets the fields as the scene would, then activates it. The start and the tests both use it.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// The radius of each platform's ring of parts; the ball starts at this distance from the axis,
    /// over the part at angle π.
    /// </summary>
    public const float RingRadius = 2;
    /// <summary>
    /// The height of the first platform; generation starts here and works downward.
    /// </summary>
    public const float TowerTop = 0;

    /// <summary>
    /// The root of every live object, kept inactive until Build has set all fields.
    /// </summary>
    private static Transform scene;
    /// <summary>
    /// The root of the templates; it stays inactive, so the objects under it never run and serve
    /// only to be copied.
    /// </summary>
    private static Transform prefabs;

    public static void Build()
    {
        Host.Clear();
        VoodooSauce.Reset();
        // A fixed seed, so each build draws the same random numbers and every run repeats.
        Random.InitState(1);

        scene = new GameObject("Scene").transform;
        // Components added to an inactive object do not wake until it is activated, so the fields
        // set below are in place first.
        scene.gameObject.SetActive(false);
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        // The ball comes first so that its starting position is taken before the first game starts.
        GameObject ball = Add("Ball", scene, typeof(MeshRenderer), typeof(Rigidbody), typeof(SphereCollider),
            typeof(MoveOnTopOfSegmentBehaviour), typeof(SegmentBreakerBehaviour), typeof(JumpingBehaviour));
        // The position (0, 1.5, -2) is 1.5 above the top platform and straight over its part at
        // angle π, which sits at z = cos(π) × 2 = -2.
        ball.transform.position = new Vector3(0, TowerTop + 1.5f, -RingRadius);
        ball.GetComponent<SphereCollider>().radius = 0.25f;
        ball.GetComponent<MeshRenderer>().sharedMaterial = new Material();
        JumpingBehaviour jumping = ball.GetComponent<JumpingBehaviour>();
        jumping.MaxSpeed = 10;
        jumping.DashDownSpeed = 10;
        jumping.ExtraGravity = 10;
        jumping.JumpForce = 6;
        jumping.JumpSound = Clip("Jump");
        // Two clips, "Jump 0" and "Jump 1", taken in turn.
        jumping.JumpPack = Pack("Jump", 2);
        SegmentBreakerBehaviour breaker = ball.GetComponent<SegmentBreakerBehaviour>();
        breaker.DecalPrefab = Decal();
        breaker.PerfectDrainSpeed = 0.05f;

        // The MainCamera tag is what Camera.main looks for.
        Add("Main Camera", scene, typeof(Camera)).tag = "MainCamera";
        CameraTargetBehaviour cameraTarget = Add<CameraTargetBehaviour>("Camera Target", scene);
        cameraTarget.Ball = ball.transform;
        // A child of the camera target, so it moves down with it.
        Add("Deletion Point", cameraTarget.transform).tag = "DeletionPoint";

        // Every manager shares this object, so AudioManager's GetComponent<AudioSource>() finds
        // the AudioSource added here.
        GameObject managers = Add("Managers", scene, typeof(AudioSource), typeof(GameManager), typeof(LevelManager),
            typeof(ScoreManager), typeof(AudioManager), typeof(HapticManager), typeof(LeaderboardManager),
            typeof(AdsManager), typeof(SkinsManager), typeof(SegmentsManager), typeof(GenerationManager),
            typeof(PerfectManager), typeof(StackFallManager));
        BuildSkins(managers.GetComponent<SkinsManager>(), ball);
        BuildTower(managers.GetComponent<SegmentsManager>(), managers.GetComponent<GenerationManager>(), ball);

        PerfectManager perfectManager = managers.GetComponent<PerfectManager>();
        perfectManager.PerfectSound = Clip("Perfect");
        // Not solid: the parts of this prefab get no collider and no Jump Platform tag.
        perfectManager.DestroyAnimationPrefab = Platform("Destroy Animation", typeof(DestroyAnimationBehaviour), false);

        StackFallManager stackFall = managers.GetComponent<StackFallManager>();
        stackFall.Beeps = Pack("Beep", 4);
        stackFall.DeathSound = Clip("Death");
        stackFall.LevelCompleteSound = Clip("Level Complete");
        stackFall.PositiveDieParticles = Add<ParticleSystem>("Positive Die Particles", scene);
        stackFall.DieParticles = Add("Die Particles", scene, typeof(MeshRenderer), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        stackFall.DieParticles.GetComponent<Renderer>().sharedMaterial = new Material();
        stackFall.FinishCamera = Add("Finish Camera", scene);
        // Both cameras start off; Program reads FinishCamera's state after a level is passed.
        stackFall.FinishCamera.SetActive(false);
        stackFall.DashFollowCamera = Add("Dash Follow Camera", scene);
        stackFall.DashFollowCamera.SetActive(false);
        stackFall.CameraTarget = cameraTarget;
        stackFall.GenerationManager = managers.GetComponent<GenerationManager>();

        // The panels are built while the scene is still inactive; PerfectPanel needs the ball's
        // transform.
        BuildPanels(ball);

        // Wakes every component at once; the panels stay closed because Panel set each one's own
        // object inactive.
        scene.gameObject.SetActive(true);
        // Only these five panels start open; the others stay closed until game code opens them.
        PanelManager.Open<InputPanel>();
        PanelManager.Open<ScorePanel>();
        PanelManager.Open<LevelProgressPanel>();
        PanelManager.Open<UIPanel>();
        PanelManager.Open<StartPanel>();
    }

    private static void BuildSkins(SkinsManager skins, GameObject ball)
    {
        skins.Ball = ball.GetComponent<Renderer>();
        skins.Background = Add<Image>("Background", scene);
        // Two skins: a red ball with blue blocks, and a green ball with white blocks.
        skins.Skins = new List<Skin> { Skin(new Color(1, 0.3f, 0.3f), new Color(0.2f, 0.6f, 1)), Skin(Color.green, Color.white) };
    }

    private static Skin Skin(Color ball, Color block)
    {
        Skin skin = new Skin();
        skin.BallColor = ball;
        skin.BlockColor = block;
        skin.ObstacleColor = Color.black;
        // One sprite, for the background only, and two gradients, for the background and the
        // tower; DestroyAnimationBehaviour reads the tower gradient.
        skin.Sprites = new List<SkinSprite> { new SkinSprite { SkinColorType = SkinColorType.Background, Sprite = new Sprite() } };
        skin.Gradients = new List<SkinGradient>
        {
            new SkinGradient { SkinColorType = SkinColorType.Background, Gradient = Gradient(Color.white, Color.gray) },
            new SkinGradient { SkinColorType = SkinColorType.Tower, Gradient = Gradient(block, Color.blue) }
        };
        return skin;
    }

    private static Gradient Gradient(Color from, Color to)
    {
        Gradient gradient = new Gradient();
        // Keys at times 0 and 1, so Evaluate(0.5) gives the colour halfway between the two.
        gradient.colorKeys = new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) };
        return gradient;
    }

    private static void BuildTower(SegmentsManager segments, GenerationManager generation, GameObject ball)
    {
        segments.GenerationManager = generation;
        segments.ScaleCurvces = new[] { new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1.2f)) };
        // Two settings: from level 0 one obstacle per platform, from level 1 four.
        // GenerationManager passes ObstacleCount to SetObstacles for each platform it spawns.
        segments.Segments = new List<SegmentsSettings>
        {
            new SegmentsSettings { StartLevel = 0, DecalSizeY = 0.01f, Prefab = Platform("Platform", typeof(SegmentBehaviour), true), ObstacleCount = 1 },
            new SegmentsSettings { StartLevel = 1, DecalSizeY = 0.01f, Prefab = Platform("Hard Platform", typeof(SegmentBehaviour), true), ObstacleCount = 4 }
        };
        // Generation starts at its own height, so the first platform is at y 0 and each next one
        // is SegmentSpacing, 1, lower.
        generation.transform.position = new Vector3(0, TowerTop, 0);
        generation.SegmentSpacing = 1;
        generation.Ball = ball.transform;
        generation.CentreCylinderPrefab = Add<CentreCylinderBehaviour>("Centre Cylinder", prefabs);
        // GenerationManager sets this renderer's material to the tower's shared material on each
        // copy.
        generation.CentreCylinderPrefab.gameObject.AddComponent<MeshRenderer>();
        GameObject finish = Add("Finish", prefabs, typeof(BoxCollider), typeof(MeshRenderer));
        finish.tag = "finish";
        // The collider is 6 × 0.4 × 6 and reaches 3 from the axis, past the parts' outer edge at 2
        // + 0.6 = 2.6.
        finish.GetComponent<BoxCollider>().size = new Vector3(2 * RingRadius + 2, 0.4f, 2 * RingRadius + 2);
        generation.FinishPrefab = finish;
    }

    /// <summary>
    /// A ring of twelve parts round the tower's axis, as the platform mesh stands round it; solid
    /// parts are boxes that the ball lands on.
    /// </summary>
    private static GameObject Platform(string name, System.Type behaviour, bool solid)
    {
        GameObject platform = Add(name, prefabs, behaviour);
        // Part i stands at angle i × 30°: part 0 at (0, 0, 2), part 3 at (2, 0, 0), part 6 at (0,
        // 0, -2).
        for (int i = 0; i < 12; i++)
        {
            GameObject part = Add("Part", platform.transform, typeof(MeshRenderer));
            float angle = i * Mathf.PI / 6;
            part.transform.localPosition = new Vector3(Mathf.Sin(angle) * RingRadius, 0, Mathf.Cos(angle) * RingRadius);
            part.GetComponent<MeshRenderer>().sharedMaterial = new Material();
            if (solid)
            {
                // The parts keep their default rotation, so every box lies along the world axes:
                // 1.2 along x and 0.8 along z.
                part.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.4f, 0.8f);
                part.tag = "Jump Platform";
            }
        }
        return platform;
    }

    private static DecalBehaviour Decal()
    {
        DecalBehaviour decal = Add("Decal", prefabs, typeof(MeshRenderer), typeof(DecalBehaviour)).GetComponent<DecalBehaviour>();
        decal.GetComponent<MeshRenderer>().sharedMaterial = new Material();
        decal.Sprites.Add(new Sprite());
        return decal;
    }

    private static void BuildPanels(GameObject ball)
    {
        // The input panel has no fields to set; Program sends its pointer events.
        Panel<InputPanel>();

        StartPanel start = Panel<StartPanel>();
        start.LevelCompleteText = Text(start);
        start.CrossPromoGameObject = Add("Cross Promo", start.transform);

        ScorePanel score = Panel<ScorePanel>();
        score.Content = Add("Content", score.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        score.ScoreText = Text(score);
        score.BestScoreText = Text(score);
        score.ScorePopupTextPrefab = PopUp("Score Popup");
        score.PerfectPopupTextPrefab = PopUp("Perfect Popup");

        PerfectPanel perfect = Panel<PerfectPanel>();
        perfect.FillImage = Add<Image>("Fill", perfect.transform);
        perfect.BackgroundImage = Add<Image>("Background", perfect.transform);
        perfect.PerfectText = Text(perfect);
        perfect.HitCountText = Text(perfect);
        perfect.ball = ball.transform;

        DiePanel die = Panel<DiePanel>();
        die.BestScoreText = Text(die);
        die.ScoreText = Text(die);
        die.CompleteAmountText = Text(die);
        die.LevelText = Text(die);
        die.TimerImage = Add<Image>("Timer", die.transform);
        die.ReviveButton = Add("Revive Button", die.transform);
        // Starts hidden; Program checks its state after each death.
        die.ReviveButton.SetActive(false);

        LevelCompletePanel complete = Panel<LevelCompletePanel>();
        complete.CompleteText = Text(complete);
        LevelPassedPanel passed = Panel<LevelPassedPanel>();
        passed.BestScoreText = Text(passed);
        passed.ScoreText = Text(passed);
        passed.CompleteAmountText = Text(passed);
        passed.LevelText = Text(passed);

        LevelProgressPanel progress = Panel<LevelProgressPanel>();
        StageProgressSlider stage = Slider<StageProgressSlider>(progress);
        // These fields are private, so Set writes them through reflection.
        Set(stage, "indicatorsContainer", Add("Indicators", stage.transform).transform);
        Set(stage, "indicatorPrefab", Add<Image>("Indicator", prefabs));
        FillProgressSlider fill = Slider<FillProgressSlider>(progress);
        Set(fill, "slider", Add<Slider>("Slider", fill.transform));
        Set(progress, "stageProgressSlider", stage);
        Set(progress, "fillProgressSlider", fill);

        ABTestPanel abTest = Panel<ABTestPanel>();
        abTest.CohortName = Text(abTest);
        abTest.AdImmunityText = Text(abTest);
        abTest.TimeUntilNextAdText = Text(abTest);
        abTest.DeathsUntilNextAdText = Text(abTest);
        abTest.WinsUntilNextAdText = Text(abTest);
        abTest.GamesUntilNextAdText = Text(abTest);

        ColorListPanel colorList = Panel<ColorListPanel>();
        colorList.TopButton = Add<RawImage>("Top", colorList.transform);
        colorList.BotButton = Add<RawImage>("Bottom", colorList.transform);
        colorList.TowerTopButton = Add<RawImage>("Tower Top", colorList.transform);
        colorList.TowerBotButton = Add<RawImage>("Tower Bottom", colorList.transform);
        colorList.Backgrounds = new List<Sprite> { new Sprite(), new Sprite() };
        ColorPickerPanel colorPicker = Panel<ColorPickerPanel>();
        colorPicker.Preview = Add<Image>("Preview", colorPicker.transform);

        UIPanel ui = Panel<UIPanel>();
        ui.AudioButton = Add<ToggleButtonBehaviour>("Audio Button", ui.transform);
        ui.AudioButton.SriteOn = Add<Image>("On", ui.AudioButton.transform);
        ui.AudioButton.SriteOff = Add<Image>("Off", ui.AudioButton.transform);
        ButtonSettingAnimationBehaviour settingsButton = Add<ButtonSettingAnimationBehaviour>("Settings Button", ui.transform);
        settingsButton.SettingIcon = Add("Icon", settingsButton.transform).transform;
        // Three sub buttons under the settings button.
        for (int i = 0; i < 3; i++)
        {
            settingsButton.SubButtoms.Add(Add("Sub Button", settingsButton.transform).transform);
        }

        // Panels with no fields to set are still created, so GetPanel can find them.
        Panel<MenuPanel>();
        Panel<GamePanel>();
        Panel<NearMissPanel>();
        Panel<NoAdsPanel>();
        Panel<SettingsPanel>();
        Panel<TestButtonsPanel>();
    }

    private static T Panel<T>() where T : Component
    {
        // Named after its type and placed under the scene root.
        T panel = Add<T>(typeof(T).Name, scene);
        // Deactivated at once: a panel counts as closed while its object is inactive, and
        // PanelManager searches inactive objects too.
        panel.gameObject.SetActive(false);
        return panel;
    }

    private static T Slider<T>(LevelProgressPanel panel) where T : ProgressSlider
    {
        T slider = Add<T>(typeof(T).Name, panel.transform);
        // Each slider gets two texts, for the current level and the next.
        Set(slider, "currentLevelIndicator", Text(slider));
        Set(slider, "nextLevelIndicator", Text(slider));
        return slider;
    }

    private static TextPopUp PopUp(string name)
    {
        TextPopUp popUp = Add(name, prefabs, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(TextPopUp)).GetComponent<TextPopUp>();
        // Writes a new default Settings into the private settings field.
        Set(popUp, "settings", new TextPopUp.Settings());
        return popUp;
    }

    private static TextMeshProUGUI Text(Component parent)
    {
        return Add<TextMeshProUGUI>("Text", parent.transform);
    }

    private static AudioClip Clip(string name)
    {
        // The name is all a clip holds here; Program picks out the jump sounds by it.
        return new AudioClip { name = name };
    }

    private static AudioPack Pack(string name, int count)
    {
        // Makes count clips named "name i": Pack("Beep", 4) gives "Beep 0" to "Beep 3".
        AudioPack pack = new AudioPack { Clips = new AudioClip[count] };
        for (int i = 0; i < count; i++)
        {
            pack.Clips[i] = Clip(name + " " + i);
        }
        return pack;
    }

    private static GameObject Add(string name, Transform parent, params System.Type[] components)
    {
        GameObject gameObject = new GameObject(name);
        // Passing false keeps the local position, rotation and scale as they are, so a new object
        // sits at its parent's origin.
        gameObject.transform.SetParent(parent, false);
        foreach (System.Type component in components)
        {
            gameObject.AddComponent(component);
        }
        return gameObject;
    }

    private static T Add<T>(string name, Transform parent) where T : Component
    {
        return Add(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Sets a serialized private field, as the scene file would.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // Walks up the base types, because GetField on a type does not return private fields
        // declared in its base class. The first type that has the field wins; if none does,
        // nothing is set and no error is raised.
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
    }
}
