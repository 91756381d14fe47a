/// <summary>
/// The Android platform: the game's calls into the Java side of the app.
/// </summary>
public class AndroidPlatform
{
}
