namespace ARM.interfaces{
	/// <summary>
	/// A component that is prepared before use and tells when it is ready.
	/// </summary>
	public interface GeneralComponentInterface {

		void prepare();

		bool isComponentIsReady();

		void AddCompoentIsReadyEventHandler( OnEvent eventHandler );
	}
}
