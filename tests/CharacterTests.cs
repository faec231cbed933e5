/*
 * Tests the CharactorDordania and CharactorHarry singletons in a scene built by
 * Prefabs.EnsureCharacters. It covers Dordania's timed speech bubbles and line paging, the
 * sorting-layer switch, part swaps, and the skirt and shorts replacing each other. It also covers
 * Harry's PiDai, the arm depth toggle, gift placement and reset.
 */
using StandIn;
using UnityEngine;
using Xunit;
using Part = CharactorData.CharactorPart;

public class CharacterTests : WorldTest
{
    static CharactorDordania Chars()
    {
        // One Step after loading lets the scene's objects come up before Instance is read.
        Host.RegisterScene("Chars", Prefabs.EnsureCharacters);
        Host.LoadScene("Chars");
        Host.Step();
        return CharactorDordania.Instance;
    }

    static bool On(Transform t)
    {
        return t.gameObject.activeSelf;
    }

    [Fact]
    public void J28_BubblesDrawingOrderPartsAndHarry()
    {
        CharactorDordania d = Chars();
        // Each text shows for its 1 s: "second" is up by 1.1 s, and the bubble is hidden by 2.1 s.
        d.ShowText(new[] { "first", "second" }, new[] { 1f, 1f }, true);
        TextMesh right = d.TextRoot.Find("right/text").GetComponent<TextMesh>();
        Assert.Equal("first", right.text);
        Host.Run(1.1f);
        Assert.Equal("second", right.text);
        Host.Run(1);
        Assert.False(On(right.transform.parent));

        d.SetLayerOder(true);
        Assert.Equal("Popup", d.TshirtDefault.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal(8, d.TextRoot.Find("right").GetComponent<SpriteRenderer>().sortingOrder);

        var tex = new Texture2D(4, 4);
        Sprite sp = Sprite.Create(tex, new Rect(0, 0, 4, 4), Vector2.one * 0.5f, 100);
        d.LoadShoesComplete(Part.Hair, sp);
        d.LoadShoesComplete(Part.Lv2Shoes, sp);
        Assert.True(On(d.NewHair) && !On(d.Hair1) && On(d.FootLSprite) && !On(d.ShoesSlotImgLeftDefault));
        d.ChangeSkirt(tex);
        Assert.True(d.IsSkirtShow && On(d.SkirtSpriteMesh) && !On(d.ShortDefault));
        // Shorts take the skirt off again and bring the default T-shirt back.
        d.ChangeShort(sp);
        Assert.True(!d.IsSkirtShow && !On(d.SkirtSpriteMesh) && On(d.Short) && On(d.TshirtDefault));

        CharactorHarry h = CharactorHarry.Instance;
        h.LoadShoesComplete(Part.PiDai, sp);
        Assert.True(On(h.PiDai) && !On(h.PiDaiDefault));
        float z = h.rightArm.localPosition.z;
        // Each call toggles the arm's depth between -10 and its previous z.
        h.FixArmAnimBug();
        Assert.Equal(-10, h.rightArm.localPosition.z);
        h.FixArmAnimBug();
        Assert.Equal(z, h.rightArm.localPosition.z);
        // The gift tree holds a CD child with a diy node containing a painter, plus five part
        // sprites. SetGift reparents it beside CDGiftDefault at a fixed local position.
        Transform gift = Kit.Sprite("gift", null).transform;
        Transform diy = Kit.Go("diy", Kit.Sprite("CD", gift).transform).transform;
        for (int i = 1; i < 6; i++)
        {
            Kit.Sprite("part" + i, gift);
        }
        Kit.Go("￥StickeContainer", diy);
        Kit.Go("Diwen", diy);
        Kit.Add<RenderTexturePainter>("painter", diy);
        h.SetGift(gift);
        Assert.True(gift.parent == h.CDGiftDefault.parent && !On(h.CDGiftDefault));
        Assert.Equal(new Vector3(1.39f, -2.62f, -6f), gift.localPosition);
        h.ResetAll();
        Assert.True(!On(h.PiDai) && On(h.PiDaiDefault));
        // ResetAll destroys the gift, which disappears one frame later, leaving only the default
        // under that parent.
        Host.Step();
        Assert.True(!gift && h.CDGiftDefault.parent.childCount == 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LongLineIsCutAtSpacesThreeLinesAPageEachTimedByItsLength()
    {
        CharactorDordania d = Chars();
        // 71 characters in 7.1 s: chunks of up to 18 cut back at spaces are the lines, three to a page
        // (45 + 26 characters and their line breaks, 0.1 s each).
        d.ShowText("One two three four five six seven eight nine ten eleven twelve thirteen", 7.1f);
        TextMesh text = d.TextRoot.Find("left/text").GetComponent<TextMesh>();
        // Page one is 45 characters plus 2 breaks, so 4.7 s. Page two is 26 plus 1 break, so 2.7
        // s, ending at 7.4 s, between the 7.3 s and 7.5 s checks.
        Host.Run(4.6f);
        Assert.Equal("One two three\n four five six\n seven eight nine ", text.text);
        Host.Run(0.2f);
        Assert.Equal("ten eleven twelve \nthirteen", text.text);
        Host.Run(2.5f);
        Assert.True(On(text.transform.parent));
        Host.Run(0.2f);
        Assert.False(On(text.transform.parent));
    }

    [Fact]
    public void ResetAllDecorationTakesTheSkirtOffForTheDefaultShorts()
    {
        CharactorDordania d = Chars();
        d.ChangeSkirt(new Texture2D(4, 4));
        // Resetting after a skirt must bring back all three default shorts pieces.
        d.ResetAllDecoration();
        Assert.True(!d.IsSkirtShow && !On(d.SkirtSpriteMesh));
        Assert.True(On(d.ShortDefault) && On(d.ShortLDefault) && On(d.ShortRDefault));
    }
}
