using UnityEngine;
using Xunit;

public class DialogueTests
{
    // What a DialogueStep finds in its scene: the pause menu, the "Dialogue Player" and the subtitles.
    public static SubtitleManager Subtitles(Scene scene)
    {
        scene.Add<PauseMenu>("Pause Menu");
        scene.Add<AudioPlayer>("Dialogue Player");
        SubtitleManager subtitles = scene.Add<SubtitleManager>("Subtitles");
        subtitles.text = scene.Add<UILabel>("Subtitle", subtitles.transform);
        subtitles.background = scene.Add<UISprite>("Subtitle Background", subtitles.transform);
        return subtitles;
    }
}
