/*
 * Checks that an input context on a component sees keys only while its criteria hold, while the
 * global context still sees them. Also checks that mechanisms built on delegate-backed buttons
 * read those buttons.
 */
using System;
using Engine.Input;
using Engine.Input.Devices;
using Engine.Input.Devices.Mechanisms;
using UnityEngine;
using Xunit;

public class InputTests : FreshEngineTest
{
    [Fact]
    public void AContextSeesKeysOnlyWhileItsCriteriaHold()
    {
        var examples = new GameObject("Examples").AddComponent<InputAPIExamples>();
        EngineHost.Frame();
        // Both handles are taken once and read again after later frames, and their state follows
        // each frame.
        IInputButton a = examples.GetComponent<UserInputInterface>().Context<InputAPIExamples.TestContext>().Keyboard.Key(KeyCode.A);
        IInputButton globalA = Game.User[0].Input.Context<GlobalInputContext>().Keyboard.Key(KeyCode.A);
        // Holding Space through a frame meets the test context's criteria, so the following A
        // press reaches it.
        EngineHost.HoldKey(KeyCode.Space, true);
        EngineHost.Frame();
        EngineHost.PressKey(KeyCode.A);
        Assert.True(a.JustPressed && a.IsPressed);
        // After Space is released and a frame runs, the context ignores A while the global context
        // still sees it.
        EngineHost.HoldKey(KeyCode.Space, false);
        EngineHost.Frame();
        EngineHost.PressKey(KeyCode.A);
        Assert.False(a.JustPressed || a.IsPressed);
        Assert.True(globalA.JustPressed);
    }

    [Fact]
    public void MechanismsReadTheirButtonsAndTheDummyGamepadIsNeverPressed()
    {
        bool left = true, right = false;
        var negative = new Button(() => left, () => false);
        var positive = new Button(() => right, () => false);
        var axis = new ButtonAxis(negative, positive);
        var inverted = new ButtonAxis(negative, positive, true);
        // Axis2DCombined is created by name through reflection from the two one-dimensional axes.
        var combined = (InputMechanism)Activator.CreateInstance(typeof(InputMechanism).Assembly.GetType("Engine.Input.Axis2DCombined"), axis, inverted);
        Assert.Equal(Vector2.zero, ((IInputAxis2D)combined).Value);
        // Its value stays zero until Sample is called; after that, left pressed gives -1 on the
        // plain axis and +1 on the inverted one.
        combined.Sample();
        Assert.Equal(new Vector2(-1, 1), ((IInputAxis2D)combined).Value);
        Assert.False(new ButtonOperation(positive, b => b.IsPressed).IsPerforming);
        right = true;
        // With both buttons pressed, neither axis reads a direction.
        Assert.Equal((0f, 0f), (axis.Value, inverted.Value));
        Assert.True(new ButtonOperation(positive, b => b.IsPressed).IsPerforming);

        var pad = Game.User[0].Input.Device<IGenericConsoleGamepad>();
        Assert.False(pad.IsConnected || pad.AnyButton(b => true) || pad.Button(Buttons.FaceDown).IsPressed);
        Assert.Equal((0f, Vector2.zero), (pad.Axis1D(Axis1D.LeftTrigger).Value, pad.Axis2D(Axis2D.LeftStick).Value));
    }
}
