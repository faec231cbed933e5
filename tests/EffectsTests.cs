/*
 * Tests the visual-effect components one at a time in a host that advances frames on demand. Each
 * test builds a small scene inside Load, then drives time with Host.Step, Host.Run or
 * Host.RunUntil. It then checks camera offsets, mesh vertices, sprites, destroyed objects, event
 * counts or host log lines. Objects created in the Load callback are assigned to locals there, and
 * those locals are read right after Load returns. Two static helpers build bare UI vertices and
 * attach events to animation clips.
 */
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J31: effects.</summary>
public class EffectsTests : PartsTest
{
    /// <summary>
    /// Runs the pane effect and a camera shake together. While they run, the pane's collider must
    /// be off and its vertices moved, and the shake must stay within its intensity. Afterwards both
    /// must settle back exactly to where they began.
    /// </summary>
    [Fact]
    public void PaneScattersAndMendsWhileTheCameraShakes()
    {
        RectangeMesh pane = null;
        CameraShake shake = null;
        Load(() =>
        {
            Kit.Stage();
            shake = GameObject.Find("Main Camera").AddComponent<CameraShake>();
            // An intensity of 0.3 is the upper bound that the loop below checks each frame's
            // camera offset against, with 1e-5 of slack for float rounding.
            shake.shake_intensity = 0.3f;
            shake.shake_decay = 0.01f;
            var go = Kit.Go("Pane");
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider2D>();
            pane = go.AddComponent<RectangeMesh>();
            pane.MoveTime = 1;
        });
        Mesh mesh = pane.GetComponent<MeshFilter>().mesh;
        Vector3[] rest = mesh.vertices;
        // Unity's mesh.vertices getter returns a new array, so rest keeps the resting positions
        // after the effect moves the mesh.
        Assert.Equal(600, rest.Length);
        var collider = pane.GetComponent<BoxCollider2D>();

        pane.PlayEffect();
        shake.Shake();
        // The camera rests at (0,0,-10). On every one of the 15 frames the shake must move it more
        // than 1e-4 away from there, and by no more than the intensity.
        var origin = new Vector3(0, 0, -10);
        for (int i = 0; i < 15; i++)
        {
            Host.Step();
            Assert.InRange((shake.transform.position - origin).magnitude, 1e-4f, 0.3f + 1e-5f);
        }
        // After 15 frames the effect is still running: the collider is disabled and the vertices
        // differ from rest.
        Assert.False(collider.enabled);
        Assert.NotEqual(rest, mesh.vertices);
        // The shake fades out and stays still.
        Host.Run(3);
        // After three more seconds the decay has brought the camera back exactly to the origin.
        // StopShake must then leave both its position and its rotation untouched.
        Assert.Equal(origin, shake.transform.position);
        shake.StopShake();
        Assert.Equal(origin, shake.transform.position);
        Assert.Equal(Quaternion.identity, shake.transform.rotation);

        // RunUntil returns false if the collider isn't back within 3 s. Once it is back, every
        // vertex must equal its resting value again.
        Assert.True(Host.RunUntil(() => collider.enabled, 3));
        Assert.Equal(rest, mesh.vertices);
    }

    /// <summary>
    /// Three AutoDestroy objects with a 1 s delay: a plain object, one whose count is restarted,
    /// and a playing particle system.
    /// </summary>
    [Fact]
    public void AutoDestroyWaitsLingersAndRestarts()
    {
        GameObject spark = null, smoke = null, star = null;
        Load(() =>
        {
            spark = Kit.Go("Spark");
            var ps = Kit.Particle("Smoke", null);
            var main = ps.main;
            main.duration = 4;
            main.playOnAwake = true;
            smoke = ps.gameObject;
            star = Kit.Go("Star");
            foreach (var go in new[] { spark, smoke, star })
            {
                go.AddComponent<AutoDestroy>().delay = 1;
            }
        });
        Host.Run(0.45f);
        // Resetting at 0.45 s restarts the star's delay, so it is due near 1.45 s instead of 1 s.
        star.GetComponent<AutoDestroy>().Reset();
        Host.Run(0.45f);
        Assert.True(spark != null && smoke.GetComponent<ParticleSystem>().isPlaying);
        Host.Run(0.25f);
        // At 1.15 s the spark is gone and the restarted star is still alive. The smoke has stopped
        // playing but still exists. The == null checks use Unity's equality, which also holds for
        // destroyed objects.
        Assert.True(spark == null && star != null && !smoke.GetComponent<ParticleSystem>().isPlaying);
        Host.Run(0.5f);
        Assert.True(star == null);
        // The smoke outlives the others after its particles stop: it must still exist at 2.8 s and
        // be gone by 3.1 s.
        Host.Run(1.15f);
        Assert.True(smoke != null);
        Host.Run(0.3f);
        Assert.True(smoke == null);
    }

