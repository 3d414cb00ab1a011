/*
 * The scene is started, text is typed and keys are pressed through Do, and each console panel is
 * read back from its line in Screen(). The last test starts a release build and checks that the
 * Debug object is gone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The debug console of the scene Example builds, driven by typed text and key presses.</summary>
public class DebugConsoleTests : SceneTest
{
    /// <summary>The text a console panel shows on screen, or null while it is hidden.</summary>
    static string Panel(string name)
    {
        // A panel's text follows this prefix on a single screen line, so its line breaks appear as
        // escaped \n, as the Output assertion expects.
        string prefix = "text   Debug/Console/Panels/" + name + "/Text: ";
        return Screen().Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).SingleOrDefault();
    }

    [Fact]
    public void BackQuoteOpensTheConsoleWhereLinesRunCompleteAndComeBackFromHistory()
    {
        Start();
        Assert.Null(Panel("Input"));
        Do("type `", "type helq", "key Backspace", "type p");
        Assert.Equal("> help", Panel("Input"));
        Do("key Return", "type help help", "key Return", "type xyz", "key Return", "type help \"a", "key Return");
        Assert.Equal(@"\nhelp\n\nOK.\n\nNo help available for command 'help'.\n\nOK.\n\nCommand not recognised.\n\nBadly formatted command.", Panel("Output"));
        Assert.Equal("> ", Panel("Input"));
        // Tab completes the partial "el" to the known command help.
        Do("type el", "key Tab");
        Assert.Equal("> help", Panel("Input"));
        // History runs newest first. Three Up presses step through help, help "a and xyz, and Down
        // goes back to help "a.
        Do("key Return", "key UpArrow", "key UpArrow", "key UpArrow");
        Assert.Equal("> xyz", Panel("Input"));
        Do("key DownArrow");
        Assert.Equal("> help \"a", Panel("Input"));
        Do("type `");
        Assert.Null(Panel("Input"));
    }

    [Fact]
    public void ReleaseBuildDestroysTheConsoleAtStart()
    {
        PhotonTestServer.Reset();
        // The false argument starts a release build, which removes the console before any key can
        // open it.
        GameHost.Start(PrefsPath, null, false);
        Do("type `");
        Assert.Null(GameHost.FindByPath("Debug"));
        Assert.DoesNotContain("Debug/", Screen());
    }
}
