/// <summary>
/// The game's background music: the track it plays, and whether it plays, which the music setting decides.
/// </summary>
public static class MusicController {
	public static string track;
	public static bool playing;

	public static void FadeMusicIn(string clipName) {
		track = clipName;
		StartMusic();
	}

	public static void StartMusic() {
		playing = track != null && CandyCave.GetMusicSetting();
	}

	public static void StopMusic() {
		playing = false;
	}
}
