/*
 * Command keys; its only member is COMMAND_POOL.
 */
namespace strange.extensions.command.api
{
	public enum CommandKeys
    {
        COMMAND_POOL
    }
}
