/*
 * Tests the People components. A trigger component starts a chain, and the step components on the
 * same GameObject then run in the order they were added. Every object is built under an inactive
 * root, so no trigger fires until Run activates the root. Run then steps the engine in 0.02-second
 * frames. PeopleEvent steps made by Logging append to a shared log, which records when each point
 * of a chain is reached. The constructor resets the engine and seeds Random. Dispose resets the
 * engine and restores the time scale changed by some tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using People;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// People chains built under an inactive root, as a scene holds them, then run frame by frame.
/// </summary>
public class PeopleTests : IDisposable
{
    /// <summary>
    /// Parent of every object made by Obj. It stays inactive until Run, so Start and Enable
    /// triggers see fully configured components.
    /// </summary>
    readonly GameObject root;
    /// <summary>
    /// Entries appended by Logging listeners, in the order the chains reach them.
    /// </summary>
    readonly List<string> log = new List<string>();

    public PeopleTests()
    {
        Engine.Reset();
        root = new GameObject("Root");
        root.SetActive(false);
        // Fixed seed, so random selections and delays repeat from run to run.
        UnityEngine.Random.InitState(5);
    }

    public void Dispose()
    {
        Engine.Reset();
        // Delay tests set timeScale to 0 and must not leak it into other tests.
        Time.timeScale = 1;
    }

    GameObject Obj(string name, params Type[] types)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so the new object keeps its local transform under root.
        go.transform.SetParent(root.transform, false);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Adds a PeopleEvent step at the current end of the object's component list, so where it is
    /// added is where it runs in the chain.
    /// </summary>
    PeopleEvent Logging(GameObject go, string entry)
    {
        var e = go.AddComponent<PeopleEvent>();
        e.events.AddListener(() => log.Add(entry));
        return e;
    }

    /// <summary>
    /// Activating root on every call only matters the first time. Because t accumulates in floats,
    /// the loop may take one step more than seconds / 0.02.
    /// </summary>
    void Run(float seconds)
    {
        root.SetActive(true);
        for (float t = 0; t < seconds; t += 0.02f) Engine.Step(0.02f);
    }

    [Fact]
    public void ChainRunsItsEnabledStepsInOrderFromEachTrigger()
    {
        var start = Obj("Start", typeof(People_T_Start), typeof(PeopleSelect));
        Logging(start, "a");
        // A disabled step is skipped, so the log goes from "a" straight to "b".
        Logging(start, "skipped").enabled = false;
        Logging(start, "b");
        var enable = Obj("Enable", typeof(People_T_Enable));
        Logging(enable, "enabled");
        var disable = Obj("Disable", typeof(People_T_Disable));
        Logging(disable, "disabled");
        var launch = Obj("Launch", typeof(People_T_Event));
        Logging(launch, "launched");
        Run(0.1f);
        // The Enable trigger fires on activation, before the Start triggers.
        Assert.Equal(new[] { "enabled", "a", "b" }, log);
        disable.SetActive(false);
        // Disabling an object fires its Disable trigger, and Launch fires the event trigger
        // directly.
        launch.GetComponent<People_T_Event>().Launch();
        Assert.Equal(new[] { "enabled", "a", "b", "disabled", "launched" }, log);
    }

    [Fact]
    public void TaggedTriggerStartsTheChainUpToItsCountAndCollisionsNeedTheirOwnOption()
    {
        var ball = Obj("Ball", typeof(Rigidbody2D), typeof(CircleCollider2D));
        ball.tag = "Ball";
        var gate = Obj("Gate", typeof(BoxCollider2D), typeof(People_T_Physics2D));
        gate.GetComponent<BoxCollider2D>().isTrigger = true;
        var trigger = gate.GetComponent<People_T_Physics2D>();
        trigger.TriggerEnter = true;
        trigger.TriggerTag = "Ball";
        trigger.triggerCountMax = 1;
        Logging(gate, "gate");
        var wall = Obj("Wall", typeof(BoxCollider2D), typeof(People_T_Physics2D));
        wall.transform.position = new Vector3(10, 0, 0);
        wall.GetComponent<People_T_Physics2D>().TriggerEnter = true;
        wall.GetComponent<People_T_Physics2D>().TriggerTag = "Ball";
        Logging(wall, "wall");
        // The ball starts at the origin inside the gate, so the first run logs "gate".
        Run(0.1f);
        ball.transform.position = new Vector3(5, 0, 0);
        Run(0.1f);
        ball.transform.position = Vector3.zero;
        // Back inside the gate, triggerCountMax of 1 blocks a second entry.
        Run(0.1f);
        ball.transform.position = new Vector3(10, 0, 0);
        // The wall's collider is solid, so with only the trigger option set, touching it logs
        // nothing.
        Run(0.1f);
        Assert.Equal(new[] { "gate" }, log);
        // With the collision option on, the next contact with the wall logs "wall".
        wall.GetComponent<People_T_Physics2D>().CollisionEnter = true;
        wall.GetComponent<People_T_Physics2D>().CollisionTag = "Ball";
        ball.transform.position = new Vector3(5, 0, 0);
        Run(0.1f);
        ball.transform.position = new Vector3(10, 0, 0);
        Run(0.1f);
        Assert.Equal(new[] { "gate", "wall" }, log);
    }

    [Fact]
    public void ObjectStepsShowHideEnableDestroyAndInstantiate()
    {
        var targets = Enumerable.Range(0, 4).Select(i => Obj("T" + i)).ToList();
        var lights = Enumerable.Range(0, 3).Select(i => Obj("L" + i, typeof(Camera)).GetComponent<Camera>()).ToList<Behaviour>();
        var prefab = new GameObject("Spark");
        prefab.SetActive(false);
        prefab.transform.localScale = new Vector3(3, 3, 3);
        var old = Obj("Old");
        var chain = Obj("Chain", typeof(People_T_Start), typeof(PeopleGameObject), typeof(PeopleGameObjectSelect), typeof(PeopleObject),
            typeof(PeopleObjectSelect), typeof(PeopleDestroy), typeof(PeopleInstantiate), typeof(PeopleDestroy));
        chain.GetComponent<PeopleGameObject>().targets = new List<GameObject> { targets[0] };
        var select = chain.GetComponent<PeopleGameObjectSelect>();
        select.targets = targets.Skip(1).ToList();
        select.selectCount = 2;
        chain.GetComponent<PeopleObject>().targets = new List<Behaviour> { lights[0] };
        var selectLights = chain.GetComponent<PeopleObjectSelect>();
        selectLights.targets = lights.Skip(1).ToList();
        selectLights.selectCount = 1;
        // The destroy targets are private and set through reflection. The second PeopleDestroy
        // gets none, and afterwards the chain object itself is gone.
        typeof(PeopleDestroy).GetField("targets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(chain.GetComponent<PeopleDestroy>(), new Object[] { old });
        var place = Obj("Place");
        place.transform.position = new Vector3(4, 5, 6);
        var ins = chain.GetComponent<PeopleInstantiate>();
        ins.prefabs = new[] { prefab };
        ins.setParent = true;
        ins.parent = place.transform;
        ins.setPos = true;
        ins.pos = place.transform;
        ins.localScaleToOne = true;
        ins.active = true;
        Run(0.1f);
        Assert.False(targets[0].activeSelf);
        // After the run, targets holds the two picked objects, and exactly those are hidden.
        Assert.Equal(2, select.targets.Count);
        Assert.All(targets.Skip(1), t => Assert.Equal(select.targets.Contains(t), !t.activeSelf));
        Assert.False(lights[0].enabled);
        // lights[0] is always disabled, so one more disabled light is the one picked from the
        // remaining two.
        Assert.Equal(1, lights.Count(l => !l.enabled) - 1);
        // Unity's equality makes a destroyed object compare equal to null.
        Assert.True(old == null);
        var spark = place.transform.GetChild(0);
        Assert.True(spark.gameObject.activeSelf);
        Assert.Equal(new Vector3(4, 5, 6), spark.position);
        // The prefab is scaled by 3 and inactive; the instance is shown, placed at Place and reset
        // to unit scale.
        Assert.Equal(Vector3.one, spark.localScale);
        Assert.True(chain == null);
    }

    [Fact]
    public void ProcessShowsOneByOneAndTransformProcessShufflesThePositions()
    {
        var steps = Enumerable.Range(0, 4).Select(i => Obj("S" + i)).ToList();
        steps.ForEach(s => s.SetActive(false));
        var cards = Enumerable.Range(0, 3).Select(i => Obj("C" + i).transform).ToArray();
        for (int i = 0; i < 3; i++) cards[i].position = new Vector3(i * 2, 0, 0);
        var chain = Obj("Chain", typeof(People_T_Start), typeof(PeopleGameObjectProcess), typeof(PeopleTransformProcess));
        var process = chain.GetComponent<PeopleGameObjectProcess>();
        process.targets = steps;
        process.enableState = true;
        process.ProcessTime = 2;
        process.randomOrder = false;
        var shuffle = chain.GetComponent<PeopleTransformProcess>();
        shuffle.targets = cards;
        shuffle.StillTime = 1;
        shuffle.RandomCount = 3;
        // A random order shows every target and goes on; this seed once made the sort throw.
        var mixed = Enumerable.Range(0, 39).Select(i => Obj("M" + i)).ToList();
        mixed.ForEach(m => m.SetActive(false));
        var randomChain = Obj("Random", typeof(People_T_Start), typeof(PeopleGameObjectProcess));
        Logging(randomChain, "all shown");
        var random = randomChain.GetComponent<PeopleGameObjectProcess>();
        random.targets = mixed;
        random.enableState = true;
        random.ProcessTime = 2;
        // Reseeded just before the run, so both chains draw from this seed whatever the
        // constructor did.
        UnityEngine.Random.InitState(117);
        Run(0.1f);
        // Four targets over a ProcessTime of 2 give 0.5 s each, so about 1.1 s in, three are
        // shown.
        Assert.Equal(new[] { true, false, false, false }, steps.Select(s => s.activeSelf));
        Run(1);
        Assert.Equal(new[] { true, true, true, false }, steps.Select(s => s.activeSelf));
        Run(2.5f);
        // Each card moves to another's place; the last frame of a round may be cut short.
        var xs = cards.Select(c => c.position.x).OrderBy(x => x).ToArray();
        for (int i = 0; i < 3; i++) Assert.InRange(xs[i], i * 2 - 0.5f, i * 2 + 0.5f);
        Assert.NotEqual(new[] { 0f, 2, 4 }, cards.Select(c => (float)Math.Round(c.position.x)));
        // A random order still shows all 39 targets, and the chain then goes on to log "all
        // shown".
        Assert.All(mixed, m => Assert.True(m.activeSelf));
        Assert.Equal(new[] { "all shown" }, log);
    }

    [Fact]
    public void SetPosKeepsTheOffsetOnTheChosenAxesAndTurns()
    {
        var source = Obj("Source");
        var box = Obj("Box");
        box.transform.position = new Vector3(2, 3, 4);
        var target = Obj("Target");
        target.transform.position = new Vector3(10, 10, 10);
        target.transform.rotation = Quaternion.Euler(0, 90, 0);
        var set = Obj("Chain", typeof(People_T_Start), typeof(PeopleSetPos)).GetComponent<PeopleSetPos>();
        set.targetObjs_SelfIfNull = new[] { box };
        set.sourcePos_SelfIfNull = source.transform;
        set.targetPos = target.transform;
        // With y off, the offset from source is added only on x and z: (10+2, 10, 10+4). The turn
        // is 90 plus roY 45, giving 135.
        set.y = false;
        set.ro = true;
        set.roY = 45;
        Run(0.1f);
        Assert.Equal(0, Vector3.Distance(new Vector3(12, 10, 14), box.transform.position), 3);
        Assert.Equal(135, box.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void VisualStepsPlayAnimationsSetAnimatorsAfterTheirDelaysAndFollowGradients()
    {
        var animation = Obj("Spin", typeof(Animation)).GetComponent<Animation>();
        var doors = Enumerable.Range(0, 2).Select(i => Obj("Door" + i, typeof(Animator)).GetComponent<Animator>()).ToArray();
        var controller = new RuntimeAnimatorController { animationClips = { new AnimationClip { name = "Open", length = 1 } }, transitions = { ["Go"] = "Open" } };
        foreach (var d in doors) d.runtimeAnimatorController = controller;
        var cam = Obj("Sky", typeof(Camera)).GetComponent<Camera>();
        var banner = Obj("Banner", typeof(Image)).GetComponent<Image>();
        var badge = Obj("Badge", typeof(Image)).GetComponent<Image>();
        var chain = Obj("Chain", typeof(People_T_Start), typeof(PeopleAnimation), typeof(PeopleAnimator), typeof(PeopleCamera),
            typeof(PeopleImageProcess));
        var anim = chain.GetComponent<PeopleAnimation>();
        anim.animations = new[] { animation };
        anim.opers = new[] { new PeopleAnimation.OperStr { oper = PeopleAnimation.Oper.PlayByName, PlayByName = "Spin" } };
        var animator = chain.GetComponent<PeopleAnimator>();
        animator.animators = doors;
        animator.delays = new[] { 0.5f, 0.5f };
        animator.animatorParaTriggers = new[] { new PeopleAnimator.AnimatorParaTrigger { name = "Go" } };
        animator.animatorParaBools = new[] { new PeopleAnimator.AnimatorParaBool { name = "Lit", value = true } };
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(new Color(0, 0, 0), 0), new GradientColorKey(new Color(1, 0, 0), 1) }, new[] { new GradientAlphaKey(1, 0) });
        var camera = chain.GetComponent<PeopleCamera>();
        camera.target = cam;
        camera.controlColor = true;
        camera.processColor = gradient;
        camera.During = 1;
        var image = chain.GetComponent<PeopleImageProcess>();
        image.target = banner;
        image.targetsEx = new[] { badge };
        image.controlColor = true;
        image.processColor = gradient;
        image.During = 0.5f;
        image.loop = true;
        image.loopCount = 2;
        Run(0.1f);
        // Steps without their own wait run in the same frame, so Spin is already playing.
        Assert.True(animation.IsPlaying("Spin"));
        Assert.False(doors[0].GetBool("Lit"));
        // Each door waits its 0.5 s after the one before: door0 at about 0.5 s, door1 at about 1.0
        // s.
        Run(0.5f);
        Assert.True(doors[0].GetBool("Lit") && doors[0].GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.False(doors[1].GetBool("Lit"));
        Run(0.5f);
        Assert.True(doors[1].GetBool("Lit"));
        Run(0.4f);
        // The camera fade starts only after the doors' delays, so at about 1.5 s it is near the
        // middle of the gradient.
        Assert.InRange(cam.backgroundColor.r, 0.3f, 0.7f);
        Run(0.6f);
        Assert.Equal(0, cam.backgroundColor.r);
        Run(0.35f);
        Assert.InRange(banner.color.r, 0.6f, 0.95f);
        Run(0.7f);
        Assert.Equal(Color.white.r, banner.color.r);
        Assert.Equal(1, badge.color.r, 1);
    }

    [Fact]
    public void OtherStepsSendAnEventPressAButtonPrintWaitInvokeAndPush()
    {
        var button = Obj("Bell", typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(() => log.Add("bell"));
        var ball = Obj("Ball", typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
        var chain = Obj("Chain", typeof(People_T_Start), typeof(PeopleAnalysis), typeof(PeopleButton), typeof(PeopleDebug), typeof(PeopleDelay));
        Logging(chain, "after delay");
        chain.AddComponent<PeopleForce2D>();
        chain.GetComponent<PeopleAnalysis>().evName = "demo";
        chain.GetComponent<PeopleButton>().button = button;
        typeof(PeopleDebug).GetField("info", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(chain.GetComponent<PeopleDebug>(), "hello");
        var delay = chain.GetComponent<PeopleDelay>();
        delay.randomRange = new Vector2(1, 1);
        delay.realTime = true;
        var force = chain.GetComponent<PeopleForce2D>();
        force.targets = new List<Rigidbody2D> { ball };
        force.force = 3;
        force.setAngularVelocity = true;
        force.angularVelocity = 90;
        var printed = new System.IO.StringWriter();
        var oldOut = Console.Out;
        var oldError = Console.Error;
        // Standard output and error are captured to read the analytics and debug prints, then
        // restored even if the run throws.
        Console.SetOut(printed);
        Console.SetError(printed);
        try
        {
            Run(0.1f);
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetError(oldError);
        }
        Assert.Contains("[analytics] event demo", printed.ToString());
        Assert.Contains("hello", printed.ToString());
        Assert.Equal(new[] { "bell" }, log);
        Time.timeScale = 0;
        // A realTime delay counts unscaled time, so its one second passes while timeScale is 0.
        Run(1);
        Assert.Equal(new[] { "bell", "after delay" }, log);
        Time.timeScale = 1;
        Run(0.5f);
        // The push is 3 upward, with 90 degrees per second of spin.
        Assert.Equal(new Vector2(0, 3).y, ball.velocity.y);
        Assert.Equal(90, ball.angularVelocity);
    }

    [Fact]
    public void DelayWaitsScaledTimeWithinItsRandomRange()
    {
        var chain = Obj("Chain", typeof(People_T_Start), typeof(PeopleDelay));
        Logging(chain, "done");
        chain.GetComponent<PeopleDelay>().randomRange = new Vector2(1, 2);
        // At timeScale 0 a scaled delay does not advance at all.
        Time.timeScale = 0;
        Run(3);
        Assert.Empty(log);
        Time.timeScale = 1;
        Run(0.95f);
        Assert.Empty(log);
        // The range allows at most 2 s, so about 2.05 s of scaled time must have fired it.
        Run(1.1f);
        Assert.Equal(new[] { "done" }, log);
    }
}
