/*
 * Feeds presses and mouse positions through Program, runs frames, and records in order every event
 * that the input panel raises. Events with a position are noted as text with their pixel
 * coordinates, and gestures are noted as a bare word.
 */
using System.Collections.Generic;
using UnityEngine;
using Wooplex.Panels;
using Xunit;

public class InputTests : GameTest
{
    private readonly List<string> events = new List<string>();

    /// <summary>
    /// Listeners are added in the constructor, so each test's list starts empty.
    /// </summary>
    public InputTests()
    {
        InputPanel input = PanelManager.GetPanel<InputPanel>();
        input.OnInputStart.AddListener(p => Add("Start", p));
        input.OnInputEnd.AddListener(p => Add("End", p));
        input.OnInputMove.AddListener(p => Add("Move", p));
        input.OnInputMovePosition.AddListener(p => Add("Position", p));
        input.OnTap.AddListener(p => events.Add("Tap"));
        input.OnSwipeLeft.AddListener(() => events.Add("Left"));
        input.OnSwipeRight.AddListener(() => events.Add("Right"));
        input.OnSwipeUp.AddListener(() => events.Add("Up"));
        input.OnSwipeDown.AddListener(() => events.Add("Down"));
    }

    // Positions are in inches; they are noted in pixels.
    private void Add(string name, Vector2 position)
    {
        // Inches times Screen.dpi gives pixels: at 160 dpi, 0.25 inch is noted as 40.
        events.Add(name + " " + position.x * Screen.dpi + " " + position.y * Screen.dpi);
    }

    [Fact]
    public void APressReportsStartMovesOneSwipeAndEnd()
    {
        // Trace: the press starts at 160,320 with a zero move. The 40 px move right passes 16 px,
        // so Right fires. The 80 px move back raises no second swipe, and End reports the last
        // position.
        Input.mousePosition = new Vector2(160, 320);
        Program.Press();
        Program.Frame();
        Input.mousePosition = new Vector2(200, 320);
        Program.Frame();
        Input.mousePosition = new Vector2(120, 320);
        Program.Frame();
        Program.Release();
        Program.Frame();
        Assert.Equal(new[]
        {
            "Start 160 320", "Move 0 0", "Position 160 320", "Move 40 0", "Position 200 320", "Right",
            "Move -80 0", "Position 120 320", "End 120 320"
        }, events);
    }

    // A drag within 0.1 inch (16 pixels at 160 dpi) is a tap; past it, a swipe its way.
    [Theory]
    [InlineData(17, 0, "Right")]
    [InlineData(-17, 0, "Left")]
    [InlineData(0, 17, "Up")]
    [InlineData(0, -17, "Down")]
    [InlineData(15, -15, "Tap")]
    public void ADragPastATenthOfAnInchSwipesElseTaps(float x, float y, string gesture)
    {
        Program.Press();
        Input.mousePosition = new Vector2(x, y);
        Program.Frame();
        Program.Release();
        // Names without a space are the gestures, so exactly one is expected. A 15,-15 drag is
        // over 16 px long, yet stays under 16 px on each axis and still taps.
        Assert.Equal(new[] { gesture }, events.FindAll(e => !e.Contains(" ")));
    }
}
