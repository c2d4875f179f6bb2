/*
 * Builds the SlimeRoad scene entirely in code. Build creates every GameObject, adds the game's
 * scripts and fills their fields with blank clips, sprites and materials, tweens and template
 * objects. Templates made by Part, Ring, Target, Reward and the other helpers are parented under
 * the inactive object held in prefabs, so Build must set that field before it calls any of them.
 * Later steps read what earlier ones made: the colour settings take the jumper's material from the
 * road generator, the road materials are overwritten with the first theme's neon ones, and the
 * mute button reuses the controller's music source.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scene, built in code as the engine would load it. Art is blank: empty clips, sprites and
/// materials, and a plain box for a road part.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Key under which Host registers Build with the SceneManager and then loads the scene.
    /// </summary>
    public const string Name = "SlimeRoad";
    /// <summary>
    /// Every road part template is put on this layer, and the ball's raycast mask is 1 &lt;&lt; 8,
    /// which is 256, so its rays only hit objects on this layer.
    /// </summary>
    public const int RoadLayer = 8;

    // What `show` lists when it is open.
    public static readonly string[] Windows =
    {
        "TapToGo", "WinWindow", "LoseWindow", "SecondChanceWindow", "ShopBalls", "ShopRoads",
        "HGPage0", "HGPage1", "HGItem0Selected", "HGItem1Selected", "HGItem2Selected", "HGItem3Selected",
        "Knife0Icon", "Knife1Icon", "Knife2Icon", "SoundOn", "SoundOff", "LoadingLabel", "Model0", "Model1"
    };

    /// <summary>
    /// Parent of the templates. It is made and switched off at the start of Build, so the templates
    /// under it stay inactive. If a helper ran before it was set, Make would get a null parent and
    /// leave the template active at the scene root.
    /// </summary>
    static Transform prefabs;

    public static void Build()
    {
        prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        // Root for the windows, shops and labels made below; several of their names are listed in
        // Windows, which show checks by name.
        Transform ui = Make("UI").transform;

        // Scripts start in the order they are made here: the generator's Start empties its list of
        // parts, so it comes before the controller's, which builds the first road.
        SlimeRoad_RoadGenerator generator = BuildRoadGenerator();
        SlimeRoad_Controller controller = Make("Controller").AddComponent<SlimeRoad_Controller>();
        Make("AchieveManager").AddComponent<AchieveManager>();
        LanguageTexts texts = Make("LanguageTexts").AddComponent<LanguageTexts>();
        texts.texts = new[] { Text("LevelPassed_01", "Level"), Text("LevelPassed_02", "Completed"), Text("Completed", "Completed") };
        Make("RewardedVideoController").AddComponent<RewardedVideoController>();
        // The currency sound's object gets a null parent, so it sits at the scene root rather than
        // under CustomCurrencyData.
        Make("CustomCurrencyData").AddComponent<Pet.CustomCurrencyData>().sound = Sound("currency", null);
        Make("AdMob").AddComponent<AdMob>();
        Make("RateDialog").AddComponent<RateDialog>();

        // Needs the generator because the jumper materials are taken from its jumper template, so
        // this must run after BuildRoadGenerator.
        SlimeRoad_ColorSettings colors = BuildColorSettings(generator);
        SlimeRoad_MaterialEmission emission = Make("MaterialEmission").AddComponent<SlimeRoad_MaterialEmission>();
        // The emission script gets the generator's own array rather than a copy, so both see the
        // material changes made by the loop below.
        emission.materials = generator.mats;
        // Saved road materials hold the first road's neon emission, the pulse's base colours.
        for (int i = 0; i < generator.mats.Length; i++)
            generator.mats[i].CopyPropertiesFromMaterial(colors.roadMaterialsNeon[0].materials[i]);
        // Runs after the copy, so the colours it takes from the materials are the neon ones and
        // not those of the blank Road0 to Road2 materials.
        emission.SetColorsFromMaterials();
        Make("TweenTimeScale").AddComponent<SlimeRoad_TweenTimeScale>();
        SlimeRoad_ParticleFly trail = Make("FlyTrail").AddComponent<SlimeRoad_ParticleFly>();
        // The trail bit is a template under prefabs, scaled to 0.05 of a unit.
        trail.prefab = Make("TrailBit", prefabs);
        trail.prefab.transform.localScale = Vector3.one * 0.05f;
        trail.max = 100;
        trail.speedResize = 0.1f;
        trail.speedResizeSlow = 0.05f;

        SlimeRoad_Ball ball = BuildBall();
        BuildControllerFields(controller, ui);
        BuildShop(controller, ui);
        BuildHGShop(ui);
        BuildKnifeShop(ui);

        // Must come after BuildControllerFields, which creates controller.musicSound; run any
        // earlier and aSource would be null.
        MuteSound mute = Make("MuteButton", ui).AddComponent<MuteSound>();
        mute.aSource = controller.musicSound;
        // Both icons are children of the button, and their names are listed in Windows, so show
        // can report which one is on.
        mute.soundOn = Make("SoundOn", mute.transform);
        mute.soundOff = Make("SoundOff", mute.transform);

        GameObject reloader = Make("SceneReloader");
        reloader.AddComponent<SceneReloader>();
        LoadingScreen loading = reloader.AddComponent<LoadingScreen>();
        // The label starts empty and hidden; while it is hidden, show leaves LoadingLabel out of
        // its open list.
        loading.label = Label("LoadingLabel", reloader.transform, string.Empty);
        loading.label.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates the road generator and gives it three plain road materials, a box mesh and its
    /// templates: basic and jumper parts, a fly part, a ring, a coin, a floor coin and a target.
    /// </summary>
    static SlimeRoad_RoadGenerator BuildRoadGenerator()
    {
        SlimeRoad_RoadGenerator generator = Make("RoadGenerator").AddComponent<SlimeRoad_RoadGenerator>();
        generator.partsParent = Make("Road").transform;
        generator.mats = new[] { new Material("Road0"), new Material("Road1"), new Material("Road2") };
        generator.mesh = BoxMesh();
        // Called only after the mesh is assigned, the same order Part keeps for each template.
        generator.CalculateVertexInfo();
        // The basic part shares mats[0] by reference, so copying the neon properties into that
        // material in Build changes this template's material too.
        generator.partPrefab = Part("Part", SlimeRoad_Part_Type.Basic, generator.mats[0]);
        generator.partJumperPrefab = Part("Jumper", SlimeRoad_Part_Type.JumpToFly, new Material("Jumper"));
        // The fly part gets no renderer, mesh, collider or road layer, only its length and
        // distances; partLength is set here and on no other part made in this file.
        GameObject fly = Make("FlyPart", prefabs);
        SlimeRoad_Part flyPart = fly.AddComponent<SlimeRoad_Part>();
        flyPart.partLength = 1f;
        flyPart.distanceTake = 0.15f;
        flyPart.maxDistanceLose = 0.35f;
        generator.flyPartPrefab = fly;
        // Only the ring passes true; the coin and the floor coin use the same build with isRing
        // false.
        generator.ringPrefab = Ring("Ring", true);
        generator.coinPrefab = Ring("Coin", false);
        generator.coinFloor = Ring("FloorCoin", false);
        generator.targetPrefab = Target();
        return generator;
    }

    // A road part: a box 1.2 wide, 0.1 deep and 0.2 long, its top at the part's origin.
    static GameObject Part(string name, SlimeRoad_Part_Type type, Material material)
    {
        GameObject go = Make(name, prefabs);
        // The layer is what lets the ball's raycasts find this part.
        go.layer = RoadLayer;
        SlimeRoad_Part part = go.AddComponent<SlimeRoad_Part>();
        part.type = type;
        part.mr = go.AddComponent<MeshRenderer>();
        part.mr.sharedMaterial = material;
        part.mf = go.AddComponent<MeshFilter>();
        // Each part gets its own box mesh, and the collider below uses the same mesh instance as
        // the filter.
        part.mf.sharedMesh = BoxMesh();
        part.mc = go.AddComponent<MeshCollider>();
        part.mc.sharedMesh = part.mf.sharedMesh;
        // These are the same take and lose distances as the fly part: 0.15 and 0.35.
        part.distanceTake = 0.15f;
        part.maxDistanceLose = 0.35f;
        // Called last, once the mesh filter holds the box.
        part.CalculateVertexInfo();
        return go;
    }

    /// <summary>
    /// Builds the eight corners of the road box and sets no triangles. The loops run z outermost
    /// and x innermost, so a corner's index is four times its z step plus twice its y step plus its
    /// x step, each step 0 or 1. Corner 5, for example, is (0.6, -0.1, 0.2).
    /// </summary>
    static Mesh BoxMesh()
    {
        var v = new List<Vector3>();
        foreach (float z in new[] { 0f, 0.2f })
            foreach (float y in new[] { -0.1f, 0f })
                foreach (float x in new[] { -0.6f, 0.6f })
                    v.Add(new Vector3(x, y, z));
        return new Mesh { name = "Box", vertices = v.ToArray() };
    }

    /// <summary>
    /// Builds a ring or coin template. It has a centre point 0.15 up, a group of take objects
    /// holding a slime and a hidden, gravity-free crystal with random rotation, and four break
    /// pieces, each with its own tweens.
    /// </summary>
    static GameObject Ring(string name, bool isRing)
    {
        GameObject go = Make(name, prefabs);
        SlimeRoad_Ring ring = go.AddComponent<SlimeRoad_Ring>();
        ring.isRing = isRing;
        ring.ringCenter = Make("Center", go.transform).transform;
        ring.ringCenter.localPosition = new Vector3(0, 0.15f, 0);
        ring.takeObjects = Make("TakeObjects", go.transform);
        ring.to_slime = Make("Slime", ring.takeObjects.transform);
        ring.to_crystal = Make("Crystal", ring.takeObjects.transform);
        ring.to_crystal.AddComponent<Rigidbody>().useGravity = false;
        ring.to_crystal.AddComponent<SlimeRoad_RandomRotation>();
        ring.to_crystal.SetActive(false);
        // Reveal grows the take objects from zero scale over 0.3 s.
        ring.reveal = Tween<TweenScale>(ring.takeObjects, 0.3f);
        ring.reveal.from = Vector3.zero;
        GameObject pieces = Make("Pieces", go.transform);
        // The whole pieces group shrinks to zero over 0.5 s; each piece also gets its own move and
        // shrink tweens below.
        ring.tweenScale_BreakRing2 = Tween<TweenScale>(pieces, 0.5f);
        ring.tweenScale_BreakRing2.to = Vector3.zero;
        ring.parts = new Rigidbody[4];
        ring.tweensPos_breakRing3 = new TweenPosition[4];
        ring.tweensScale_breakRing3 = new TweenScale[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = Make("Piece" + i, pieces.transform);
            // Rotating (0, 0.1, 0) about z in quarter turns places the four pieces 0.1 from the
            // centre, one on each side.
            Vector3 side = Quaternion.AngleAxis(90 * i, Vector3.forward) * new Vector3(0, 0.1f, 0);
            piece.transform.localPosition = side;
            piece.AddComponent<MeshRenderer>().sharedMaterial = new Material(name + "Piece");
            ring.parts[i] = piece.AddComponent<Rigidbody>();
            ring.parts[i].isKinematic = true;
            ring.tweensPos_breakRing3[i] = Tween<TweenPosition>(piece, 0.5f);
            // Each piece's move tween starts from its resting spot.
            ring.tweensPos_breakRing3[i].from = side;
            ring.tweensScale_breakRing3[i] = Tween<TweenScale>(piece, 0.5f);
            ring.tweensScale_breakRing3[i].to = Vector3.zero;
        }
        // Runs only after the parts array and both tween arrays hold all four entries.
        ring.BreakRing3_ChangeTweens();
        ring.crystalSound = Clip("crystal");
        return go;
    }

    /// <summary>
    /// Builds the target template: a 3 × 3 × 0.6 trigger box and a sweep child that ping-pongs
    /// between x = -0.5 and 0.5, taking 2 s each way, carrying the centre point and the blot.
    /// </summary>
    static GameObject Target()
    {
        GameObject go = Make("Target", prefabs);
        SlimeRoad_Target target = go.AddComponent<SlimeRoad_Target>();
        BoxCollider trigger = go.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(3f, 3f, 0.6f);
        GameObject sweep = Make("Sweep", go.transform);
        target.tweenPos = Tween<TweenPosition>(sweep, 2f);
        target.tweenPos.style = UITweener.Style.PingPong;
        target.tweenPos.from = new Vector3(-0.5f, 0, 0);
        target.tweenPos.to = new Vector3(0.5f, 0, 0);
        target.centerPoint = sweep.transform;
        target.blot = Make("TargetBlot", sweep.transform).transform;
        target.colorMaterial = new Material("Target");
        // Tiers run from the smallest distanceToResult to the largest, 60 to 800, while the money
        // falls 10, 5, 2, 1.
        target.rewardInfos = new[]
        {
            TargetReward(60, "Perfect!", 10, new Color(1, 0.8f, 0)),
            TargetReward(200, "Great!", 5, new Color(0, 1, 0.5f)),
            TargetReward(400, "Good", 2, new Color(0, 0.6f, 1)),
            TargetReward(800, "Close", 1, Color.white),
        };
        return go;
    }

    static SlimeRoad_Target_Reward TargetReward(int distance, string text, int money, Color color) =>
        new SlimeRoad_Target_Reward { distanceToResult = distance, textScore = text, money = money, color = color };

    /// <summary>
    /// Makes two themes and their road materials, then three neon materials for each theme.
    /// </summary>
    static SlimeRoad_ColorSettings BuildColorSettings(SlimeRoad_RoadGenerator generator)
    {
        SlimeRoad_ColorSettings colors = Make("ColorSettings").AddComponent<SlimeRoad_ColorSettings>();
        colors.colorSettings = new[]
        {
            Theme(new Color(1, 0.3f, 0.5f), new Color(0.2f, 0.2f, 0.4f), new Color(0.9f, 0.5f, 0.1f)),
            Theme(new Color(0.3f, 0.9f, 0.3f), new Color(0.1f, 0.3f, 0.3f), new Color(0.2f, 0.6f, 1f)),
        };
        colors.roadMaterials = new[] { Emissive("RoadTheme0", new Color(0.5f, 0, 1)), Emissive("RoadTheme1", new Color(0, 1, 0.5f)) };
        // Two entries, one for each roadMaterials entry; the loop below fills both.
        colors.roadMaterialsNeon = new MaterialsArray[2];
        for (int i = 0; i < 2; i++)
        {
            colors.roadMaterialsNeon[i] = new MaterialsArray { materials = new Material[3] };
            for (int j = 0; j < 3; j++)
                colors.roadMaterialsNeon[i].materials[j] = Emissive("RoadTheme" + i + "Neon" + j, colors.roadMaterials[i].GetColor("_EmissionColor") * (1f - 0.2f * j));
        }
        // Entry 0 is the jumper template's own shared material, so changing it here changes the
        // jumper template too.
        colors.jumper = new[] { generator.partJumperPrefab.GetComponent<SlimeRoad_Part>().mr.sharedMaterial, new Material("JumperTop") };
        return colors;
    }

    /// <summary>
    /// Each theme holds the ball colour, a road pair made of the road and take colours, and three
    /// take-ring colours: take, ball, white.
    /// </summary>
    static SlimeRoad_ColorSettings_ColorSetting Theme(Color ball, Color road, Color take) => new SlimeRoad_ColorSettings_ColorSetting
    {
        ballColor = ball,
        road = new[] { road, take },
        takeRing = new[] { take, ball, Color.white },
    };

    /// <summary>
    /// Only _EmissionColor is set; BuildColorSettings reads it back when it makes the neon
    /// materials.
    /// </summary>
    static Material Emissive(string name, Color emission)
    {
        Material m = new Material(name);
        m.SetColor("_EmissionColor", emission);
        return m;
    }

    /// <summary>
    /// Builds the ball: a 0.1 box collider, follow targets and a camera target at the scene root,
    /// two models sharing one material, squash and super-jump scale tweens, a jump sound, a hit
    /// particle system and a blot template.
    /// </summary>
    static SlimeRoad_Ball BuildBall()
    {
        GameObject go = Make("Ball");
        BoxCollider body = go.AddComponent<BoxCollider>();
        body.size = Vector3.one * 0.1f;
        SlimeRoad_Ball ball = go.AddComponent<SlimeRoad_Ball>();
        ball.targetPosition = Make("BallTarget").transform;
        ball.targetPosition2 = Make("BallTarget2").transform;
        ball.followSpeed = 15f;
        // The jump curve goes from 0 up to 1 at half time and back down to 0.
        ball.jumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        ball.jumpHeight = 0.3f;
        ball.modelsParent = Make("Models", go.transform).transform;
        ball.models = new[] { Make("Model0", ball.modelsParent), Make("Model1", ball.modelsParent) };
        Material ballMaterial = new Material("Ball");
        foreach (GameObject model in ball.models)
            model.AddComponent<MeshRenderer>().sharedMaterial = ballMaterial;
        // mr is model 0's renderer; model 1 has its own renderer with the same material.
        ball.mr = ball.models[0].GetComponent<MeshRenderer>();
        ball.tweenScale = Tween<TweenScale>(ball.modelsParent.gameObject, 0.2f);
        // The squash tween starts flattened and widened, at 1.2 × 0.8 × 1.2.
        ball.tweenScale.from = new Vector3(1.2f, 0.8f, 1.2f);
        ball.tweenScaleSuperJump = Tween<TweenScale>(ball.modelsParent.gameObject, 0.6f);
        ball.tweenScaleSuperJump.to = new Vector3(0.8f, 1.3f, 0.8f);
        // The handler is named by a string, so renaming TweenSuperJumpEnd on the ball breaks this
        // link without a compile error.
        ball.tweenScaleSuperJump.onFinished.Add(new EventDelegate(ball, "TweenSuperJumpEnd"));
        ball.tweenScaleSuperJump_Reverse = Tween<TweenScale>(ball.modelsParent.gameObject, 0.3f);
        // Vector3 is a value type, so this copies the stretch as it is now; any later change to
        // the super-jump target must be made here as well.
        ball.tweenScaleSuperJump_Reverse.from = ball.tweenScaleSuperJump.to;
        ball.timeVibrationMS = 30;
        ball.jumpSound = Sound("jump", go.transform);
        ball.ballCamera = Make("BallCamera").AddComponent<Camera>();
        ball.ballCameraTargetPosition = Make("BallCameraTarget").transform;
        ball.cameraPos = new Vector3(0, 0.6f, 0);
        ball.cameraFollowSpeeds = new Vector3(5, 5, 5);
        ball.particleHit = Make("HitParticle").AddComponent<ParticleSystem>();
        GameObject blot = Make("Blot", prefabs);
        // The blot's mr points at the renderer added to the same object.
        blot.AddComponent<Blot>().mr = blot.AddComponent<MeshRenderer>();
        blot.GetComponent<Blot>().mr.sharedMaterial = new Material("Blot");
        ball.blotPrefab = blot;
        ball.jit_vec = new Vector3(0, 1f, 1.5f);
        // Only layer 8, where Part puts every road template.
        ball.raycastLayerMask = 1 << RoadLayer;
        ball.maxMoveX = 0.5f;
        return ball;
    }

    /// <summary>
    /// Fills the controller's fields: sounds, configs, particles, the second-chance, lose and win
    /// windows (each left hidden), the progress UI, the tap-to-go window, the reward templates and
    /// the streak tiers.
    /// </summary>
    static void BuildControllerFields(SlimeRoad_Controller c, Transform ui)
    {
        // musicSound plays a clip named music0, but it is a different AudioClip object from
        // musics[0], which is made separately under the same name.
        c.musicSound = Sound("music0", c.transform);
        c.musics = new[] { Clip("music0"), Clip("music1"), Clip("music2") };
        // Three configs whose ground speeds rise: 5, 5.5 and 6.
        c.configs = new[] { Config("Config0", 5f), Config("Config1", 5.5f), Config("Config2", 6f) };
        c.soundRingLost = Sound("ringLost", c.transform);
        c.fireworksParticles = new[] { Make("Fireworks0").AddComponent<ParticleSystem>(), Make("Fireworks1").AddComponent<ParticleSystem>() };
        c.fireworksSound = Sound("fireworks", c.transform);
        c.particleRingTakePrefab = ParticlePrefab("RingTakeParticle");
        c.particleRingTakePrefab_Crystal = ParticlePrefab("CrystalTakeParticle");

        c.secondChanceWindow = Make("SecondChanceWindow", ui);
        c.slimeRoadSecondChanceTBI = c.secondChanceWindow.AddComponent<SlimeRoadSecondChanceTBI>();
        GameObject countdown = Make("Countdown", c.secondChanceWindow.transform);
        countdown.AddComponent<UI2DSprite>();
        // The countdown fill runs from full to empty over 5 s and, when it ends, calls
        // SecondChanceDeclined on the controller by name.
        c.tweenFill = Tween<TweenFill>(countdown, 5f);
        c.tweenFill.from = 1f;
        c.tweenFill.to = 0f;
        c.tweenFill.onFinished.Add(new EventDelegate(c, "SecondChanceDeclined"));
        Label("SecondChanceLabel", c.secondChanceWindow.transform, "Second chance?");
        // Hidden until the game opens it; show lists SecondChanceWindow only while it is active.
        c.secondChanceWindow.SetActive(false);

        GameObject bar = Make("ProgressBar", ui);
        c.progressBar = bar.AddComponent<UI2DSprite>();
        Tween<TweenFill>(bar, 0.3f);
        c.progressSlider = Make("ProgressSlider", ui).AddComponent<UISlider>();
        // Each level label is a child of its own sprite and starts with empty text, so show skips
        // it until the game writes into it.
        c.labelCurLevel = Label("LabelCurLevel", Make("CurLevelSprite", ui).AddComponent<UI2DSprite>().transform, string.Empty);
        c.labelNextLevel = Label("LabelNextLevel", Make("NextLevelSprite", ui).AddComponent<UI2DSprite>().transform, string.Empty);

        c.gameOverWindowLose = Make("LoseWindow", ui);
        c.percentLabel = Label("PercentLabel", c.gameOverWindowLose.transform, string.Empty);
        c.yourResult2 = Label("YourResultLose", c.gameOverWindowLose.transform, string.Empty);
        c.loseSpr = new UI2DSprite[2];
        for (int i = 0; i < 2; i++)
        {
            c.loseSpr[i] = Make("LoseSprite" + i, c.gameOverWindowLose.transform).AddComponent<UI2DSprite>();
            // Both lose sprites grow from zero scale over 0.4 s.
            Tween<TweenScale>(c.loseSpr[i].gameObject, 0.4f).from = Vector3.zero;
        }
        c.loseSprites = new[] { new Sprite { name = "Splash0" }, new Sprite { name = "Splash1" } };
        c.gameOverWindowLose.SetActive(false);

        c.gameOverWindowWin = Make("WinWindow", ui);
        c.winLabel = Label("WinLabel", c.gameOverWindowWin.transform, string.Empty);
        c.winTweenPos = Tween<TweenPosition>(c.winLabel.gameObject, 0.5f);
        // The win label slides in from one unit up and fades in from zero alpha, both over 0.5 s.
        c.winTweenPos.from = new Vector3(0, 1, 0);
        c.winTweenAlpha = Tween<TweenAlpha>(c.winLabel.gameObject, 0.5f);
        c.winTweenAlpha.from = 0f;
        c.yourResult = Label("YourResultWin", c.gameOverWindowWin.transform, string.Empty);
        c.gameOverWindowWin.SetActive(false);

        c.rotateSpeed = 240f;
        c.maxRotateSpeed = 120f;
        c.soundWin = Sound("win", c.transform);
        c.tapToGoWindow = Make("TapToGo", ui);
        Label("TapToGoLabel", c.tapToGoWindow.transform, "Tap to go");
        // The reward rises for 1 s; the after-target reward rises for 2 s and also carries a
        // particle system.
        c.rewardPrefab = Reward("Reward", 1f);
        c.rewardsParent = Make("Rewards", ui).transform;
        c.rewardAfterTargetPrefab = Reward("RewardAfterTarget", 2f);
        c.rewardAfterTargetPrefab.AddComponent<SlimeRoad_ParticleRingTake>().particleSystems =
            new[] { Make("RewardParticle", c.rewardAfterTargetPrefab.transform).AddComponent<ParticleSystem>() };
        c.loseParticlePrefab = ParticlePrefab("LoseParticle");
        c.soundTake = Sound("take", c.transform);
        c.soundLose = Sound("lose", c.transform);
        c.soundStartFly = Sound("startFly", c.transform);
        // Three tiers in ascending minValue: 0, 3 and 6.
        SetStreaks(c, (0, "Good"), (3, "Great!"), (6, "Excellent!"));
    }

    // The tiers are private to the controller, as an inspector would fill them.
    static void SetStreaks(SlimeRoad_Controller c, params (int min, string text)[] tiers)
    {
        // streakInfo is looked up as a private instance field; if it is renamed, GetField returns
        // null and the next line throws.
        FieldInfo field = typeof(SlimeRoad_Controller).GetField("streakInfo", BindingFlags.NonPublic | BindingFlags.Instance);
        // The field must be an array, since its element type is taken here.
        System.Type type = field.FieldType.GetElementType();
        System.Array streaks = System.Array.CreateInstance(type, tiers.Length);
        for (int i = 0; i < tiers.Length; i++)
        {
            // Passing true allows a non-public parameterless constructor.
            object streak = System.Activator.CreateInstance(type, true);
            // GetField with a name alone finds only public fields, so minValue and textStreak must
            // stay public on the tier type.
            type.GetField("minValue").SetValue(streak, tiers[i].min);
            type.GetField("textStreak").SetValue(streak, tiers[i].text);
            streaks.SetValue(streak, i);
        }
        field.SetValue(c, streaks);
    }

    // Each config: a basic road, a fly road and a basic road; placements -1 left, 0 centre, 1 right.
    static SlimeConfig Config(string name, float speedEarth)
    {
        SlimeConfig config = Make(name).AddComponent<SlimeConfig>();
        config.speedEarth = speedEarth;
        config.roads = new[]
        {
            Road(SlimeRoad_RoadGenerator_Type.BasicParts, 20, "6 ring 0", "8 coin 0", "9 coin 0", "10 ring 1", "12 ring 0", "14 coin 0.4", "16 ring 0"),
            Road(SlimeRoad_RoadGenerator_Type.FlyParts, 12, "4 ring 0", "5 ring 0", "6 coin 0", "7 ring 0", "8 ring -1", "9 ring 0", "10 ring 0"),
            Road(SlimeRoad_RoadGenerator_Type.BasicParts, 20, "6 ring 0", "8 ring -0.6", "10 ring -0.6", "12 moving 0", "14 coin 0", "16 ring 0"),
        };
        return config;
    }

    /// <summary>
    /// Builds a road with length empty platforms, then applies each entry, written as index, kind
    /// and placement. "14 coin 0.4" makes platforms[14] a coin at 0.4 that is neither a ring nor
    /// moving, while "12 moving 0" sets both isRing and isMoving. An index at or past length
    /// throws, and a later entry for the same index overwrites the earlier one.
    /// </summary>
    static SlimeConfig.Road Road(SlimeRoad_RoadGenerator_Type type, int length, params string[] placed)
    {
        var road = new SlimeConfig.Road { type = type, platforms = new SlimeConfig.Platform[length] };
        for (int i = 0; i < length; i++) road.platforms[i] = new SlimeConfig.Platform();
        foreach (string entry in placed)
        {
            string[] w = entry.Split(' ');
            SlimeConfig.Platform p = road.platforms[int.Parse(w[0])];
            p.isCoin = w[1] == "coin";
            p.isRing = !p.isCoin;
            p.isMoving = w[1] == "moving";
            p.moveRight = true;
            // Invariant culture makes "0.4" and "-0.6" parse the same under any system locale.
            p.placement = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture);
        }
        return road;
    }

    /// <summary>
    /// The rise tween is added directly rather than through Tween, so it keeps its default enabled
    /// state, and when done it calls EndTween on the reward by name.
    /// </summary>
    static GameObject Reward(string name, float seconds)
    {
        GameObject go = Make(name, prefabs);
        SlimeRoad_Reward reward = go.AddComponent<SlimeRoad_Reward>();
        reward.rewardLabel_streak = Label(name + "Streak", go.transform, string.Empty);
        reward.rewardLabel_value = Label(name + "Value", go.transform, string.Empty);
        TweenPosition rise = go.AddComponent<TweenPosition>();
        rise.duration = seconds;
        rise.to = new Vector3(0, 1, 0);
        rise.onFinished.Add(new EventDelegate(reward, "EndTween"));
        return go;
    }

    static GameObject ParticlePrefab(string name)
    {
        GameObject go = Make(name, prefabs);
        // Each particle template holds two child systems, named with A and B.
        go.AddComponent<SlimeRoad_ParticleRingTake>().particleSystems =
            new[] { Make(name + "A", go.transform).AddComponent<ParticleSystem>(), Make(name + "B", go.transform).AddComponent<ParticleSystem>() };
        return go;
    }

    /// <summary>
    /// Builds the ball and road shop pages under a scroll view and hides all of them. Ball item 1
    /// is locked until level 2; the other three items are open from the start.
    /// </summary>
    static void BuildShop(SlimeRoad_Controller c, Transform ui)
    {
        c.buttonsContainer = Make("Buttons", ui);
        c.selectBallsAndRoads = Make("Shop", ui);
        c.selectSV = c.selectBallsAndRoads.AddComponent<UIScrollView>();
        c.selectBalls = Make("ShopBalls", c.selectBallsAndRoads.transform);
        c.selectRoads = Make("ShopRoads", c.selectBallsAndRoads.transform);
        c.ballsInShop = new[] { ShopItem("BallItem0", c.selectBalls, SlimeRoad_SelectItem_Type.Ball, 0, 0), ShopItem("BallItem1", c.selectBalls, SlimeRoad_SelectItem_Type.Ball, 1, 2) };
        c.roadsInShop = new[] { ShopItem("RoadItem0", c.selectRoads, SlimeRoad_SelectItem_Type.Road, 0, 0), ShopItem("RoadItem1", c.selectRoads, SlimeRoad_SelectItem_Type.Road, 1, 0) };
        c.selectBalls.SetActive(false);
        c.selectRoads.SetActive(false);
        c.selectBallsAndRoads.SetActive(false);
    }

    // An unlock level above 0 locks the item until that level is reached.
    static SlimeRoad_SelectItem ShopItem(string name, GameObject page, SlimeRoad_SelectItem_Type type, int index, int unlockLevel)
    {
        SlimeRoad_SelectItem item = Make(name, page.transform).AddComponent<SlimeRoad_SelectItem>();
        item.itemType = type;
        item.itemIndex = index;
        item.spriteBall = item.gameObject.AddComponent<UI2DSprite>();
        item.colorUnlocked = Color.white;
        // Host's show reports an item as locked when its sprite colour equals this one.
        item.colorLocked = new Color(0.3f, 0.3f, 0.3f);
        item.type = unlockLevel > 0 ? SlimeRoad_SelectItem_LockType.LevelReached : SlimeRoad_SelectItem_LockType.None;
        item.unlockValue = unlockLevel;
        return item;
    }

    /// <summary>
    /// Builds two tabs and two pages with two items each. Item n is page × 2 + slot, so page 0
    /// holds ball items 0 and 1 and page 1 holds road items 2 and 3.
    /// </summary>
    static void BuildHGShop(Transform ui)
    {
        HG_Shop shop = Make("HGShop", ui).AddComponent<HG_Shop>();
        shop.tabs = new HG_Shop_Tab[2];
        shop.pages = new GameObject[2];
        shop.items = new HG_SelectItem[4];
        for (int i = 0; i < 2; i++)
        {
            GameObject tab = Make("HGTab" + i, shop.transform);
            tab.AddComponent<UI2DSprite>();
            tab.AddComponent<UIButton>();
            shop.tabs[i] = tab.AddComponent<HG_Shop_Tab>();
            shop.tabs[i].shopIndex = i;
            shop.tabs[i].spriteOn = new Sprite { name = "TabOn" };
            shop.tabs[i].spriteOff = new Sprite { name = "TabOff" };
            shop.pages[i] = Make("HGPage" + i, shop.transform);
            for (int j = 0; j < 2; j++)
            {
                int n = i * 2 + j;
                HG_SelectItem item = Make("HGItem" + n, shop.pages[i].transform).AddComponent<HG_SelectItem>();
                item.itemType = i == 0 ? HG_SelectItem_Type.Ball : HG_SelectItem_Type.Road;
                item.itemIndex = j;
                item.spriteBall = item.gameObject.AddComponent<UI2DSprite>();
                item.colorUnlocked = Color.white;
                item.colorLocked = new Color(0.3f, 0.3f, 0.3f);
                item.selectedObj = Make("HGItem" + n + "Selected", item.transform);
                // Only the first item on each page starts with its selected marker shown.
                item.selectedObj.SetActive(j == 0);
                // Item 1, the second ball, is the only one given a level lock, at level 2.
                if (n == 1)
                {
                    item.type = HG_SelectItem_LockType.LevelReached;
                    item.unlockValue = 2;
                }
                shop.items[n] = item;
            }
            // Pages start hidden, so their items and markers cannot be found by name until a page
            // is shown.
            shop.pages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Builds the knife shop: three select buttons with hidden icons, a sound player with its own
    /// audio source, and a sound manager filled with blank clips.
    /// </summary>
    static void BuildKnifeShop(Transform ui)
    {
        GameObject knives = Make("KnifeShop", ui);
        knives.AddComponent<TowerKnife.GameSettings>();
        knives.AddComponent<TowerKnife.MenuController>();
        for (int i = 0; i < 3; i++)
        {
            TowerKnife.SelectKnifeButton button = Make("Knife" + i, knives.transform).AddComponent<TowerKnife.SelectKnifeButton>();
            button.knifeIndex = i;
            // The icon names Knife0Icon to Knife2Icon are in Windows, so show lists any of them
            // that are active.
            button.activeIcon = Make("Knife" + i + "Icon", button.transform);
            button.activeIcon.SetActive(false);
        }
        GameObject player = Make("SoundPlayer");
        TowerKnife.SoundPlayer soundPlayer = player.AddComponent<TowerKnife.SoundPlayer>();
        soundPlayer.audioSource = player.AddComponent<AudioSource>();
        TowerKnife.SoundManager sounds = Make("SoundManager").AddComponent<TowerKnife.SoundManager>();
        sounds.towerRingHit = Clip("towerRingHit");
        sounds.wallHit = Clip("wallHit");
        sounds.knifeHit = Clip("knifeHit");
        sounds.ringBrake = Clip("ringBrake");
        sounds.bossStart = Clip("bossStart");
        sounds.win = Clip("knifeWin");
        sounds.loose = Clip("knifeLose");
        sounds.getMoney = Clip("getMoney");
        sounds.getCrystals = Clip("getCrystals");
    }

    static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so the child keeps its default local position, rotation and
        // scale under the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Adds a tweener with the given duration and disables it so it does not play on its own;
    /// callers set from and to as needed.
    /// </summary>
    static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.enabled = false;
        return tween;
    }

    static UILabel Label(string name, Transform parent, string text)
    {
        UILabel label = Make(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A blank clip that carries only its name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioSource Sound(string clip, Transform parent)
    {
        // The source's object is named after the clip plus Sound, for example jumpSound under the
        // ball; a null parent leaves it at the scene root.
        AudioSource source = Make(clip + "Sound", parent).AddComponent<AudioSource>();
        source.clip = Clip(clip);
        return source;
    }

    static LanguageTexts_Text Text(string key, string text) => new LanguageTexts_Text { key = key, text = text };
}
