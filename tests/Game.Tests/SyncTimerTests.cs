/*
 * Verifies that a CSyncTimer keeps its first Set value and ignores later ones.
 */
using Xunit;

public class SyncTimerTests
{
    [Fact]
    public void OnlyTheFirstServerTimeTakesEffect()
    {
        var timer = new CSyncTimer();
        timer.Set(5000);
        timer.Set(90000);
        uint now = timer.SystemTime;
        // Staying below 90000 shows that the second Set had no effect.
        Assert.InRange(now, 5000u, 89999u);
    }
}
