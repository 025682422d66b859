namespace ARM.animation{
	/// <summary>
	/// Something that plays in time and can be stopped or paused.
	/// </summary>
	public interface GenericTimeControllInterface {

		bool isPlaying();

		void Play();

		void Stop();

		void Pause();
	}
}
