/*
 * Tests for the game's drawing and motion helpers, each set up the way the game uses it. Every
 * test builds an inactive object tree, fills in component fields, activates the root, drives the
 * helper directly or through PlayerLoop, and checks the result. Each test also checks that
 * Fixture.Exceptions has not grown.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The helpers that draw or move things, each on the few objects it sits on in the game.
public class VisualHelperTests
{
    /// <summary>
    /// Snapshot taken when the instance is built, so a test passes only if nothing added to the
    /// counter while it ran.
    /// </summary>
    readonly int exceptions = Fixture.Exceptions;

    public VisualHelperTests()
    {
        // xUnit builds a fresh instance for each test, so this reset runs before every test.
        PlayerLoop.Reset();
    }

    // An object under parent; its components wake when its (inactive) root is activated, after the test set their fields.
    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    static Sprite NewSprite(int width, int height)
    {
        // The sprite covers the whole texture with a centred pivot, so its pixel size is exactly
        // width by height.
        return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    [Fact]
    public void CirclePointsLieOnTheRadiusAroundTheObject()
    {
        GameObject center = Obj("TeleportHub", null);
        center.transform.position = new Vector3(3f, -2f, 0f);
        GameObject circle = Obj("Circle", center.transform, typeof(LineRenderer), typeof(CircleRenderer));
        CircleRenderer circleRenderer = circle.GetComponent<CircleRenderer>();
        // Set before the root is activated, so the component already sees its centre when it
        // wakes.
        circleRenderer.objectToDrawAround = center;
        center.SetActive(true);

        circleRenderer.radius = 1.5f;
        circleRenderer.CreatePoints();

        LineRenderer line = circle.GetComponent<LineRenderer>();
        // 33 positions at radius 1.5, each checked to three decimal places.
        Assert.Equal(33, line.positionCount);
        for (int i = 0; i < line.positionCount; i++)
        {
            Assert.Equal(1.5f, Vector3.Distance(line.GetPosition(i), center.transform.position), 3);
        }
        Assert.Equal(exceptions, Fixture.Exceptions);
    }

    [Fact]
    public void DrawSpritesCopiesTheUnitsSpritesIntoThePanelScaledToFit()
    {
        GameObject unit = Obj("Unit", null);
        GameObject hull = Obj("ShipSprite", unit.transform, typeof(SpriteRenderer), typeof(BoxCollider2D));
        hull.GetComponent<SpriteRenderer>().sprite = NewSprite(200, 100);
        // A 200 by 100 pixel sprite on a 2 by 1 unit collider gives 100 pixels per unit, which the
        // wing position check below relies on.
        hull.GetComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
        GameObject wing = Obj("ShipSpriteWing", hull.transform, typeof(SpriteRenderer));
        wing.GetComponent<SpriteRenderer>().sprite = NewSprite(50, 40);
        wing.GetComponent<SpriteRenderer>().flipX = true;
        wing.transform.localPosition = new Vector3(0.5f, 0.25f, 0f);
        // This child has a SpriteRenderer but no sprite, and the assertions expect it to produce
        // no image.
        Obj("Engine", hull.transform, typeof(SpriteRenderer));
        unit.SetActive(true);

        GameObject area = Obj("UnitArea", null, typeof(RectTransform), typeof(DrawSprites));
        area.GetComponent<RectTransform>().sizeDelta = new Vector2(260f, 260f);
        GameObject panel = Obj("Panel", area.transform, typeof(RectTransform));
        DrawSprites drawSprites = area.GetComponent<DrawSprites>();
        drawSprites.ParentPanel = panel;
        area.SetActive(true);

        drawSprites.DrawObject(unit);

        // Only the hull becomes a direct child of the panel; the wing is nested under the hull's
        // image.
        Assert.Equal(1, panel.transform.childCount);
        Transform hullImage = panel.transform.GetChild(0);
        Assert.Same(hull.GetComponent<SpriteRenderer>().sprite, hullImage.GetComponent<Image>().sprite);
        Assert.Equal(new Vector2(200f, 100f), hullImage.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(1, hullImage.childCount);
        RectTransform wingImage = hullImage.GetChild(0).GetComponent<RectTransform>();
        Assert.Same(wing.GetComponent<SpriteRenderer>().sprite, wingImage.GetComponent<Image>().sprite);
        // The wing's local offset (0.5, 0.25) times 100 pixels per unit gives (50, 25).
        Assert.Equal(new Vector2(50f, 25f), wingImage.anchoredPosition);
        // flipX on the source renderer is expected to appear as a negative x scale on the image.
        Assert.Equal(-1f, wingImage.localScale.x);
        // A 260 by 260 area holds the 200 by 100 hull, so the expected fit scale is 1.
        Assert.Equal(1f, area.transform.localScale.x, 3);
        Assert.Equal(exceptions, Fixture.Exceptions);
    }

    // In a battle: the background's stars, a ship's engine and its glow, the crane of a capture point the player sees, and a
    // situation message's blinking banner.
    [Fact]
    public void TheBattlesStarsEngineGlowCraneAndMessageBannerRun()
    {
        Battlefield.Skirmish();
        Starfield starfield = UnityEngine.Object.FindObjectOfType<Starfield>();
        // The buffer has one extra slot, so a system holding more than maxStars particles would
        // return a larger count.
        ParticleSystem.Particle[] stars = new ParticleSystem.Particle[starfield.maxStars + 1];
        Assert.Equal(starfield.maxStars, starfield.GetComponent<ParticleSystem>().GetParticles(stars));
        Assert.All(stars.Take(starfield.maxStars), star => Assert.True(star.position.magnitude <= starfield.universeSize));

        GameObject ship = Battlefield.Ship(Battlefield.Corvette, Battlefield.ClearSpot(Vector3.zero));
        Transform engine = ship.transform.Find("ShipSprite/Engine/EngineParticles");
        Func<(float, float)> lifetimes = () => (engine.GetComponent<ParticleSystem>().main.startLifetime.constant,
            engine.Find("EngineGlow").GetComponent<ParticleSystem>().main.startLifetime.constant);
        PlayerLoop.Run(0.5f);
        // After half a second with no orders, both engine systems have a start lifetime of 0.1.
        Assert.Equal((0.1f, 0.1f), lifetimes());
        ShipAI ai = ship.GetComponent<ShipAI>();
        ai.shipAttackBehavior = ShipAI.ShipAttackBehavior.MoveToVectorTarget;
        ai.vectorTarget = ship.transform.position + new Vector3(6, 0, 0);
        // The ship is ordered to a point 6 units to its right; while it moves, both lifetimes are
        // expected to become 0.3.
        ai.changeTarget = true;
        PlayerLoop.Run(1f);
        Assert.Equal((0.3f, 0.3f), lifetimes());

        // Only a crane whose parent the player has revealed is checked; a non-zero z angle means
        // it has turned.
        CraneRotation crane = UnityEngine.Object.FindObjectsOfType<CraneRotation>().First(c => c.transform.parent.GetComponent<Revealer>().isRevealedByPlayer);
        Assert.NotEqual(0f, crane.crane1.transform.localEulerAngles.z);

        SituationMessages.instance.IndicateMessage(SituationMessages.SituationMessage.UnitUnderAttack, new Vector3(1000, 1000, 0));
        GameObject banner = SituationMessages.instance.unitUnderAttack;
        Func<(float, float)> alphas = () => (banner.GetComponent<Image>().color.a, banner.GetComponentInChildren<Text>().color.a);
        // One step shows the banner before the first alpha reading.
        PlayerLoop.Step();
        var before = alphas();
        PlayerLoop.Run(0.3f);
        Assert.True(banner.activeSelf);
        Assert.NotEqual(before, alphas());
        // After 0.3 seconds the alphas have changed but stay between 0.6 and 0.8, both before and
        // after.
        Assert.All(new[] { before.Item1, before.Item2, alphas().Item1, alphas().Item2 }, alpha => Assert.InRange(alpha, 0.6f, 0.8f));
        Assert.Equal(0, Fixture.Exceptions);
    }
}
