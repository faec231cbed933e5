/*
 * Builds small scenes holding a drag tool and its targets, drags through world points, and checks
 * the reported progress, completion callbacks, spawned foam, stain alpha and where the tool comes
 * to rest. Each test hands Load a builder that fills captured locals, so those fields are read
 * only after Load returns. Path turns world coordinates into the screen points that Drag feeds to
 * the host, and always starts from the tools' rest at (0, -3). An error logged during a test makes
 * it fail in the base class's Dispose.
 */
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J30: painting and foam.</summary>
public class PaintingTests : PartsTest
{
    // From the tools' rest (0, -3) through world points.
    static Vector2[] Path(params float[] xy)
    {
        var points = new List<Vector2> { Screen(new Vector3(0, -3)) };
        // Values are read in x, y pairs, and an odd last value is ignored because of the i + 1
        // bound.
        for (int i = 0; i + 1 < xy.Length; i += 2)
        {
            points.Add(Screen(new Vector3(xy[i], xy[i + 1])));
        }
        return points.ToArray();
    }

    // Four rows over the 2x2 area at x; the brush reaches a row of cells each side.
    static float[] Zigzag(float x)
    {
        // For x = -1.5, the rows run between -2.5 and -0.5 at y -0.75, -0.25, 0.25 and 0.75,
        // alternating direction.
        return new[] { x - 1, -0.75f, x + 1, -0.75f, x + 1, -0.25f, x - 1, -0.25f, x - 1, 0.25f, x + 1, 0.25f, x + 1, 0.75f, x - 1, 0.75f };
    }

    [Fact]
    public void ScribbleDoneOnceEveryCheckerReachesTheRate()
    {
        SpriteScribbleTool tool = null;
        Load(() =>
        {
            Kit.Stage();
            var brush = Kit.Sprite("Brush", null, 0, -3, 1, 1, true);
            brush.gameObject.AddComponent<SpriteDrag>();
            tool = brush.gameObject.AddComponent<SpriteScribbleTool>();
            tool.dragingToolSoundPath = "Sounds/Tools/brushing";
            tool.painters = new RenderTexturePainter[2];
            for (int i = 0; i < 2; i++)
            {
                // i * 3 - 1.5 places the two painters at x -1.5 and 1.5, the centres the two
                // zigzags cover.
                tool.painters[i] = Kit.Add<RenderTexturePainter>("Paint" + i, null, i * 3 - 1.5f, 0);
                tool.painters[i].gameObject.AddComponent<PaintCompleteChecker>();
            }
        });
        var progress = new List<float>();
        int done = 0;
        tool.onProgress = p => progress.Add(p);
        tool.onComplete = () => done++;

        Drag(Path(Zigzag(-1.5f)));
        Assert.Equal(1, tool.painters[0].GetComponent<PaintCompleteChecker>().Progress);
        // Covering the first painter fully makes its checker read 1, yet the tool's last report is
        // 0.6 and no completion has fired.
        Assert.Equal(0.6f, progress[progress.Count - 1], 4);
        Assert.Equal(0, done);

        Host.Run(0.5f);
        Drag(Path(Zigzag(1.5f)));
        Assert.Equal(1, done);
        // The second painter counts as covered at 0.9 on both its checker and its mask share.
        Assert.True(tool.painters[1].GetComponent<PaintCompleteChecker>().Progress >= 0.9f && tool.painters[1].Mask.Share >= 0.9f);
        Assert.Contains("audio stop: Sounds/Tools/brushing", Host.Log);
        Host.Run(0.5f);
        // After completion the tool is back at rest within half a second.
        Assert.Equal(new Vector3(0, -3, 0), tool.transform.position);

        int reports = progress.Count;
        // Once the tool has completed, a further drag sends no progress report and doesn't move
        // it.
        Drag(Path(-1.5f, 0));
        Assert.Equal(reports, progress.Count);
        Assert.Equal(new Vector3(0, -3, 0), tool.transform.position);
    }

