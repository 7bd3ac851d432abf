using Xunit;
using RenneRen;

namespace RenneRen.Tests;

public class SpeechControllerTests
{
    [Fact]
    public void BlankTextSucceedsAndMissingVoiceFailsQuietly()
    {
        var requester = new object();
        Assert.True(SpeechController.Speak(requester, "   "));
        // No SAPI.SpVoice exists here, as on Linux, so speaking fails without throwing.
        Assert.False(SpeechController.Speak(requester, "The antenna collects radio waves."));
        SpeechController.Stop(requester);
        SpeechController.StopAll();
    }
}
