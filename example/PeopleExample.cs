/*
 * Builds a test hierarchy under an inactive root named Demo, wiring each People component to plain
 * objects, then activates the root and steps six seconds of 1/30 s frames. Every eighth frame it
 * takes a name-keyed snapshot of every object's state and prints only the entries that differ from
 * the previous snapshot, plus the objects that are gone. The Intro chain starts on activation and
 * fires Visuals through a persistent event listener. Goal starts only when the ball enters its
 * trigger. Lamp and Step1 report their own enable and disable chains through PeopleDebug.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using People;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The People library's example: three chains that between them use every component once. Every
/// 8 frames it prints what changed.
/// </summary>
public static class PeopleExample
{
    public static void Run()
    {
        Engine.Reset();
        // Sending error output to standard output makes logged errors interleave, in order, with
        // the printed changes.
        Console.SetError(Console.Out);
        // A fixed seed makes random choices, such as the card shuffle, repeat between runs.
        UnityEngine.Random.InitState(7);
        // Declares the layer names so that the sorting layer "Front" used by PeopleSpriteRenderer
        // exists.
        SortingLayer.layerNames = new[] { "Default", "Front" };
        var root = new GameObject("Demo");
        // The root stays inactive while Build wires every field. Only the SetActive(true) call
        // below starts the chains, so they already see their targets set.
        root.SetActive(false);
        Build(root.transform);
        var last = new Dictionary<string, string>();
        root.SetActive(true);
        // The loop runs 180 frames, which is 6 s at 30 frames per second.
        for (int frame = 1; frame <= 30 * 6; frame++)
        {
            Engine.Step(1 / 30f);
            // Snapshots are taken at frames 8, 16 and so on up to 176, which is 22 in all.
            if (frame % 8 != 0) continue;
            var now = Snapshot(root.transform);
            // An entry counts as changed when its key is new or its text differs. Because last
            // starts empty, the first snapshot prints every object.
            var changes = now.Where(q => !last.TryGetValue(q.Key, out var v) || v != q.Value).Select(q => q.Key + ": " + q.Value)
                .Concat(last.Keys.Where(k => !now.ContainsKey(k)).Select(k => k + ": destroyed")).ToList();
            if (changes.Count > 0) Console.WriteLine($"t={Time.time:0.00}s\n  " + string.Join("\n  ", changes));
            last = now;
        }
    }

    static void Build(Transform root)
    {
        var lamp = Obj("Lamp", root, typeof(People_T_Disable), typeof(PeopleDebug));
        Set(lamp.GetComponent<PeopleDebug>(), "info", "Lamp: its People_T_Disable chain ran");
        var stars = Enumerable.Range(1, 3).Select(i => Obj("Star" + i, root)).ToList();
        stars.ForEach(s => s.SetActive(false));
        // Two cameras serve as Behaviour targets. The second starts disabled, so the
        // PeopleObjectSelect below has one to turn on.
        var lights = Enumerable.Range(1, 2).Select(i => Obj("Light" + i, root, typeof(Camera)).GetComponent<Camera>()).ToList();
        lights[1].enabled = false;
        var steps = Enumerable.Range(1, 3).Select(i => Obj("Step" + i, root)).ToList();
        steps[0].AddComponent<People_T_Enable>();
        Set(steps[0].AddComponent<PeopleDebug>(), "info", "Step1: its People_T_Enable chain ran");
        // The steps start hidden so that the process below has something to enable one after
        // another.
        steps.ForEach(s => s.SetActive(false));
        var old = Obj("Old", root);
        // Spark has no parent, so it sits outside Demo. It is neither activated with the root nor
        // reported in snapshots, and it stays an inactive template for PeopleInstantiate.
        var spark = Obj("Spark", null);
        spark.SetActive(false);
        var box = Obj("Box", root);
        box.transform.position = new Vector3(2, 0, 0);
        var target = Obj("Target", root);
        target.transform.position = new Vector3(10, 5, 0);
        target.transform.rotation = Quaternion.Euler(0, 90, 0);
        var cards = Enumerable.Range(1, 3).Select(i => Obj("Card" + i, root).transform).ToArray();
        // Cards start at x = 0, 3 and 6.
        for (int i = 0; i < cards.Length; i++) cards[i].position = new Vector3(i * 3, 0, 0);

        // Visuals carries only an event trigger. Its chain runs when Intro's PeopleEvent invokes
        // Launch.
        var visuals = Obj("Visuals", root, typeof(People_T_Event), typeof(PeopleAnimation), typeof(PeopleAnimator), typeof(PeopleCamera),
            typeof(PeopleImageProcess), typeof(PeopleSpriteRenderer), typeof(PeopleButton), typeof(PeopleForce2D));

        var intro = Obj("Intro", root, typeof(People_T_Start), typeof(PeopleDebug), typeof(PeopleGameObject), typeof(PeopleGameObjectSelect),
            typeof(PeopleObject), typeof(PeopleDelay), typeof(PeopleObjectSelect), typeof(PeopleGameObjectProcess), typeof(PeopleDestroy),
            typeof(PeopleInstantiate), typeof(PeopleSetPos), typeof(PeopleTransformProcess), typeof(PeopleAnalysis), typeof(PeopleEvent));
        Set(intro.GetComponent<PeopleDebug>(), "info", "Intro: chain 1 starts");
        // This PeopleGameObject keeps its default enableState, unlike Goal's, which sets it to
        // true.
        intro.GetComponent<PeopleGameObject>().targets = new List<GameObject> { lamp };
        var select = intro.GetComponent<PeopleGameObjectSelect>();
        select.targets = stars;
        select.enableState = true;
        intro.GetComponent<PeopleObject>().targets = new List<Behaviour> { lights[0] };
        var selectLight = intro.GetComponent<PeopleObjectSelect>();
        selectLight.targets = new List<Behaviour>(lights);
        selectLight.enableState = true;
        // Both ends of the range are 0.5, so the random delay always comes out as 0.5 s.
        intro.GetComponent<PeopleDelay>().randomRange = new Vector2(0.5f, 0.5f);
        var process = intro.GetComponent<PeopleGameObjectProcess>();
        process.targets = steps;
        process.enableState = true;
        // The steps are enabled in list order over 1.5 s, because randomOrder is off.
        process.ProcessTime = 1.5f;
        process.randomOrder = false;
        // The targets field is set through Set, which reaches non-public instance fields.
        Set(intro.GetComponent<PeopleDestroy>(), "targets", new Object[] { old });
        var instantiate = intro.GetComponent<PeopleInstantiate>();
        instantiate.prefabs = new[] { spark };
        instantiate.setParent = true;
        instantiate.parent = root;
        instantiate.setPos = true;
        instantiate.pos = target.transform;
        instantiate.active = true;
        instantiate.localScaleToOne = true;
        var setPos = intro.GetComponent<PeopleSetPos>();
        // Only x is taken from the target, because y and z are turned off. The rotation setting
        // applies a Y angle of 45.
        setPos.targetObjs_SelfIfNull = new[] { box };
        setPos.sourcePos_SelfIfNull = root;
        setPos.targetPos = target.transform;
        setPos.y = false;
        setPos.z = false;
        setPos.ro = true;
        setPos.roY = 45;
        var shuffle = intro.GetComponent<PeopleTransformProcess>();
        shuffle.targets = cards;
        shuffle.StillTime = 1;
        shuffle.RandomCount = 2;
        intro.GetComponent<PeopleAnalysis>().evName = "people_demo";
        // This persistent listener is the only link to the second chain: Visuals' People_T_Event
        // runs when this event invokes Launch.
        intro.GetComponent<PeopleEvent>().events.AddPersistentListener(visuals.GetComponent<People_T_Event>(), "Launch");

        // PeopleAnimation plays the clip named "Spin" on this Animation. Snapshot reports whether
        // "Spin" is playing.
        var spin = visuals.AddComponent<Animation>();
        var animation = visuals.GetComponent<PeopleAnimation>();
        animation.animations = new[] { spin };
        animation.opers = new[] { new PeopleAnimation.OperStr { oper = PeopleAnimation.Oper.PlayByName, PlayByName = "Spin" } };
        var door = Obj("Door", root, typeof(Animator)).GetComponent<Animator>();
        // The door's controller has a single one-second clip, Opening, entered through the trigger
        // "Go". Snapshot reports that state and the Open bool.
        door.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = { new AnimationClip { name = "Opening", length = 1 } }, transitions = { ["Go"] = "Opening" } };
        var animator = visuals.GetComponent<PeopleAnimator>();
        animator.animators = new[] { door };
        // The animator steps act after a 0.5 s delay: they set the trigger Go and set the bool
        // Open to true.
        animator.delays = new[] { 0.5f };
        animator.animatorParaTriggers = new[] { new PeopleAnimator.AnimatorParaTrigger { name = "Go" } };
        animator.animatorParaBools = new[] { new PeopleAnimator.AnimatorParaBool { name = "Open", value = true } };
        var sky = Obj("Sky", root, typeof(Camera)).GetComponent<Camera>();
        var gradient = new Gradient();
        // The gradient runs from black to (0, 0.5, 1). It is shared by the camera background and
        // the image colours, each over 0.5 s.
        gradient.SetKeys(new[] { new GradientColorKey(new Color(0, 0, 0), 0), new GradientColorKey(new Color(0, 0.5f, 1), 1) }, new[] { new GradientAlphaKey(1, 0) });
        var camera = visuals.GetComponent<PeopleCamera>();
        camera.target = sky;
        camera.controlColor = true;
        camera.processColor = gradient;
        camera.During = 0.5f;
        var image = visuals.GetComponent<PeopleImageProcess>();
        image.target = Obj("Banner", root, typeof(Image)).GetComponent<Image>();
        image.targetsEx = new[] { Obj("Badge", root, typeof(Image)).GetComponent<Image>() };
        image.controlColor = true;
        image.processColor = gradient;
        image.During = 0.5f;
        image.loop = true;
        image.loopCount = 2;
        var sprites = visuals.GetComponent<PeopleSpriteRenderer>();
        sprites.sprites = new[] { Obj("Hero", root, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
        sprites.setSortLayer = true;
        sprites.sortingLayer = "Front";
        var button = Obj("Bell", root, typeof(Button)).GetComponent<Button>();
        // This listener prints a line, so the output shows when PeopleButton clicks the button.
        button.onClick.AddListener(() => Console.WriteLine("  Bell: its button's listener ran"));
        visuals.GetComponent<PeopleButton>().button = button;
        var ball = Obj("Ball", root, typeof(Rigidbody2D), typeof(CircleCollider2D));
        // The tag must equal the goal's TriggerTag for the trigger to count this ball.
        ball.tag = "Ball";
        var force = visuals.GetComponent<PeopleForce2D>();
        force.targets = new List<Rigidbody2D> { ball.GetComponent<Rigidbody2D>() };
        force.force = 4;
        force.setAngularVelocity = true;
        force.angularVelocity = 90;

        var goal = Obj("Goal", root, typeof(BoxCollider2D), typeof(People_T_Physics2D), typeof(PeopleDebug), typeof(PeopleGameObject), typeof(PeopleSelect), typeof(PeopleDestroy));
        // The goal sits 3 units above the ball, which starts at the origin. The ball is launched
        // by Visuals' PeopleForce2D, and entering the goal starts chain 3, which enables Flag.
        goal.transform.position = new Vector3(0, 3, 0);
        goal.GetComponent<BoxCollider2D>().isTrigger = true;
        var trigger = goal.GetComponent<People_T_Physics2D>();
        trigger.TriggerEnter = true;
        trigger.TriggerTag = "Ball";
        trigger.triggerCountMax = 1;
        var flag = Obj("Flag", root);
        flag.SetActive(false);
        goal.GetComponent<PeopleGameObject>().targets = new List<GameObject> { flag };
        goal.GetComponent<PeopleGameObject>().enableState = true;
        Set(goal.GetComponent<PeopleDebug>(), "info", "Goal: the ball's trigger started chain 3");
    }

    /// <summary>
    /// What the example prints: each object's active state and position, and the values the steps
    /// change.
    /// </summary>
    static Dictionary<string, string> Snapshot(Transform root)
    {
        // Entries are keyed by object name, so objects that share a name share one entry and the
        // last one visited wins.
        var d = new Dictionary<string, string>();
        // Passing true includes inactive objects, so hidden ones are reported as "hidden" rather
        // than vanishing. The root itself is excluded.
        foreach (var t in root.GetComponentsInChildren<Transform>(true).Where(t => t != root))
        {
            var s = (t.gameObject.activeSelf ? "shown" : "hidden") + " at " + t.position;
            // Rotation is added only when it differs from zero, which keeps unrotated objects'
            // lines short.
            if (t.rotation.eulerAngles.magnitude > 0.01f) s += " turned " + t.rotation.eulerAngles;
            // Each Behaviour adds the text for the first case its type matches. Any other
            // component adds nothing.
            foreach (var c in t.GetComponents<Behaviour>()) s += c switch
            {
                Camera cam => (cam.enabled ? ", enabled" : ", disabled") + " background " + cam.backgroundColor,
                Image image => ", colour " + image.color,
                Animator a => $", state {(a.GetCurrentAnimatorStateInfo(0).IsName("Opening") ? "Opening" : "-")} Open={a.GetBool("Open")}",
                Animation anim => ", playing " + (anim.IsPlaying("Spin") ? "Spin" : "-"),
                SpriteRenderer sr => ", sorting layer " + sr.sortingLayerID,
                _ => "",
            };
            var body = t.GetComponent<Rigidbody2D>();
            // Rigidbody2D is not a Behaviour, so its velocity is read separately.
            if (body != null) s += ", velocity " + body.velocity;
            d[t.name] = s;
        }
        return d;
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name);
        // With a null parent, SetParent leaves the object at the top level; passing false keeps
        // its local values as they were set.
        go.transform.SetParent(parent, false);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// GetField is asked only for non-public instance fields. A public or missing field yields null
    /// here, and SetValue is then called on null.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
}