    [Fact]
    public void FoamOnNearbyPointsUntilTheRateRemovedInARadius()
    {
        SpriteFoamTool tool = null;
        Transform zone = null;
        Host.RegisterPrefab("Foam", () => Kit.Sprite("Foam", null).gameObject);
        Load(() =>
        {
            Kit.Stage();
            var sponge = Kit.Sprite("Sponge", null, 0, -3, 1, 1, true);
            sponge.gameObject.AddComponent<SpriteDrag>();
            tool = sponge.gameObject.AddComponent<SpriteFoamTool>();
            zone = Kit.Go("FoamZone", null, 0, 1).transform;
            tool.foamAddContainer = zone;
            tool.foamPrefab = Resources.Load<Transform>("Foam");
            tool.addFoamCompleteRate = 0.8f;
            tool.checkData = zone.gameObject.AddComponent<ScribbleCheckData>();
            for (int x = -2; x <= 2; x++)
            {
                // These are five check points along the zone's row, from x -2 to 2.
                tool.checkData.checkPoints.Add(new Vector2(x, 0));
            }
        });
        var progress = new List<float>();
        int done = 0;
        tool.onProgress = p => progress.Add(p);
        tool.onComplete = () => done++;

        // The path enters the zone from above, then runs along y 1 from x -1.6 to 2.
        Drag(Path(-2, 2, -2, 1.2f, -1.6f, 1, -1, 1, 0, 1, 1, 1, 2, 1));
        // Reports rise in fifths, one per check point; the repeated 0.4 shows a report can come
        // without a new point.
        Assert.Equal(new[] { 0.2f, 0.4f, 0.4f, 0.6f, 0.8f, 1f }, progress.ConvertAll(p => (float)Math.Round(p, 4)));
        // Only four foams are spawned for these six reports, and the fourth lies within 0.25 of
        // local (1, 0).
        Assert.Equal(4, zone.childCount);
        Assert.True(Mathf.Abs(zone.GetChild(3).localPosition.x - 1) <= 0.25f && Mathf.Abs(zone.GetChild(3).localPosition.y) <= 0.25f);
        Assert.Equal(0, done);
        // Completion fires only after time passes following the drag; by then the tool is at rest
        // and the foam's scale lies between 0.5 and 1.5.
        Host.Run(0.4f);
        Assert.Equal(1, done);
        Assert.Equal(new Vector3(0, -3, 0), tool.transform.position);
        Assert.InRange(zone.GetChild(3).localScale.x, 0.5f, 1.5f);

        // Removing within radius 0.6 around x -1.5 reports 0.6 and leaves two foams after a short
        // wait, still short of clean.
        tool.RemoveFoam(new Vector3(-1.5f, 1), 0.6f);
        Assert.Equal(0.6f, progress[progress.Count - 1], 4);
        Host.Run(0.3f);
        Assert.Equal(2, zone.childCount);
        Assert.False(tool.IsCleanOver());
        tool.RemoveFoam(new Vector3(0.5f, 1), 0.6f);
        // Removing around x 0.5 takes the rest, so progress reaches 1 and the area counts as
        // clean.
        Assert.Equal(1, progress[progress.Count - 1], 4);
        Assert.True(tool.IsCleanOver());
    }

    [Fact]
    public void MoveCleanFadesEachTargetAndCompletesOnceAllAreGone()
    {
        MoveCleanSpriteTool tool = null;
        Load(() =>
        {
            var img = Kit.Image("Cloth", Kit.Stage().transform);
            tool = img.gameObject.AddComponent<MoveCleanSpriteTool>();
            img.gameObject.AddComponent<UGUIDrag>();
            tool.touchNum = 2;
            // Two stains sit at world x 2 and 4, and touchNum is 2 for each.
            tool.targetSprite = new[] { Kit.Sprite("Stain1", null, 2, 0), Kit.Sprite("Stain2", null, 4, 0) };
            tool.targetCollider = Array.ConvertAll(tool.targetSprite, s => (Collider)s.gameObject.AddComponent<BoxCollider>());
        });
        int done = 0;
        tool.OnCompleteEvent.AddListener(() => done++);
        // This swipe is expected to clear the first stain fully and half fade the second without
        // completing.
        Drag(X(640), X(784), X(700), X(784), X(928));
        Assert.Equal(new[] { 0f, 0.5f }, Array.ConvertAll(tool.targetSprite, s => s.color.a));
        Assert.Equal(0, done);

        Host.Run(0.4f);
        // This swipe passes over 928 twice, fading the second stain to 0 and firing completion
        // once.
        Drag(X(640), X(784), X(928), X(850), X(928));
        Assert.Equal(1, done);
        Assert.Equal(0, tool.targetSprite[1].color.a);
    }

    [Fact]
    public void MoveCleanToolDragsOnceAVideoUnlocksIt()
    {
        MoveCleanSpriteTool tool = null;
        Load(() =>
        {
            var img = Kit.Image("Cloth", Kit.Stage().transform);
            tool = img.gameObject.AddComponent<MoveCleanSpriteTool>();
            img.gameObject.AddComponent<UGUIDrag>();
            tool.id = "tool_cloth";
            // While locked behind a video, the tool must not move on a swipe, and the swipe must
            // not open IapPopUp.
            tool.lockType = BaseTool.LockType.Video;
            tool.targetSprite = new[] { Kit.Sprite("Stain", null, 0, 2) };
        });
        var swipe = new[] { X(640), X(660), X(760) };
        Drag(swipe);
        Assert.Equal(new Vector3(640, 360, 0), tool.transform.position);
        Assert.True(IapPopUp.Instance == null);

        // A tap opens the popup; marking a rewarded video ready and simulating it unlocks the tool
        // and records its unlock status.
        Host.Tap(X(640));
        Host.Run(2);
        PluginManager.StandInRewardedVideoReady = true;
        IapPopUp.Instance.OnClickVideo();
        PluginManager.Instance.StandInSimulateRewardedVideo();
        Host.Run(3);
        Assert.False(tool.IsLocked);
        Assert.True(UnlockManager.instance.GetToolUnlockStatus(tool));

        Drag(swipe);
        // Once unlocked, the tool follows the drag and returns to its start after release.
        Assert.True(tool.transform.position.x > 680);
        Host.Run(0.4f);
        Assert.Equal(new Vector3(640, 360, 0), tool.transform.position);
    }
}
