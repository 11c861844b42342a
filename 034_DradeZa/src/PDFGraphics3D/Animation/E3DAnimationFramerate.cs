namespace DradeZa.PDFGraphics3D.Animation
{
    /// <summary>
    /// The animation frame rates that AnimationEngine compares the 3D animation frame-rate
    /// preference (APreferences.FrameRateEnum, whose stored values these are) against; the values
    /// are the ones its cases name: -1 (Unlimited) matches the monitor, 40, 30 and 20 are the
    /// preference's Forty, Thirty and Twenty.
    /// </summary>
    public enum E3DAnimationFramerate
    {
        Match_Monitor = -1,
        Frames10PerSecond = 10,
        Frames15PerSecond = 15,
        Frames22PerSecond = 20,
        Frames30PerSecond = 30,
        Frames60PerSecond = 40
    }
}
