/*
 * Abstract input behavior that adds a player number string and a controller index.
 */
namespace Norrinex
{
	public abstract class ControllerBehavior : InputBehavior
	{
		public string PlayerNumber;

		public int ControllerNumber;
	}
}