    [Fact]
    public void FrameAnimsAdvanceLoopAndRewind()
    {
        // The UI image animator and the sprite-renderer animator share the same three sprites and
        // frame time, so both must show the same frame after every step.
        var frames = new[] { Kit.Blank(), Kit.Blank(), Kit.Blank() };
        SpriteFrameAnim ui = null;
        SpriteRenderFrameAnim world = null;
        Load(() =>
        {
            ui = Kit.Image("Flame", Kit.Stage().transform).gameObject.AddComponent<SpriteFrameAnim>();
            world = Kit.Sprite("Torch", null).gameObject.AddComponent<SpriteRenderFrameAnim>();
            ui.Frames = world.Frames = frames;
            ui.FrameTime = world.FrameTime = 0.05f;
            ui.CanPlay = world.CanPlay = true;
        });
        Action<int> shows = k =>
        {
            Assert.Same(frames[k], ui.GetComponent<Image>().sprite);
            Assert.Same(frames[k], world.GetComponent<SpriteRenderer>().sprite);
        };
        shows(0);
        // The expected run 1,1,2,2,0,0,1 holds each frame for two host steps and wraps from the
        // last frame back to the first.
        foreach (int k in new[] { 1, 1, 2, 2, 0, 0, 1 })
        {
            Host.Step();
            shows(k);
        }
        // While CanPlay is false, 0.2 s passes without leaving frame 1. Turning play back on shows
        // frame 0 on the very next step.
        ui.CanPlay = world.CanPlay = false;
        Host.Run(0.2f);
        shows(1);
        ui.CanPlay = world.CanPlay = true;
        Host.Step();
        shows(0);
    }

    [Fact]
    public void CloudTurnsAtScreenEdgesAndReturnsAfterTile()
    {
        MoveObjInScreen cloud = null;
        Load(() =>
        {
            Kit.Stage();
            cloud = Kit.Add<MoveObjInScreen>("Cloud", null, 8.5f, 4);
            cloud.gameObject.AddComponent<BoxCollider2D>();
            // Child order matters: the shadow is child 0 and the cloud sprite is child 1, which
            // GetChild(1) reads after Tile.
            Kit.Sprite("shadow", cloud.transform);
            Kit.Sprite("cloud", cloud.transform);
            cloud.particle = Kit.Particle("rain", cloud.transform);
            cloud.mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
            cloud.Speed = 3;
            cloud.Direct = new Vector3(1, 1, 0);
        });
        // Starting toward up-right at speed 3, within 0.5 s the cloud must have turned on both
        // axes, leaving each direction component at -0.2 or below.
        Host.Run(0.5f);
        Assert.True(cloud.Direct.x <= -0.2f && cloud.Direct.y <= -0.2f);

        // Tile must hide the cloud sprite and disable the collider, and the host log must show the
        // rain particle playing.
        cloud.Tile();
        GameObject shape = cloud.transform.GetChild(1).gameObject;
        var box = cloud.GetComponent<BoxCollider2D>();
        Assert.False(shape.activeSelf || box.enabled);
        Assert.Contains("particle: rain", Host.Log);
        // On every step of the drift the cloud's screen point must stay inside the box -10..1290
        // by -10..730, and the sprite must stay hidden throughout.
        for (int i = 0; i < 2385; i++)
        {
            Host.Step();
            Vector3 p = Camera.main.WorldToScreenPoint(cloud.transform.position);
            Assert.True(p.x > -10 && p.x < 1290 && p.y > -10 && p.y < 730);
        }
        Assert.False(shape.activeSelf);
        // Within 0.6 s more, both the sprite and the collider are back.
        Host.Run(0.6f);
        Assert.True(shape.activeSelf && box.enabled);
    }

