/*
 * Abstract base for super power actions; it adds nothing to ActionComponentVO.
 */
namespace RalveZa
{
    public abstract class SuperPowersComponentVO : ActionComponentVO
    {
        protected SuperPowersComponentVO()
        {
        }
    }
}
