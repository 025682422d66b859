/*
 * The only application state is OPEN; no other values are defined.
 */
namespace MagicTV.globals
{
	public enum StateMachine
	{
		OPEN
	}
}