    [Fact]
    public void CheckColliderFiresOnceOnACheckedOverlap()
    {
        CheckCollider ring = null;
        Transform finger = null, table = null, cup = null;
        Load(() =>
        {
            ring = Kit.Add<CheckCollider>("Ring");
            finger = Kit.Sprite("Finger", null, 5, 0, 1, 1, true).transform;
            table = Kit.Sprite("Table", null, 0, 0, 2, 2, true).transform;
            cup = Kit.Sprite("Cup", null, 0.3f, 0, 1, 1, true).transform;
            // The ring is given only the finger's collider to check.
            ring.check = new[] { finger.GetComponent<BoxCollider2D>() };
        });
        int fired = 0;
        ring.HoverEvent.AddListener(() => fired++);
        Host.Run(0.1f);
        // The table and cup are moved away before the finger arrives, so the finger sits at the
        // origin alone for 0.1 s and nothing fires.
        table.position = cup.position = new Vector3(-5, 0, 0);
        finger.position = Vector3.zero;
        Host.Run(0.1f);
        Assert.Equal(0, fired);
        // Returning the cup next to the finger must give exactly one firing over 0.3 s, not one
        // per frame.
        cup.position = new Vector3(0.3f, 0, 0);
        Host.Run(0.3f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void TextSpaceMovesCharactersByPlaceInLine()
    {
        TextSpace space = null;
        Load(() =>
        {
            var text = Kit.Text("Title", Kit.Stage().transform);
            text.text = "ab\ncde";
            space = text.gameObject.AddComponent<TextSpace>();
            space._textSpacing = 5;
        });
        // Builds six 8-by-10 quads on a 10-unit grid, matching the six characters of the text
        // including the line break. Three sit on the first row at y 0 and three on the second at y
        // -20.
        var vh = new VertexHelper();
        var columns = new[] { 0, 1, 2, 0, 1, 2 };
        for (int k = 0; k < 6; k++)
        {
            float x = columns[k] * 10, y = k < 3 ? 0 : -20;
            vh.AddUIVertexQuad(new[] { V(x, y), V(x, y + 10), V(x + 8, y + 10), V(x + 8, y) });
        }
        // ModifyMesh is called directly, so no rendering pass is needed.
        space.ModifyMesh(vh);
        var stream = new List<UIVertex>();
        vh.GetUIVertexStream(stream);
        // VertexHelper emits each quad as six stream vertices in triangle order 0,1,2,2,3,0, so
        // index k*6 is the quad's bottom-left and k*6+4 its bottom-right. A spacing of 5 is added
        // once per column: column 2 moves from x 20 to 30 and its right edge from 28 to 38, the
        // same on both lines.
        for (int k = 0; k < 6; k++)
        {
            Assert.Equal(columns[k] * 15, stream[k * 6].position.x, 3);
            Assert.Equal(columns[k] * 15 + 8, stream[k * 6 + 4].position.x, 3);
        }
    }

    static UIVertex V(float x, float y)
    {
        // Only the position is set; colour, normals and UVs keep their defaults.
        return new UIVertex { position = new Vector3(x, y, 0) };
    }

    [Fact]
    public void AnimationEventsReachTheirHandlers()
    {
        int start = 0, end = 0;
        Load(() =>
        {
            // The one-second clip carries events at its start, its middle and its end.
            var clip = AnimationClip.StandInCreate("wave", 1);
            Event(clip, 0, "AnimStart", "wave");
            Event(clip, 0.5f, "PlaySound", "Sounds/Dordania/wave");
            Event(clip, 1, "AnimEnd", "wave");
            var go = Kit.Go("Dordania");
            go.AddComponent<Animation>().AddClip(clip, "wave");
            var manager = go.AddComponent<AnimationEventManager>();
            // Only the start and end handlers are counted. The middle event is checked through its
            // logged sound.
            var wave = new AnimationEventManager.AnimationEvent { animationName = "wave" };
            wave.AnimStartEvetnt.AddListener(() => start++);
            wave.AnimEndEvetnt.AddListener(() => end++);
            manager.Events.Add(wave);

            // The second clip runs through an Animator, and AnimatorEventTool must route its
            // PlaySound event.
            var light = AnimationClip.StandInCreate("light_on", 0.5f);
            Event(light, 0.1f, "PlaySound", "Sounds/Map/light_on");
            var map = Kit.Go("MapLight");
            map.AddComponent<Animator>().StandInAddState(light, true);
            map.AddComponent<AnimatorEventTool>();
        });
        // At 0.6 s the start has fired once, the end not yet, and both sounds are logged.
        Host.Run(0.6f);
        Assert.Equal(new[] { 1, 0 }, new[] { start, end });
        Assert.Contains("audio play: Sounds/Dordania/wave", Host.Log);
        Assert.Contains("audio play: Sounds/Map/light_on", Host.Log);
        Host.Run(0.6f);
        // By 1.2 s the end has fired once and the start count is still 1.
        Assert.Equal(new[] { 1, 1 }, new[] { start, end });
    }

    static void Event(AnimationClip clip, float time, string function, string argument)
    {
        // The string argument carries either a sound path or an animation name, depending on the
        // function.
        clip.AddEvent(new UnityEngine.AnimationEvent { time = time, functionName = function, stringParameter = argument });
    }
}
