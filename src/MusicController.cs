/// <summary>
/// Plays the background music track while the music setting is on. The stand-in makes no sound: it keeps
/// the track and whether it is playing.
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
